// Stands in for EasyTouch's EasyJoystick: the on-screen joystick, shown or hidden.
using UnityEngine;

public class EasyJoystick : MonoBehaviour {
	public bool visible = true;
}
