// Stand-in for UnityEngine.Renderer, LineRenderer, TextMesh, Material, Shader, Texture, Texture2D and RenderSettings: plain holders of what is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds drawing state as plain values and draws nothing.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public int positionCount { get { return positions.Length; } }

		public void SetVertexCount(int count)
		{
			Vector3[] resized = new Vector3[count];
			System.Array.Copy(positions, resized, System.Math.Min(count, positions.Length));
			positions = resized;
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity's Shader.Find gives null for an unknown name; this cache never does.
		/// </summary>
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		// Every shader name is known: the same Shader object is returned for the same name.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Copies only these four values, unlike Unity, which copies every material property.
		/// </summary>
		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			name = source.name;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
