// Stand-in for Unity's CapsuleCollider.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, ClosestPointOnBounds ignores the capsule and gives transform.position.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
	}
}
