using UnityEngine;

/// <summary>
/// Spreads its fire: while spreading, after a random wait in [spreadTimeIntervalMin,
/// spreadTimeIntervalMax] it deploys a fire of the same type rayCheckDistance away in a random
/// horizontal direction and revives it with the root's settings. A wall ("ground" layer) in that
/// direction blocks the spread, and the next wait begins.
/// </summary>
public class FireSpread : MonoBehaviour {

	public bool bOnceSpread = true;
	public float rayCheckDistance = 2.0f;
	public float spreadTimeIntervalMin = 3.0f;
	public float spreadTimeIntervalMax = 5.0f;

	private bool bSpread = false;
	private bool bEnd = false;
	private float waitTime;

	/// <summary>
	/// Starts spreading after a new wait, unless spreading has ended for good. With bOnceSpread,
	/// one fire spreads per start.
	/// </summary>
	public void SpreadStart()
	{
		if(bEnd) {
			return;
		}
		bSpread = true;
		waitTime = Random.Range(spreadTimeIntervalMin, spreadTimeIntervalMax);
	}

	/// <summary>
	/// A hit on the root fire. Hits come many times a second, so one that finds the root already
	/// spreading keeps the current wait.
	/// </summary>
	public void RootSpreadStart()
	{
		if(!bSpread) {
			SpreadStart();
		}
	}

	/// <summary>
	/// Halts spreading; with bEnd it also ends for good, so no later start works.
	/// </summary>
	public void SpreadStop(bool _bEnd)
	{
		bSpread = false;
		bEnd |= _bEnd;
	}

	public void SpreadEnd()
	{
		SpreadStop(true);
	}

	void Update () {
		if(!bSpread) {
			return;
		}
		waitTime -= Time.deltaTime;
		if(waitTime > 0) {
			return;
		}
		if(Spread() && bOnceSpread) {
			bSpread = false;
		}
		else {
			waitTime = Random.Range(spreadTimeIntervalMin, spreadTimeIntervalMax);
		}
	}

	/// <summary>
	/// Every new fire belongs to the root (a child spreads for its root), which counts it toward
	/// its maxSpreadCount.
	/// </summary>
	private bool Spread()
	{
		Vector3 dir = Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0) * Vector3.forward;
		RaycastHit hit;
		if(Physics.Raycast(transform.position, dir, out hit, rayCheckDistance, LayerMaskExtensions.NamesToMask("ground"))) {
			return false;
		}
		FireObject fire = GetComponent<FireObject>();
		GameObject newFire = DeployManager.Instance.DeployObject(fire.deployType, transform.position + dir * rayCheckDistance);
		if(newFire == null) {
			return false;
		}
		GameObject root = fire.GetChildSpreadObject() ? fire.GetRootSpreadObject() : gameObject;
		newFire.GetComponent<FireObject>().ReviveFire(root, bOnceSpread, rayCheckDistance, spreadTimeIntervalMin, spreadTimeIntervalMax, fire.maxSpreadCount);
		return true;
	}
}
