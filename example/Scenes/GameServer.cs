// The game's own server on this machine: a loopback HTTP server at the server settings (Server.pathUpdate
// and Server.pathSystem, from Keys) answering Server's requests from the files in example/ServerFiles (see its
// README), and the date request with today's date. Started with the first scene when the backend reports the
// internet up (MEService internetState Good, e.g. MESERVICE_INTERNET_STATE=Good), the state Server checks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

public static class GameServer
{
	/// <summary>
	/// CallerFilePath gives this source file's path at compile time. The served folder is found
	/// next to it, whatever the working directory.
	/// </summary>
	public static readonly string folder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "ServerFiles"));

	static HttpListener listener;

	static string SourceFile([CallerFilePath] string path = "")
	{
		return path;
	}

	public static void Start()
	{
		if (MEService.Service.instance.internetState != MEService.InternetState.Good) return;
		List<string> prefixes = new List<string>();
		foreach (string url in new string[] { Server.pathUpdate, Server.pathSystem })
		{
			Uri uri = new Uri(url);
			// Only scheme, host and port make a prefix, so both URLs on one host and port share a
			// single prefix. HttpListener needs the trailing slash.
			string prefix = "http://" + uri.Host + ":" + uri.Port + "/";
			if (!prefixes.Contains(prefix)) prefixes.Add(prefix);
		}
		// Each load of the first scene calls Start again. When every prefix the listener has is
		// still wanted, it keeps running.
		if (listener != null && new List<string>(listener.Prefixes).TrueForAll(prefixes.Contains)) return;
		Stop();
		listener = new HttpListener();
		foreach (string prefix in prefixes) listener.Prefixes.Add(prefix);
		try
		{
			listener.Start();
		}
		catch (HttpListenerException e)
		{
			Debug.LogWarning("GameServer: can't listen on " + string.Join(", ", prefixes) + ": " + e.Message);
			listener = null;
			return;
		}
		// The serve loop gets its own reference, so a later Stop and Start that replaces the
		// static field doesn't swap listeners under it.
		HttpListener server = listener;
		System.Threading.Tasks.Task.Run(delegate { Serve(server); });   // answered on the thread pool, not the frame loop
	}

	public static void Stop()
	{
		if (listener == null) return;
		listener.Close();
		listener = null;
	}

	static void Serve(HttpListener server)
	{
		while (server.IsListening)
		{
			HttpListenerContext context;
			// GetContext throws once the listener is closed, which ends the loop.
			try { context = server.GetContext(); }
			catch (Exception) { return; }
			try { Answer(context); }
			catch (Exception) { context.Response.Abort(); }   // a client gone mid-answer: the next request is still served
		}
	}

	static void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		// GetFullPath resolves "..", so a request path leading out of the folder fails the prefix
		// check below.
		string file = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
		byte[] body = null;
		// The date request is matched by path only, not by method or query.
		if (path == new Uri(Server.pathSystem + Keys.serverDateController).AbsolutePath)
			body = Encoding.UTF8.GetBytes(DateTime.UtcNow.ToString("yyyy-MM-dd"));
		else if (file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file))   // only files in the served folder
			body = File.ReadAllBytes(file);
		// Anything else, including the folder itself or a missing file, gets 404 with no body.
		if (body == null) context.Response.StatusCode = 404;
		else context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}
}
