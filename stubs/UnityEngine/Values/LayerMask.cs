// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the project's table of layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		// The layers of the project (Unity's built-in ones and those the game asks for by name).
		// PathPoint 10 and TerrainDrag 28 are the numbers App.cs starts with before it asks by name.
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "Unit", 8 }, { "Units", 9 }, { "PathPoint", 10 }, { "Building", 11 }, { "Terrain", 12 },
			{ "TerrainObjects", 13 }, { "TerrainPoint", 14 }, { "TrebuchetPlace", 15 }, { "WorkerTree", 16 },
			{ "TerrainDrag", 28 },
		};

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
