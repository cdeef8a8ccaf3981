using UnityEngine;

/// <summary>
/// The camera behind the player (a child of "PlayerRoot"): its joystick turns it around the
/// player, a tap on the screen turns the water on or off, and it shakes on impacts.
/// </summary>
public class PlayerCamera : MonoBehaviour {

	// The camera joystick's sideways axis, -1 to 1.
	public float turnAxis;
	// Degrees a second at a full axis.
	public float turnSpeed = 90.0f;

	private bool bMove = false;
	private bool bTapSwitch = true;

	void Update()
	{
		if( bMove && turnAxis != 0 )
		{
			transform.localPosition = Quaternion.AngleAxis(turnAxis * turnSpeed * Time.deltaTime, Vector3.up) * transform.localPosition;
			transform.LookAt(transform.parent.position);
		}
	}

	/// <summary>
	/// A tap on the screen (sent by the touch input) while taps are switched on and a round runs.
	/// </summary>
	public void Tap()
	{
		if( !bTapSwitch || !GameManager.Instance.IsGameStart() )
			return;

		PlayerController playerController = GameManager.Instance.GetPlayer().playerController;
		playerController.waterPower = playerController.waterPower > 0 ? 0 : 1;
	}

	public void EnableMove(bool enable)
	{
		bMove = enable;
	}

	public void SetTapSwitch(bool on)
	{
		bTapSwitch = on;
	}

	/// <summary>
	/// Lets go of both joysticks.
	/// </summary>
	public void ResetJoystick()
	{
		turnAxis = 0;
		GameManager.Instance.GetPlayer().playerController.moveAxis = new Vector2(0, 0);
	}

	public void CameraShake(float duration, float magnitude)
	{
		iTween.ShakePosition(gameObject, iTween.Hash("amount", Vector3.one * magnitude, "time", duration));
	}
}
