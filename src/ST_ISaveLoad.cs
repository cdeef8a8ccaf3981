/// <summary>
/// A part of the game whose values ST_GameData keeps: Load when it joins, Save on every ST_GameData.Save.
/// </summary>
public interface ST_ISaveLoad {
	void Load(ST_GameData iGameData);
	void Save(ST_GameData iGameData);
	void ResetBegin(ST_GameData iGameData);
	void ResetEnd(ST_GameData iGameData);
}
