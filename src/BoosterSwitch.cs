/*
 * Runs a one-swap free-switch booster: enabling selects the booster and starts a coroutine that
 * waits for the session to settle and forces swapping until a swap registers. It then hides
 * cancel, charges one switch item and returns to the Field page. Disabling undoes the booster,
 * touch and forced-swap state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoosterSwitch : MonoBehaviour {
    public Button cancel;

    private void OnEnable() {
        BoosterManager.instance.SetCurrentBooster(BoosterManager.CurrentBooster.FreeSwitch);
        BoosterManager.instance.DisableTouchOnField(false);

        StartCoroutine(Switch());
    }

    private void OnDisable() {
        // Clearing forceSwap here also covers disabling during the wait, before Switch clears it
        // itself.
        AnimationAssistant.main.forceSwap = false;
        BoosterManager.instance.ResetCurrentBooster();
        BoosterManager.instance.DisableTouchOnField(true);
    }

    IEnumerator Switch() {
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.1f));

        int currentEventCount = SessionAssistant.main.eventCount;
        int currentMovesCount = SessionAssistant.main.movesCount;
        AnimationAssistant.main.forceSwap = true;

        // Keeps waiting until both the event count and the move count differ from their snapshots,
        // because || loops while either is unchanged.
        while (currentEventCount == SessionAssistant.main.eventCount || currentMovesCount == SessionAssistant.main.movesCount)
            yield return null;

        cancel.gameObject.SetActive(false);

        AnimationAssistant.main.forceSwap = false;
        SessionAssistant.main.movesCount++;
        StoreManager.instance.TakeItem("switch", 1);

        yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.3f));

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(nameof(DelayForPowerUp));
    }

    IEnumerator DelayForPowerUp() {
        yield return new WaitForSeconds(1f);
        Debug.Log("Field ");
        UIServer.main.ShowPage("Field");
    }
}
