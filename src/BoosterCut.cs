/*
 * Runs the cut booster while its object is active. Enabling switches off the normal touch
 * controller and starts a coroutine that waits half a second and until the session can wait, then
 * checks every frame for a click or an ended touch. A tapped simple chip is blocked from crushing
 * at its slot, one cut item is taken from the store, and the chip is flung up and pulled down for
 * about a second before it is destroyed. Tapping another kind of chip opens the wrong-candy small
 * popup instead. After a cut the Field page is shown again, and disabling the object restores the
 * controller and clears the current booster.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BoosterCut : MonoBehaviour
{
    
    public static bool boosterCutActive = false;
    public Button cancel;
    private bool isPopupEnabled = true;

    void OnEnable ()
    {

        // Switching off the controller keeps ordinary swipes from acting on the board while this
        // booster waits for its own tap; OnDisable turns it back on.
        TurnController (false);
        // UIServer.EnablePopUp clears canEnable and its Delay coroutine sets it again, so it is
        // set here in case a popup left it false.
        BoosterManager.canEnable = true;
        BoosterManager.instance.SetCurrentBooster (BoosterManager.CurrentBooster.Cut);
        BoosterManager.instance.DisableTouchOnField (false);
        StartCoroutine (Cut ());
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

    IEnumerator Cut ()
    {
        yield return new WaitForSeconds (0.5f);
        yield return StartCoroutine (Utils.WaitFor (() => SessionAssistant.main.CanIWait (), 0.1f));
        
        Chip targetChip = null;
        
        while (true) {
            
            if (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Ended)) {

                // Taps are ignored while a popup blocks boosters or the small popup is already
                // showing, so the wrong-candy message cannot stack.
                if (BoosterManager.canEnable == true && UIServer.main.smallPopup.activeInHierarchy==false) {
                    targetChip = ControlAssistant.main.GetChipFromTouch ();

                    if (targetChip != null && targetChip.gameObject.GetComponent<SimpleChip> () != null) {
                        cancel.gameObject.SetActive (false);
                        Slot targetSlot = targetChip.parentSlot.slot;
                        // The slot is blocked from crushing before the chip is animated away and
                        // destroyed by this coroutine.
                        FieldAssistant.main.BlockCrush (targetSlot.x, targetSlot.y, true);
                        StoreManager.instance.TakeItem ("cut", 1);
                        
                        SessionAssistant.main.MatchingCounter ();
                        
                        // animate is raised for the whole fall and lowered just before Destroy, so
                        // code reading it sees an animation running.
                        SessionAssistant.main.animate++;
                        
                        float life = 1;
                        float vel = 0;
                        Vector3 impuls = new Vector3 (Random.Range (-3.0f, 3.0f), Random.Range (1.0f, 5.0f), 0);
                        
                        SpriteRenderer sprite = targetChip.gameObject.GetComponent<SpriteRenderer> ();
                        sprite.sortingLayerName = "Foreground";

                        // Worked numbers: life starts at 1 and loses deltaTime each frame, so the
                        // arc lasts about one second. vel grows by 20 per second and reaches about
                        // 20 by the end, so the cap of 40 is never hit. The random impulse adds 3
                        // sideways either way and 1 to 5 upward per second.
                        while (life > 0) {
                            life -= Time.deltaTime;
                            vel += Time.deltaTime * 20;
                            vel = Mathf.Min (vel, 40);
                            targetChip.transform.position += impuls * Time.deltaTime;
                            targetChip.transform.position -= Vector3.up * Time.deltaTime * vel;
                            yield return 0;
                        }

                        SessionAssistant.main.animate--;

                        Destroy (targetChip.gameObject);
                        // Only a successful cut leaves the loop; every other tap keeps it polling.
                        break;
                    } else if (targetChip != null && targetChip.gameObject.GetComponent<Chip> () != null) {

						UIServer.main.DisplaySmallPopup ("wrongCandy");
					}
				}
			}
			yield return 0;       
        }
        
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
