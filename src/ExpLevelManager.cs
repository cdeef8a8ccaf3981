using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's level, worked out from the saved exp and the level table.
/// </summary>
public class ExpLevelManager : MonoSingleton<ExpLevelManager> {

	// level, the total exp it needs; the levels go up line by line.
	private const string LEVEL_TABLE_PATH = "CSV/ExpLevel";

	private List<string[]> levelTable;

	public override void Init () {
		base.Init ();
		levelTable = GlobalUtil.parseCSV(LEVEL_TABLE_PATH);
	}

	public int GetLevel() {
		int exp = MonoSingleton<UserInfoManager>.instance.GetUserExp();
		int level = 0;
		for(int i = 1; i < levelTable.Count && int.Parse(levelTable[i][1]) <= exp; i++) {
			level = int.Parse(levelTable[i][0]);
		}
		return level;
	}

	public void LevelUpShow() {
		MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_LEVELUP);
	}
}
