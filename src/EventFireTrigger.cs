/*
 * Hidden trigger that, once its linked CheckCameraAngle reports bInsightAngle, instantiates
 * fireEffectPrefab in cross-shaped rings that grow outward around itself. In map-tool mode, Save
 * stores the linked object's name, and ObjectLinkSetting finds that object again and takes its
 * CheckCameraAngle. Update waits on that flag and then spaces the rings by spreadTargetTime.
 */
using UnityEngine;

public class EventFireTrigger : DeployBaseObject {

    public GameObject fireEffectPrefab;
    public CheckCameraAngle gimmickObject;
    bool bStartEventFire = false;
    int currentSpreadCount = 0;
    float curTime;
    public float distanceGap = 0.25f;
    public int maxSpreadCount = 3;
    /// <summary>
    /// Seconds between rings. Update starts curTime at this value, so the first ring appears on the
    /// next frame rather than after a wait.
    /// </summary>
    float spreadTargetTime = 0.45f;

	// Use this for initialization
	void Start () { 
        if( MapToolManager.Instance.bMapToolMode == false )
        {
            this.GetComponent<MeshRenderer>().enabled = false;
        }

	}

    public override bool Load(string fileName)
    {
        base.Load(fileName);         
        return true;
    }

    public override void ObjectLinkSetting(string fileName)
    {
        base.ObjectLinkSetting(fileName);

        // The link is optional. If the tag or the named object is missing, gimmickObject keeps its
        // previous value, and Update does nothing while it is null.
        if (MapToolManager.Instance.FileExists(fileName,MakeTag(this.gameObject.name,"link_gimmick_object")))
        {
            string linkObj = ES2.Load<string>(MapToolManager.LoadFilePath(fileName, MakeTag(this.gameObject.name, "link_gimmick_object")));
            Debug.Log(linkObj);
            GameObject linkObject = GameObject.Find(linkObj);
            Debug.Log(linkObject);
            if (linkObject != null)
            {
                gimmickObject = linkObject.GetComponent<CheckCameraAngle>();
            }

        }
    }

    public override bool Save(string fileName)
    {
        // base.Save runs before the check, so an unlinked trigger still has its base data written
        // even though false is returned.
        base.Save(fileName);
        if (gimmickObject == null )
        {
            Debug.LogError("error eventFire setting. plz link to gimmickobject");
            return false;
        }

        ES2.Save(gimmickObject.name, MapToolManager.SaveFilePath(fileName, MakeTag(this.gameObject.name, "link_gimmick_object")));
        return true;
    }
	// Update is called once per frame
	void Update () {
        if (gimmickObject == null)
            return;

        // bStartEventFire is never cleared, so the effect plays once. With the 0.45 s step and the
        // default maxSpreadCount of 3, rings 0, 1 and 2 appear over about 0.9 s.
        if( bStartEventFire )
        {
            curTime += Time.deltaTime;
            if( curTime > spreadTargetTime &&  currentSpreadCount < maxSpreadCount )
            {
                SpreadFire(currentSpreadCount++);              
                curTime = 0;                
            }
        }
	    else if( gimmickObject.bInsightAngle )
        {
            currentSpreadCount = 0;
            bStartEventFire = true;
            curTime = spreadTargetTime;
        }
	}

    /// <summary>
    /// The ring index sets the distance: four copies go index units along forward, back, right and
    /// left, so index 0 puts all four on the trigger's position. Copies use the prefab's own local
    /// rotation, not the trigger's.
    /// </summary>
    void SpreadFire(int index )
    {

        Instantiate(fireEffectPrefab, this.transform.position + transform.forward * (index), fireEffectPrefab.transform.localRotation);
        Instantiate(fireEffectPrefab, this.transform.position + -transform.forward * (index), fireEffectPrefab.transform.localRotation);
        Instantiate(fireEffectPrefab, this.transform.position + transform.right * (index), fireEffectPrefab.transform.localRotation);
        Instantiate(fireEffectPrefab, this.transform.position + -transform.right * (index), fireEffectPrefab.transform.localRotation);
    }

    
}
