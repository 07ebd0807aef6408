/*
 * Runs the magic-finger booster while its object is active, using the same enable and disable
 * steps as the cut booster: the normal controller is switched off and a coroutine polls for a
 * click or an ended touch once the session can wait. A tapped simple chip gets a SimpleBomb
 * powerup added at its slot. The coroutine then waits for the board to settle, takes one finger
 * item and returns to the Field page. Tapping any other chip opens a popup for one second, and
 * isPopupEnabled keeps it from being opened again in that time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BoosterFinger : MonoBehaviour
{
    public Button cancel;
    private bool isPopupEnabled = true;

    void OnEnable ()
    {
        TurnController (false);
        BoosterManager.canEnable = true;
        BoosterManager.instance.SetCurrentBooster (BoosterManager.CurrentBooster.MagicFinger);
        BoosterManager.instance.DisableTouchOnField (false);
        StartCoroutine (Finger());
    }

    void OnDisable ()
    {
        TurnController (true);
        BoosterManager.instance.ResetCurrentBooster ();
        BoosterManager.instance.DisableTouchOnField (true);
    }

    void TurnController (bool b)
    {
        if (ControlAssistant.main == null) {
            return;
        }

        ControlAssistant.main.enabled = b;
    }

    IEnumerator Finger ()
    {
        yield return new WaitForSeconds (0.5f);
        yield return StartCoroutine (Utils.WaitFor (() => SessionAssistant.main.CanIWait (), 0.1f));

        Chip targetChip = null;
        
        while (true) {
            if (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Ended)) {
                if (BoosterManager.canEnable == true) {
                    targetChip = ControlAssistant.main.GetChipFromTouch ();
                    
                    if (targetChip != null) {
                        if (targetChip.gameObject.GetComponent<SimpleChip> () != null) {
                            cancel.gameObject.SetActive (false);
                            Slot slot = targetChip.parentSlot.slot;
                            FieldAssistant.main.AddPowerup (slot.x, slot.y, Powerup.SimpleBomb);
                            
                            SessionAssistant.main.MatchingCounter ();
                            
                            // Waiting until the session can wait again lets the bomb and the
                            // matches it starts finish before the item is charged and the page
                            // changes.
                            yield return StartCoroutine (Utils.WaitFor (() => SessionAssistant.main.CanIWait (), 0.3f));
                            
                            break;
                        } else if (targetChip != null && targetChip.gameObject.GetComponent<Chip> () != null && isPopupEnabled==true) {
                            // The flag stays false until DisablePopup runs a second later, so
                            // repeated taps during that second do not reopen the popup.
                            isPopupEnabled = false;
                            UIServer.main.EnablePopUp ("NotProperFruitPopup");
                            StartCoroutine(DisablePopup ());
						}
					}
				}
			}
			yield return 0;       
        }
        
        // The item is taken only after a successful tap, because the loop can exit only through
        // the break above.
        StoreManager.instance.TakeItem ("finger", 1);
        yield return new WaitForSeconds (0.5f);
        
        StartCoroutine ("DelayForPowerUp");
	}

    IEnumerator DisablePopup ()
    {
        yield return new WaitForSeconds (1);
        isPopupEnabled = true;
        UIServer.main.DisablePopUp ("NotProperFruitPopup");
    }

	IEnumerator DelayForPowerUp ()
	{
		yield return new WaitForSeconds (1f);
        Debug.Log ("Field ");
		UIServer.main.ShowPage ("Field");
	}
}
