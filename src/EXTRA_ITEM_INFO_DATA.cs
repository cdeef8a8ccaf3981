/// <summary>
/// One row of the extra item table: how much the item raises its ability (0.3 = 30% more).
/// </summary>
public class EXTRA_ITEM_INFO_DATA
{
	private float increaseRate;

	public EXTRA_ITEM_INFO_DATA(float rate)
	{
		increaseRate = rate;
	}

	public float GetIncreaseRate()
	{
		return increaseRate;
	}
}
