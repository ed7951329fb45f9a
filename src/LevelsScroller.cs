/*
 * Tells list scrolling apart from throws on the level rows inside a ScrollRect. A drag that begins
 * on a "LevelThrowZone" object turns vertical scrolling off and remembers that row's Level. If the
 * drag turns mostly vertical, scrolling is restored; otherwise, when the drag ends, the ball is
 * thrown with a strength taken from the swipe speed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelsScroller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private ScrollRect myScroll;
    private Vector2 startTapPosition;
    private Vector2 endTapPosition;
    private float startTapTime;
    private float diffTapTime;
    private float swipeSpeed;
    private Level selectedLevel;

    private void Start()
    {
        myScroll = GetComponent<ScrollRect>();
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.pointerEnter && eventData.pointerEnter.CompareTag("LevelThrowZone"))
        {
            myScroll.vertical = false;
            startTapPosition = eventData.position;
            startTapTime = Time.time;
            selectedLevel = eventData.pointerEnter.GetComponentInParent<Level>();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // With |= scrolling, once turned back on, stays on for the rest of the drag. It needs a
        // mostly vertical move and more than 3 px of travel from the start.
        myScroll.vertical |= Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x) && Mathf.Abs(startTapPosition.y - eventData.position.y) > 3f;                
        TutorialController.Instance.HideTutorial(Storage.Enums.TutorialType.Hand, 4);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Scrolling won this drag, so there is no throw.
        if (myScroll.vertical)
        {
            return;
        }
        else
        {
            myScroll.vertical = true;
            endTapPosition = eventData.position;
            diffTapTime = Time.time - startTapTime;
            startTapTime = 0f;
            // A zero time would divide by zero, so no throw is made.
            if (diffTapTime != 0f)
            {
                // For example, 500 px in 0.25 s gives 2000 px/s × 0.00008 = 0.16. The result is
                // clamped to 0 through 3.
                swipeSpeed = Mathf.Clamp(Vector2.Distance(startTapPosition, endTapPosition) / diffTapTime * 0.00008f , 0f, 3f);                
                selectedLevel?.ThrowBall(swipeSpeed);
            }
        }
        
    }
}
