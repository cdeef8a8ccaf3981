using UnityEngine;

/// <summary>
/// The player's equipment bonuses: the totals of the items the user has equipped.
/// </summary>
public class PlayerEquip : MonoBehaviour {

	public int GetHP()
	{
		return MonoSingleton<UserInfoManager>.instance.GetUserEquipMaxHP();
	}

	public int GetPower()
	{
		return MonoSingleton<UserInfoManager>.instance.GetUserEquipMaxPower();
	}

	public int GetRange()
	{
		return MonoSingleton<UserInfoManager>.instance.GetUserEquipMaxRange();
	}

	public float GetSpeed()
	{
		return MonoSingleton<UserInfoManager>.instance.GetUserEquipMaxSpeed();
	}

	public float GetCriticalDamageRate()
	{
		return MonoSingleton<UserInfoManager>.instance.GetUserEquipCriticalDamageRate();
	}

	public float GetRecoveryRate()
	{
		return MonoSingleton<UserInfoManager>.instance.GetUserEquipHpRecoveryRate();
	}
}
