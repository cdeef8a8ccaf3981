using UnityEngine;

/// <summary>
/// The water gun's nozzles: the straight jet and the spray.
/// </summary>
public class WaterGunBase : MonoBehaviour {

	public enum WATERTYPE
	{
		DIRECT,
		SPRAY,
	}
}
