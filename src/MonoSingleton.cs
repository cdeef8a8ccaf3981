using UnityEngine;

/// <summary>
/// The one T in the scene: found on first use, or made on a new GameObject named after T.
/// Init runs once per instance before it is used, from the getter or Awake, whichever comes first.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	private bool bInit = false;

	public static T instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				if(_instance == null)
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			(_instance as MonoSingleton<T>).InitOnce();
			return _instance;
		}
	}

	void Awake() {
		// Set first, so an Init that reaches the instance does not make a second one.
		if(_instance == null)
			_instance = this as T;
		InitOnce();
	}

	private void InitOnce() {
		if(bInit) return;
		bInit = true;
		Init();
	}

	public virtual void Init() {
	}
}
