using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the game's tables from Resources/CSV. Each table's first line names its columns.
/// </summary>
public class CSVTextFileManager : MonoSingleton<CSVTextFileManager> {

	// stage, type, then hp, damage, damage distance, exp, coin, score for EASY, NORMAL and HARD.
	private const string FIRE_INFO_PATH = "CSV/FireInfo";
	// item, ability, increase rate; one line per ExtraItemPanel.EXTRAITEM in order.
	private const string EXTRA_ITEM_INFO_PATH = "CSV/ExtraItemInfo";

	// Rows keyed by stage and deploy type names, e.g. "DAMAGED_HOUSE FIRE_SMALL".
	private Dictionary<string, string[]> fireInfoTable;
	private List<EXTRA_ITEM_INFO_DATA> extraItemInfoList;

	public override void Init()
	{
		base.Init();

		fireInfoTable = new Dictionary<string, string[]>();
		List<string[]> rows = GlobalUtil.parseCSV(FIRE_INFO_PATH);
		for(int i = 1; i < rows.Count; i++) {
			fireInfoTable[rows[i][0] + " " + rows[i][1]] = rows[i];
		}

		extraItemInfoList = new List<EXTRA_ITEM_INFO_DATA>();
		rows = GlobalUtil.parseCSV(EXTRA_ITEM_INFO_PATH);
		for(int i = 1; i < rows.Count; i++) {
			extraItemInfoList.Add(new EXTRA_ITEM_INFO_DATA(float.Parse(rows[i][2], System.Globalization.CultureInfo.InvariantCulture)));
		}
	}

	/// <summary>
	/// A new data each call, so one fire's difficulty choice never reaches another. Null when the
	/// table has no line for that stage and type.
	/// </summary>
	public FIRE_INFO_DATA GetFireInfoData(FMDefines.STAGE_INDEX stage, int deployType)
	{
		string[] row;
		if(!fireInfoTable.TryGetValue(stage + " " + (DeployBaseObject.OBJECT_TYPE)deployType, out row)) {
			return null;
		}
		return new FIRE_INFO_DATA(row, 2);
	}

	public EXTRA_ITEM_INFO_DATA GetExtraItemInfo(int index)
	{
		return extraItemInfoList[index];
	}
}
