using System.Collections.Generic;

/// <summary>
/// Items looked up by their GetID(); an item carrying the invalid ID is left out.
/// </summary>
public class ST_IdentifiableMap<K, V> where V : ST_IIdentifiable<K> {

	private Dictionary<K, V> mMap = new Dictionary<K, V>();

	public ST_IdentifiableMap(V[] list, K invalidID) {
		foreach(V item in list) {
			if(!EqualityComparer<K>.Default.Equals(item.GetID(), invalidID))
				mMap[item.GetID()] = item;
		}
	}

	public bool ContainsKey(K key) {
		return mMap.ContainsKey(key);
	}

	public V this[K key] {
		get { return mMap[key]; }
	}
}
