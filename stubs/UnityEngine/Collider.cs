// Stand-in for Unity's Collider (physics is not simulated; the host delivers the contact messages).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Vector3 ClosestPointOnBounds(Vector3 position) { return transform.position; }
	}
}
