// Stand-in for Unity's Camera: a perspective view from its transform (fieldOfView vertical, aspect from Screen).
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		// The first enabled Camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get { return World.objects.Where(g => g.tag == "MainCamera" && World.Live(g)).SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled); }
		}

		float HalfHeight(float distance) { return distance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// Viewport x,y in 0..1 inside the view; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(p.z);
			return new Vector3(0.5f + p.x / (2f * h * Aspect), 0.5f + p.y / (2f * h), p.z);
		}

		// Screen pixels x,y at distance z in front of the camera to a world point.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var local = new Vector3((position.x / Screen.width - 0.5f) * 2f * h * Aspect, (position.y / Screen.height - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
