/// <summary>
/// A plain (non-scene) singleton: the first GetInstance makes the one T.
/// </summary>
public class ST_Singleton<T> where T : class, new() {

	private static T sInstance;

	public static T GetInstance() {
		if(sInstance == null)
			sInstance = new T();
		return sInstance;
	}
}
