// Stand-in for UnityEngine.WWW and WWWForm: downloads from file:// and from this machine's http server (127.0.0.1 / localhost), other hosts refused; a coroutine can yield it until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
	}

	public sealed class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] data = new byte[0];
		string errorText;

		public ThreadPriority threadPriority = ThreadPriority.Normal;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			Uri uri;
			// Only file URLs and http or https on the loopback address are read. Any other host
			// fails at once with a connection error, whereas Unity's WWW reaches remote hosts.
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) errorText = "Malformed URL";
			else if (uri.IsFile)
			{
				if (File.Exists(uri.LocalPath)) data = File.ReadAllBytes(uri.LocalPath);
				else errorText = "Couldn't open file " + uri.LocalPath;
			}
			else if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback) task = Fetch(uri, form);
			else errorText = "Couldn't connect to host " + uri.Host;
		}

		async Task Fetch(Uri uri, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, form.Content());
				data = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { errorText = e.Message; }
		}

		public bool isDone { get { return task == null || task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }

		public string error { get { return isDone ? errorText : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return isDone ? new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd() : ""; } }
		public AssetBundle assetBundle { get { return null; } }

	}
}
