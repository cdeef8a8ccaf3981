/// <summary>
/// The language ST_GameStrings reads; UserInfoManager sets it from the saved language.
/// </summary>
public class ST_Localize {

	private ST_Language mLanguage = ST_Language.ENGLISH;

	public void SetLanguage(ST_Language language) {
		mLanguage = language;
	}

	public ST_Language GetLanguage() {
		return mLanguage;
	}
}
