// Stand-in for Unity's LayerMask: the built-in layers plus the project's ProjectSettings/Layers.txt beside the build output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		static Dictionary<int, string> names;

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName) { return Names.Where(p => p.Value == layerName).Select(p => p.Key).DefaultIfEmpty(-1).First(); }
		public static string LayerToName(int layer) { return Names.TryGetValue(layer, out var n) ? n : ""; }

		/// <summary>
		/// Read once and cached; each Layers.txt line gives a layer number, a space and its name,
		/// replacing any earlier name for that number.
		/// </summary>
		static Dictionary<int, string> Names
		{
			get
			{
				if (names != null) return names;
				names = new Dictionary<int, string> { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
				var file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
				if (File.Exists(file))
					foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
					{
						var parts = line.Split(new[] { ' ' }, 2);
						names[int.Parse(parts[0])] = parts[1].Trim();
					}
				return names;
			}
		}
	}
}
