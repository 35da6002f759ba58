// Stand-in for UnityEngine.GUI, GUILayout, GUILayoutOption and Gizmos: immediate-mode drawing that draws nothing; a host can press a button by its label.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
	}

	public class GUILayoutOption
	{
		public float height;
	}

	public static class GUILayout
	{
		// the label of the button a host presses (null: no button pressed)
		public static string pressedButton;

		public static bool Button(string text, params GUILayoutOption[] options) { return text == pressedButton; }

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }

		public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
