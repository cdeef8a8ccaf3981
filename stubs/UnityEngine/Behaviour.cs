// Stand-in for Unity's Behaviour: a component that can be enabled (OnEnable/OnDisable on MonoBehaviours).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (!(this is MonoBehaviour mb) || !mb.awoken) return;
				if (value) World.Enable(mb);
				else World.Disable(mb);
			}
		}
	}
}
