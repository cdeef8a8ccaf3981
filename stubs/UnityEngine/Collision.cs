// Stand-in for Unity's Collision: the other object of a contact, made by the host for OnCollisionEnter.
namespace UnityEngine
{
	public class Collision
	{
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }

		public GameObject gameObject { get; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
	}
}
