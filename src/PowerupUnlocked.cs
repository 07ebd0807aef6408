/*
 * On enable, asks BoosterManager which booster the current level unlocks. It unlocks that booster
 * in the store and shows its picture and display name for six seconds, after which HideMe moves on
 * to the win popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupUnlocked : MonoBehaviour
{
    public Sprite[] powerUps;
    public Image powerupImage;
    public Text powerupName;


    void OnEnable()
    {
        string boosterName = BoosterManager.instance.GetUnlockedBoosterName(LevelProfile.main.level);

        if (boosterName.Contains("shake"))
        {
            BoosterManager.instance.UnlockPowerupInStore(boosterName);
            powerupImage.sprite = powerUps[2];
            boosterName = "Shake Shaker";
            powerupName.text = "You have unlocked " + boosterName;
            Invoke("HideMe", 6f);
        }
        else if (boosterName.Contains("freeBomb"))
        {
            BoosterManager.instance.UnlockPowerupInStore(boosterName);
            powerupImage.sprite = powerUps[3];
            boosterName = "Exploding Surprise";
            powerupName.text = "You have unlocked " + boosterName;
            Invoke("HideMe", 6f);
        }
        else
        {
            // A name that matches neither "shake" nor "freeBomb" skips this screen and goes
            // straight to the win popup.
            HideMe();
        }
    }

    public void HideMe()
    {
        SessionAssistant.main.ShowWinPopup(true);
        // CancelInvoke drops the pending timed call when HideMe runs before the six seconds end,
        // so the win popup is not requested a second time.
        CancelInvoke("HideMe");
        transform.parent.gameObject.SetActive(false);
    }
}
