/// <summary>
/// One row of the fire table: hp, damage, damage distance, exp, coin and score for EASY, NORMAL
/// and HARD in that order. The getters read the difficulty last selected (EASY until then).
/// </summary>
public class FIRE_INFO_DATA
{
	private const int VALUE_COUNT = 6;

	private float[] values;
	private int offset = 0;

	public FIRE_INFO_DATA(string[] row, int firstColumn)
	{
		values = new float[VALUE_COUNT * 3];
		for(int i = 0; i < values.Length; i++) {
			values[i] = float.Parse(row[firstColumn + i], System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public void ConvertDataForDiffcult(int diffcult)
	{
		offset = (diffcult - (int)stageDiffcult.EASY) * VALUE_COUNT;
	}

	public int GetHp()
	{
		return (int)values[offset];
	}

	public float GetDamage()
	{
		return values[offset + 1];
	}

	public float GetDamageDistance()
	{
		return values[offset + 2];
	}

	public int GetExp()
	{
		return (int)values[offset + 3];
	}

	public int GetCoin()
	{
		return (int)values[offset + 4];
	}

	public int GetScore()
	{
		return (int)values[offset + 5];
	}
}
