// Stand-in for Unity's Gizmos: editor drawing, kept as a list of the lines drawn (from, to) so a host can read it back.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		// Not in Unity: each line drawn since the last Host.Reset, as from and to.
		public static readonly List<Vector3[]> lines = new List<Vector3[]>();

		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new[] { from, to }); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
