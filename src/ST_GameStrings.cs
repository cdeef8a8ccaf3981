using System.Collections.Generic;

/// <summary>
/// The framework's own strings, from a table with one column per ST_Language, in ST_Localize's language.
/// </summary>
public class ST_GameStrings : ST_Singleton<ST_GameStrings> {

	// key, then one column per language named as in ST_Language.
	private const string TABLE_PATH = "CSV/GameStrings";

	private List<string> mLanguages = new List<string>();
	private Dictionary<string, string[]> mTable = new Dictionary<string, string[]>();

	public ST_GameStrings() {
		List<string[]> rows = GlobalUtil.parseCSV(TABLE_PATH);
		mLanguages.AddRange(rows[0]);
		for(int i = 1; i < rows.Count; i++) {
			mTable[rows[i][0]] = rows[i];
		}
	}

	// A key without a line gives the key itself.
	public string GetString(string key) {
		string[] row;
		if(!mTable.TryGetValue(key, out row)) return key;
		return row[mLanguages.IndexOf(ST_Singleton<ST_Localize>.GetInstance().GetLanguage().ToString())];
	}
}
