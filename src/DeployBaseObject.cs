using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every object the map tool places in a level. DeployManager deploys it by type and name,
/// then calls Load, ObjectLinkSetting and LastSetting in that order; the map tool calls Save.
/// </summary>
public class DeployBaseObject : MonoBehaviour {

	// Saved as int in the level files and keys the fire table, so the order must not change.
	public enum OBJECT_TYPE { FIRE_SMOKE, FIRE_SMALL, FIRE_MEDIUM, FIRE_LARGE, GIMMICK, EVENT_FIRE_SPREAD, EVENT_FIRE_TRIGGER }

	public OBJECT_TYPE deployType;

	protected bool bSettingComplete = false;
	protected bool isFire = false;
	// Markers that start their fires when this object acts.
	protected List<EventFireSpread> eventFireSpreadList = new List<EventFireSpread>();

	void Awake () {
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	public void AddEventFireSpread(EventFireSpread eventFireSpread)
	{
		eventFireSpreadList.Add(eventFireSpread);
	}

	protected string MakeTag(string objectName, string tag)
	{
		return string.Format("{0}_{1}", objectName, tag);
	}

	public virtual bool Save(string fileName)
	{
		SaveVector(fileName, "position", transform.position);
		SaveVector(fileName, "rotation", transform.eulerAngles);
		SaveVector(fileName, "scale", transform.localScale);
		return true;
	}

	public virtual bool Load(string fileName)
	{
		transform.position = LoadVector(fileName, "position");
		transform.eulerAngles = LoadVector(fileName, "rotation");
		transform.localScale = LoadVector(fileName, "scale");
		return true;
	}

	public virtual void ObjectLinkSetting(string fileName)
	{
	}

	public virtual void LastSetting()
	{
		bSettingComplete = true;
	}

	void SaveVector(string fileName, string tag, Vector3 v)
	{
		ES2.Save(v.x, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, tag + "_x")));
		ES2.Save(v.y, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, tag + "_y")));
		ES2.Save(v.z, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, tag + "_z")));
	}

	Vector3 LoadVector(string fileName, string tag)
	{
		return new Vector3(ES2.Load<float>(MapToolManager.LoadFilePath(fileName, MakeTag(gameObject.name, tag + "_x"))),
			ES2.Load<float>(MapToolManager.LoadFilePath(fileName, MakeTag(gameObject.name, tag + "_y"))),
			ES2.Load<float>(MapToolManager.LoadFilePath(fileName, MakeTag(gameObject.name, tag + "_z"))));
	}
}
