/*
 * Each frame compares SessionAssistant's CanIWait answer with the enableControl flag. Only when
 * that answer changes does it turn the controller on or off and set the store button's
 * interactable state to match. OnEnable first calls BoosterManager with DisableTouchOnField(true),
 * marks the controller enabled and sets the background.
 */
using UnityEngine;
using UnityEngine.UI;
public class ControlerManager : MonoBehaviour
{
    public GameObject storeButton;
    bool canIWait;
    bool enableControl = true;
    float timeLeft = 0.5f;
    void OnEnable()
    {
        BoosterManager.instance.DisableTouchOnField(true);
        timeLeft = 20;
        SessionAssistant.main.IscontrollerEnabled = true;
        FieldCamera.main.SetBackGround();
    }
    void Update()
    {
        if (SessionAssistant.main.CanIWait())
        {
            if (enableControl)
            {
                // enableControl flips in the same step, so the coroutine starts once per change
                // rather than every frame.
                StartCoroutine (ControlAssistant.main.TurnController (true, 0.0f));
                enableControl = false;
                storeButton.GetComponent<Button> ().interactable = true;
            }
        }
        else
        {
            if (!enableControl)
            {
                StartCoroutine (ControlAssistant.main.TurnController (false, 0.0f));
                enableControl = true;
                storeButton.GetComponent<Button> ().interactable = false;
            }
        }
    }
}
