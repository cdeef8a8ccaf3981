// Stand-in for Unity's Rigidbody: holds its values; forces change the velocity, nothing is simulated.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.VelocityChange) velocity += force;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.Acceleration) velocity += force * Time.deltaTime;
			else velocity += force / mass * Time.deltaTime;
		}
	}
}
