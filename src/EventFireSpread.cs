/*
 * Places a hidden marker that, when started, deploys a fire object at its own position and hands
 * that fire the spread settings stored on the marker. In map-tool mode, Save writes those settings
 * along with the names of up to three linked objects. Load reads the settings back, and
 * ObjectLinkSetting resolves the names and registers this marker with each linked
 * DeployBaseObject. Outside map-tool mode, if no link resolves, the marker adds a CheckCameraAngle
 * to itself with itself as receiver. StartSpread is the exit: it spawns the fire, reports it to
 * GameManager and removes the marker through DeployManager.
 */
using UnityEngine;

public class EventFireSpread : DeployBaseObject {

    /// <summary>
    /// Up to three objects that can start this spread. Each resolved one gets this marker through
    /// AddEventFireSpread, and Save writes only the non-null ones, by name.
    /// </summary>
    public GameObject linkObject;
	public GameObject linkObject2;
	public GameObject linkObject3;

    /// <summary>
    /// Object type that StartSpread deploys. It must carry a FireObject for the spread and drop
    /// settings below to be applied.
    /// </summary>
    public DeployBaseObject.OBJECT_TYPE spawnFireIndex = DeployBaseObject.OBJECT_TYPE.FIRE_SMOKE;
    /// <summary>
    /// This field and the next four are passed unchanged to FireObject.ReviveRootSpreadFire in
    /// StartSpread.
    /// </summary>
    public bool bRootOnceSpread = true;
    public float spreadDistance = 1.5f;
    public float spreadTimeMin = 2f;
    public float spreadTimeMax = 4f;
    public int maxSpreadCount = 5;

    /// <summary>
    /// Range given to the CheckCameraAngle that ObjectLinkSetting adds when no link object is
    /// found.
    /// </summary>
    public float autoSpreadCheckDistance = 5f;

    /// <summary>
    /// Copied onto the spawned FireObject, together with dropCollectionLifeTime, before its spread
    /// starts.
    /// </summary>
    public DropItemManager.DROP_COLLECTION_INDEX dropCollectionItem = DropItemManager.DROP_COLLECTION_INDEX.NONE_COLLETION_ITEM;
    public float dropCollectionLifeTime;

	// Use this for initialization
	void Start () {
        // Outside map-tool mode the marker is invisible. In map-tool mode its collider is switched
        // on instead, and the renderer is left in its current state.
        if (MapToolManager.Instance.bMapToolMode == false)
        {
            this.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            this.GetComponent<Collider>().enabled = true;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void ObjectLinkSetting(string fileName)
    {
        base.ObjectLinkSetting(fileName);

        // Reads fileName plus .bytes from the persistent data path. Each link tag is optional, so
        // a missing one leaves its field as it was.
        ES2Settings _settings = new ES2Settings();
		_settings.saveLocation = ES2Settings.SaveLocation.PersistentDataPath;
        using( ES2Reader currentReader = ES2Reader.Create(string.Format("{0}.bytes",fileName), _settings))
        {
            if (currentReader.TagExists( MakeTag(this.gameObject.name,"link_event_fire_spread_object")) )
            {
                string linkObjectName = currentReader.Read<string>(MakeTag(this.gameObject.name, "link_event_fire_spread_object"));
                // GameObject.Find matches by name among active objects only, so the target must
                // already exist and be active. If several objects share the name, any one of them
                // may be returned.
                linkObject = GameObject.Find(linkObjectName);
                if (linkObject == null)
                {
                    Debug.Log("eventFireSPread is null");
                }
                else
                {
                    // Registers this marker with the linked object, which needs a DeployBaseObject
                    // component at this point.
                    linkObject.GetComponent<DeployBaseObject>().AddEventFireSpread(this);
                }
            }
            
            if (currentReader.TagExists(MakeTag(this.gameObject.name, "link_event_fire_spread_object_2")))
            {
                string linkObjectName = currentReader.Read<string>(MakeTag(this.gameObject.name, "link_event_fire_spread_object_2"));
                linkObject2 = GameObject.Find(linkObjectName);
                if (linkObject2 == null)
                {
                    Debug.Log("eventFireSPread is null");
                }
                else
                {
                    linkObject2.GetComponent<DeployBaseObject>().AddEventFireSpread(this);
                }
            }

            if (currentReader.TagExists(MakeTag(this.gameObject.name, "link_event_fire_spread_object_3")))
            {
                string linkObjectName = currentReader.Read<string>(MakeTag(this.gameObject.name, "link_event_fire_spread_object_3"));
                linkObject3 = GameObject.Find(linkObjectName);
                if (linkObject3 == null)
                {
                    Debug.Log("eventFireSPread is null");
                }
                else
                {
                    linkObject3.GetComponent<DeployBaseObject>().AddEventFireSpread(this);
                }
            }
          
        }

        // Runs only in play mode and only when none of the three links resolved. The
        // existing-component check keeps repeated calls from stacking CheckCameraAngle components.
        if (MapToolManager.Instance.bMapToolMode == false)
        {
            if (linkObject == null && linkObject2 == null && linkObject3 == null)
            {
                if (this.GetComponent<CheckCameraAngle>() == null)
                {
                    CheckCameraAngle angleCheck = this.gameObject.AddComponent<CheckCameraAngle>();
                    // Points the check back at this marker and limits it to
                    // autoSpreadCheckDistance.
                    angleCheck.receiverObject = this.gameObject;
                    angleCheck.maxDistance = autoSpreadCheckDistance;
                }
            }
        }
      

    }

    /// <summary>
    /// Ignores the call until the game has started and DeployManager reports loading complete. An
    /// early call therefore spawns nothing, and the marker stays in place for a later call.
    /// </summary>
    void OnInsightObject()
    {
        if (GameManager.Instance.IsGameStart() == false)
            return;

        if( DeployManager.Instance.IsLoadComplete() == false )
            return;
        StartSpread();
    }

    /// <summary>
    /// Always returns true. The first five tags are read without a TagExists check, while the last
    /// four are optional and keep their current field values when absent.
    /// </summary>
    public override bool Load(string fileName) 
    {
        base.Load(fileName);
        ES2Settings _setting = new ES2Settings();
		_setting.saveLocation = ES2Settings.SaveLocation.PersistentDataPath;
        using(ES2Reader currentReader = ES2Reader.Create(fileName+".bytes", _setting))
        {
            // Stored as an int and cast back to the enum, matching the int cast in Save.
            spawnFireIndex = (DeployBaseObject.OBJECT_TYPE)currentReader.Read<int>(MakeTag(this.gameObject.name, "event_spread_index"));
            bRootOnceSpread = currentReader.Read<bool>(MakeTag(this.gameObject.name, "event_once_spread"));
            spreadDistance = currentReader.Read<float>(MakeTag(this.gameObject.name, "event_spread_distance"));
            spreadTimeMin = currentReader.Read<float>(MakeTag(this.gameObject.name, "event_spread_time_min"));
            spreadTimeMax = currentReader.Read<float>(MakeTag(this.gameObject.name, "event_spread_time_max"));
            if( currentReader.TagExists(MakeTag(this.gameObject.name,"event_spread_max_count")) )
            {
                maxSpreadCount = currentReader.Read<int>(MakeTag(this.gameObject.name, "event_spread_max_count"));
            }
            if (currentReader.TagExists(MakeTag(this.gameObject.name, "auto_spread_check_distance")))
            {
                autoSpreadCheckDistance = currentReader.Read<float>(MakeTag(this.gameObject.name, "auto_spread_check_distance"));
            }
            if (currentReader.TagExists(MakeTag(this.gameObject.name, "drop_collection_item")))
            {
                dropCollectionItem = (DropItemManager.DROP_COLLECTION_INDEX)currentReader.Read<int>(MakeTag(this.gameObject.name, "drop_collection_item"));
            }
            if (currentReader.TagExists(MakeTag(this.gameObject.name, "drop_collection_lifetime")))
            {
                dropCollectionLifeTime = currentReader.Read<float>(MakeTag(this.gameObject.name, "drop_collection_lifetime"));
            }
        }
        return true;
    }

    /// <summary>
    /// Always returns true. Base data is written first, then each non-null link by name, then every
    /// setting under its own tag, with both enums written as ints.
    /// </summary>
    public override bool Save(string fileName) 
    {
        // The log checks only the first link; the self-attached view check in ObjectLinkSetting
        // needs all three links to be empty.
        if (linkObject == null)
        {
            Debug.Log(this.gameObject.name + " is Auto FireSpread Save.");
        }
        
        base.Save(fileName);
        if (linkObject != null)
        {
            ES2.Save(linkObject.name, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "link_event_fire_spread_object")));
        }
        if (linkObject2 != null)
        {
            ES2.Save(linkObject2.name, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "link_event_fire_spread_object_2")));
        }

        if (linkObject3 != null)
        {
            ES2.Save(linkObject3.name, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "link_event_fire_spread_object_3")));
        }
        ES2.Save((int)spawnFireIndex, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "event_spread_index")));
        ES2.Save(bRootOnceSpread, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "event_once_spread")));
        ES2.Save(spreadDistance, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "event_spread_distance")));
        ES2.Save(spreadTimeMin, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "event_spread_time_min")));
        ES2.Save(spreadTimeMax, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "event_spread_time_max")));
        ES2.Save(maxSpreadCount, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "event_spread_max_count")));
        ES2.Save(autoSpreadCheckDistance, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "auto_spread_check_distance")));
        ES2.Save((int)dropCollectionItem, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "drop_collection_item")));
        ES2.Save(dropCollectionLifeTime, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "drop_collection_lifetime")));
        return true;
    }

    public void StartSpread()
    {
		Debug.Log( "### event fire spread start");

        // Spawns at the marker's position. A null result skips every later step, and the marker
        // destroys its own GameObject directly instead of going through DeployManager.
        GameObject fireObject = DeployManager.Instance.DeployObject(this.spawnFireIndex, this.gameObject.transform.position);
        if (fireObject == null)
        {
            Debug.LogError("spread setting is invalid");
            Destroy(this.gameObject);
            return;
        }
        // Gives the fire the marker's local rotation.
        fireObject.transform.localEulerAngles = this.gameObject.transform.localEulerAngles;
        FireObject curFireObject = fireObject.GetComponent<FireObject>();
        // If the spawned object has no FireObject, only an error is logged. The fire is still
        // reported to GameManager and the marker is still removed.
        if (curFireObject == null)
        {
            Debug.LogError("event spread fireob is invalid index. check spawnFireIndex.");
        }
        else
        {
            curFireObject.LastSetting();
            // Drop settings are assigned after LastSetting and before ReviveRootSpreadFire starts
            // the spread.
            curFireObject.dropCollectionItem = this.dropCollectionItem;
            curFireObject.dropCollectionLifeTime = this.dropCollectionLifeTime;
            curFireObject.ReviveRootSpreadFire(this.bRootOnceSpread, this.spreadDistance, this.spreadTimeMin, this.spreadTimeMax,this.maxSpreadCount);
        }

        GameManager.Instance.EventFireStart(fireObject);

        // Removes the marker through DeployManager once its fire has been handed to GameManager.
        DeployManager.Instance.DeleteObject(this.gameObject);

    }

    /// <summary>
    /// In the editor, draws a white line and a 1.2-unit wire cube for each set link, then a red
    /// 0.8-unit cube on the marker itself.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        if (linkObject != null)
        {

            Gizmos.DrawLine(this.gameObject.transform.position, linkObject.transform.position);            
            Gizmos.DrawWireCube(linkObject.transform.position, Vector3.one*1.2f);
        }


        if (linkObject2 != null)
        {

            Gizmos.DrawLine(this.gameObject.transform.position, linkObject2.transform.position);
            Gizmos.DrawWireCube(linkObject2.transform.position, Vector3.one * 1.2f);
        }

        if (linkObject3 != null)
        {

            Gizmos.DrawLine(this.gameObject.transform.position, linkObject3.transform.position);
            Gizmos.DrawWireCube(linkObject3.transform.position, Vector3.one * 1.2f);
        }

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(this.gameObject.transform.position, Vector3.one * 0.8f);
    }

}
