using UnityEngine;

/// <summary>
/// A drop of the player's water (layer Water, tagged "WaterSpray" for the spray). A fire it enters
/// takes Damage, scaled by the nozzle and the fire's size.
/// </summary>
public class WaterMissile : MonoBehaviour {

	public float Damage = 1.0f;
}
