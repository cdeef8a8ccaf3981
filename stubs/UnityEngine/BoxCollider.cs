// Stand-in for Unity's BoxCollider: an axis-aligned box at the object's position + center.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Vector3 ClosestPointOnBounds(Vector3 position)
		{
			var c = transform.position + center;
			var h = size * 0.5f;
			return new Vector3(Mathf.Clamp(position.x, c.x - h.x, c.x + h.x), Mathf.Clamp(position.y, c.y - h.y, c.y + h.y), Mathf.Clamp(position.z, c.z - h.z, c.z + h.z));
		}
	}
}
