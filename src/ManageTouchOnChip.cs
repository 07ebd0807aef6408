/*
 * Limits chip touches during a tutorial. When TutorialManager raises tutorialAction(true), each
 * chip enables its BoxCollider2D only if its parent Slot sits at the tutorial's from or to cell;
 * false re-enables every collider. Subscription follows OnEnable and OnDisable.
 */
using UnityEngine;

public class ManageTouchOnChip : MonoBehaviour
{
    public BoxCollider2D boxCollider2D;
    public Slot slot;
    void Awake()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    void OnEnable()
    {
        TutorialManager.tutorialAction += TutorialAction;
    }
    
     void OnDisable()
    {
        TutorialManager.tutorialAction -= TutorialAction;
    }
    void GetSlot()
    {
        slot = GetComponentInParent<Slot>();
    }
    void TutorialAction(bool val)
    {
        GetSlot(); 
        if(val)
        {
            EnableTutorialMode();
        }
        else
        {
            DisableTutorialMode();
        }
        slot=null;
    }
    void EnableTutorialMode()
    {
        // && binds tighter than ||, so this reads as a from-cell match or a to-cell match.
        if(slot.x == TutorialManager.instance.fromX && slot.y == TutorialManager.instance.fromY ||
        slot.x == TutorialManager.instance.toX && slot.y == TutorialManager.instance.toY)
        {
            boxCollider2D.enabled=true;
        }
        else
        {
                        boxCollider2D.enabled=false;

        }
    }
    void DisableTutorialMode()
    {
            boxCollider2D.enabled=true;
        
    }
}
