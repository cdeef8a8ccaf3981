// The column names of the ST_GameStrings table.
public enum ST_Language {
	KOREAN,
	ENGLISH,
	JAPANESE,
}
