using UnityEngine;

/// <summary>
/// The player's movement and water gun, on "PlayerRoot". While water is on it shoots a water
/// missile each frame along the player's facing: on the Water layer, tagged "WaterSpray" from the
/// spray nozzle, carrying the equipped power as its damage and the equipped range as its push.
/// </summary>
public class PlayerController : MonoBehaviour {

	private const int waterLayer = 4;
	private const float missileLifeTime = 1.0f;

	// The scene's water missile prefab (a WaterMissile with a Rigidbody).
	public GameObject waterMissile;

	// The move joystick's axes, x sideways and y forward.
	public Vector2 moveAxis;

	// The water pressure; 0 = no water.
	public float waterPower = 0;

	// In the tutorial the gun stays dry until the tutorial allows water.
	public bool bTutorialWaterOk = false;

	private float speed;
	private int equipPower;
	private int equipRange;
	private bool bSpray = false;
	private bool bMove = false;

	void Update()
	{
		if( bMove )
		{
			transform.position += new Vector3(moveAxis.x, 0, moveAxis.y) * speed * Time.deltaTime;
		}

		if( waterPower > 0 && (bTutorialWaterOk || !GameManager.Instance.GetPlayer().IsTutorialMode()) )
		{
			Shot();
		}
	}

	private void Shot()
	{
		GameObject missile = Instantiate(waterMissile, transform.position + transform.forward, transform.rotation) as GameObject;
		missile.layer = waterLayer;
		missile.tag = bSpray ? "WaterSpray" : "Untagged";
		missile.GetComponent<WaterMissile>().Damage = equipPower;
		missile.GetComponent<Rigidbody>().AddForce(transform.forward * equipRange);

		Destroy(missile, missileLifeTime);
	}

	public void ShotDirect()
	{
		bSpray = false;
	}

	public void ShotSpray()
	{
		bSpray = true;
	}

	public bool IsShotSpray()
	{
		return bSpray;
	}

	public void StopCurrentWater()
	{
		waterPower = 0;
	}

	public void SetSpeed(float _speed)
	{
		speed = _speed;
	}

	public void SetEquipPower(int power)
	{
		equipPower = power;
	}

	public void SetEquipRange(int range)
	{
		equipRange = range;
	}

	public void EnableMove(bool enable)
	{
		bMove = enable;
	}
}
