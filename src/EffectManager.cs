using UnityEngine;

/// <summary>
/// Plays the scene's effects: effectList holds one prefab per EFFECT_INDEX, in that order.
/// </summary>
public class EffectManager : MonoSingleton<EffectManager> {

	public enum EFFECT_INDEX
	{
		FIRE_DEFAULT_DAMAGE,
		FIRE_CRITICAL_DAMAGE,
		EXPLOSION_BIG_ALT,
	}

	public GameObject[] effectList;
	public float effectLifeTime = 2.0f;

	public void PlayEffect(EFFECT_INDEX index, Vector3 pos)
	{
		GameObject effect = Instantiate(effectList[(int)index], pos, Quaternion.identity) as GameObject;
		Destroy(effect, effectLifeTime);
	}
}
