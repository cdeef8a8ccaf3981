// Stand-in for Unity's Physics: a ray against the enabled BoxColliders (axis-aligned) of active objects on the mask's layers.
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			var dir = direction.normalized;
			float best = maxDistance;
			foreach (var box in World.objects.Where(g => World.Live(g) && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.GetComponents<BoxCollider>()))
			{
				if (!box.enabled) continue;
				var min = box.transform.position + box.center - box.size * 0.5f;
				var max = min + box.size;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (dir[i] == 0f)
					{
						if (origin[i] < min[i] || origin[i] > max[i]) exit = float.NegativeInfinity;
						continue;
					}
					float a = (min[i] - origin[i]) / dir[i], b = (max[i] - origin[i]) / dir[i];
					enter = Mathf.Max(enter, Mathf.Min(a, b));
					exit = Mathf.Min(exit, Mathf.Max(a, b));
				}
				// A ray starting inside a box does not hit it, as in Unity.
				if (enter >= 0f && enter <= exit && enter <= best)
				{
					best = enter;
					hitInfo = new RaycastHit { point = origin + dir * enter, distance = enter, collider = box };
				}
			}
			return hitInfo.collider != null;
		}
	}
}
