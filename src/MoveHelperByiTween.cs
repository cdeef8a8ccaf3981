/*
 * Offsets a GameObject along one screen axis and tweens it with iTween whenever it becomes active.
 * OnEnable captures the object's first position once and resets the auto-disable timer. With
 * bAutoStart it also moves the object to the offset start point and flags Update, which calls
 * StartAnimation on the next frame. StartAnimation can also be called directly; it repeats the
 * offset, maps the loop setting to an iTween string and starts MoveTo or MoveFrom. With
 * bAutoDisable, Update deactivates the object a fixed time after enabling.
 */
using UnityEngine;

public class MoveHelperByiTween : MonoBehaviour
{
    public enum LOOPTYPE
    {
        NONE,
        LOOP,
        PINGPONG
    }
    /// <summary>
    /// Names the direction of travel; the start point is placed distance units the other way, so UP
    /// starts below the captured position and ends on it.
    /// </summary>
    public enum MOVE_TYPE
    {
        DOWN=0,
        UP=1,
        LEFT=2,
        RIGHT=3
    }

    /// <summary>
    /// Passed to iTween as the start delay and also counted in the auto-disable timeout.
    /// </summary>
    public float delayTime;
    public float distance = 2.0f;
    public float moveTime = 0.5f;

    public bool bAutoDisable = false;
    Vector3 startPosition;
    Vector3 endPosition;
    public bool bMoveTo = true;
    public bool bAutoStart = true;


    public MoveHelperByiTween.MOVE_TYPE type;
    public MoveHelperByiTween.LOOPTYPE loopType;
    public iTween.EaseType easeType;


    void Start()
    {


    }

    /// <summary>
    /// Set once, so later enables and StartAnimation calls offset from the same captured position
    /// instead of from wherever the last tween left the object.
    /// </summary>
    bool bFirstPositonSetOk = false;
    Vector3 originalStartPos;
    float curTime = 0f; // 에디터에서 비활성화처리를 위한 타임

    /// <summary>
    /// Raised by OnEnable and cleared on the next Update, so the tween starts one frame after
    /// activation.
    /// </summary>
    bool bStartAnimation = false;

    void Update()
    {

        if (bStartAnimation)
        {
            if (bAutoStart)
            {
                StartAnimation();
            }
            bStartAnimation = false;
        }

        if (!bAutoDisable)
        {
            return;
        }

        curTime += Time.deltaTime;
            
        // With delayTime 0 and moveTime 0.5 the object is deactivated on the first frame after
        // curTime passes 2.5 seconds.
        if((delayTime+moveTime+2.0f)<curTime)
        {
            gameObject.SetActive(false);
        }

    }


    public void StartAnimation()
    {


        if (!bFirstPositonSetOk)
        {
            originalStartPos = transform.position;
            bFirstPositonSetOk = true;
        }
        
        // Snapping back to the captured position first keeps repeated calls from drifting by
        // another distance each time.
        endPosition = originalStartPos;
        transform.position = originalStartPos;
        switch (type)
        {
            case MOVE_TYPE.UP:
                startPosition = transform.position + Vector3.down * distance;
                transform.position = startPosition;
                break;

            case MOVE_TYPE.DOWN:
                startPosition = transform.position + Vector3.up * distance;
                transform.position = startPosition;

                break;

            case MOVE_TYPE.LEFT:
                startPosition = transform.position + Vector3.left * distance;
                transform.position = startPosition;

                break;

            case MOVE_TYPE.RIGHT:
                startPosition = transform.position + Vector3.right * distance;
                transform.position = startPosition;
                break;

        }

        string loopTypeString="none";
        switch(loopType)
        {
            case LOOPTYPE.NONE:
                loopTypeString="none";
            break;
            case LOOPTYPE.LOOP:
                loopTypeString="loop";
            break;
            case LOOPTYPE.PINGPONG:
                loopTypeString="pingPong";
            break;

        }

        if (bMoveTo)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", endPosition, "time", moveTime, "delay", delayTime,"easetype",easeType,"looptype",loopTypeString));
        }
        else
        {
            // MoveFrom animates from the given position to the current one, so here the object
            // travels from the captured position out to the offset point.
            iTween.MoveFrom(gameObject, iTween.Hash("position", endPosition, "time", moveTime, "delay", delayTime,"easetype",easeType,"looptype",loopTypeString));
        }
    }

    void OnEnable()
    {
        bStartAnimation = true;
        curTime = 0f;
        if (bAutoStart)
        {

            if (!bFirstPositonSetOk)
            {
                originalStartPos = transform.position;
                bFirstPositonSetOk = true;
            }
            transform.position = originalStartPos;
            switch (type)
            {
                case MOVE_TYPE.UP:
                    startPosition = transform.position + Vector3.down * distance;
                    transform.position = startPosition;
                    break;

                case MOVE_TYPE.DOWN:
                    startPosition = transform.position + Vector3.up * distance;
                    transform.position = startPosition;

                    break;

                case MOVE_TYPE.LEFT:
                    startPosition = transform.position + Vector3.left * distance;
                    transform.position = startPosition;
                    break;

                case MOVE_TYPE.RIGHT:
                    startPosition = transform.position + Vector3.right * distance;
                    transform.position = startPosition;
                    break;

            }

        }
    }
}
