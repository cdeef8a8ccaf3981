// Stands in for Easy Save 2's ES2Settings: where a file is read from.
public class ES2Settings {
	public enum SaveLocation { PersistentDataPath, Resources }

	public SaveLocation saveLocation;
}
