using UnityEngine;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

/// <summary>
/// A scene singleton configured by Resources/XML/&lt;T&gt;.xml: on Awake its public List field is
/// read from the file, then Initialize runs, then an ST_ISaveLoad T joins ST_GameData.
/// </summary>
public class ST_XMLSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	private const string XML_PATH = "XML/";

	private static T sInstance;

	public static T GetInstance() {
		if(sInstance == null) {
			sInstance = FindObjectOfType(typeof(T)) as T;
			if(sInstance == null)
				sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
		}
		return sInstance;
	}

	void Awake() {
		if(sInstance == null)
			sInstance = this as T;

		// The file's root is the list, e.g. <ArrayOfProduct><Product>...</Product></ArrayOfProduct>.
		FieldInfo list = typeof(T).GetField("List");
		TextAsset xml = Resources.Load(XML_PATH + typeof(T).Name) as TextAsset;
		list.SetValue(this, new XmlSerializer(list.FieldType).Deserialize(new StringReader(xml.text)));

		Initialize();

		ST_ISaveLoad iSaveLoad = this as ST_ISaveLoad;
		if(iSaveLoad != null)
			ST_GameData.GetInstance().AddSaveLoad(typeof(T).Name, iSaveLoad);
	}

	protected virtual void Initialize() {
	}
}
