/*
 * Shuffles the board once per activation and charges one shake item after the shuffle. The static
 * busy flag makes any call ignored while a shuffle is still running. Touch on the field stays off
 * until the board settles.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BoosterShake : MonoBehaviour
{
    public static bool busy = false;

    public void BoosterActivate ()
    {
        if (busy)
            return;

        BoosterManager.instance.SetCurrentBooster (BoosterManager.CurrentBooster.Shake);
        BoosterManager.instance.DisableTouchOnField (false);
        StartCoroutine (Shake ());
    }
    
    IEnumerator Shake ()
    {
        busy = true;
        yield return StartCoroutine (Utils.WaitFor (() => SessionAssistant.main.CanIWait (), 0.1f));
        yield return StartCoroutine(SessionAssistant.main.Shuffle(true));
        StoreManager.instance.TakeItem ("shake", 1);
        yield return StartCoroutine (Utils.WaitFor (() => SessionAssistant.main.CanIWait (), 0.3f));

        // busy is cleared only after the board has settled again.
        busy = false;
        BoosterManager.instance.ResetCurrentBooster ();
        BoosterManager.instance.DisableTouchOnField (true);
    }
}
