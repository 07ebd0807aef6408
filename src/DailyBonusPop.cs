/*
 * Runs a pick-one-of-three-chests bonus. RewardBonus bounces the tapped chest, hides the other two
 * and starts FadeMeOut, which fades the chest away, shows plusOneNumber and after 0.2 s calls
 * FadeIn to start FadeMeIn. FadeMeIn rolls a reward tier and a power-up, grants the reward through
 * StoreManager, LifeManager and DataManager, fades bonusImage in and then shows taptoContinue.
 * isSelectedTressure blocks further picks until UpdateSelectedTressureStatus clears it, and Reset
 * uses selectedChest to put the chests, texts and reward objects back for the next opening.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class DailyBonusPop : MonoBehaviour
{
    public RectTransform[] treasureImages;
    public Animator[] anim;
    public GameObject[] allbonusPowerUps;
    public GameObject gold, life;
    public Text goldCount, lifeCount;
    public GameObject dailyBonusRewardPopUp, displayBonusPowerUpPanel, titleScreen, plusOneNumber, taptoContinue,bonusImage,sheen,panelGroupObj;
    public Image displayBonusPowerUpImage;
    public Sprite treasure;

    /// <summary>
    /// Set by the first RewardBonus call and checked at its start, so later taps are ignored until
    /// UpdateSelectedTressureStatus clears it.
    /// </summary>
    public bool isSelectedTressure;

    private int selectedChest;
    /// <summary>
    /// Reward tier chosen in FadeMeIn: 0 gives a power-up, 1 also adds diamonds, 2 also adds
    /// diamonds and a life.
    /// </summary>
    private int casenumber;
    /// <summary>
    /// Rolled in FadeMeIn before SetPowerUpBonus reads it to choose the power-up; it always holds 1
    /// to 9 once rolled.
    /// </summary>
    private int randomPowerUp;

    private void ActivateSheen()
    {
        // Fades the sheen to transparent over 3 seconds; the true argument makes the fade ignore
        // Time.timeScale.
        sheen.GetComponent<Image>().CrossFadeAlpha(0.0f, 3, true);
    }
    public void RewardBonus(int i)
    {
        if(isSelectedTressure)
        {
            return;
        }
        // Any i outside 0 to 2 still sets this flag and selectedChest but matches no case below,
        // so no chest animates.
        isSelectedTressure = true;
        // Kept in selectedChest so that FadeMeOut and Reset act on the same chest after this
        // call returns.
        selectedChest = i;
        // Each case bounces the chosen chest to 1.7 times its size, shifts chest 0 right by 80,
        // chest 2 left by 80 and chest 1 not at all, hides the other two by zero scale and starts
        // the chosen chest's animator.
        switch (i)
        {
            case 0:
                LeanTween.scale(treasureImages[i], new Vector3(1.7f, 1.7f, 1.7f), 1f).setEase(LeanTweenType.easeOutBounce);
                LeanTween.moveX(treasureImages[i], treasureImages[i].anchoredPosition.x + 80f, 1f).setEase(LeanTweenType.easeOutBounce);
                LeanTween.moveZ(treasureImages[i], treasureImages[i].anchoredPosition.x + 200f, 1f).setEase(LeanTweenType.easeOutBounce);
                treasureImages[1].localScale = Vector3.zero;
                treasureImages[2].localScale = Vector3.zero;
                anim[i].enabled = true;

                ActivateSheen();
                // GetComponentInChildren returns the first Text on this object or its active
                // children; Reset finds and re-enables the same one.
                gameObject.GetComponentInChildren<Text>().enabled = false;
                // The opened chest's button is switched off so it cannot be tapped again while the
                // reveal runs; Reset switches it back on.
                treasureImages[selectedChest].GetComponent<Button>().enabled = false;
                StartCoroutine(FadeMeOut(treasureImages[i]));
                break;
            case 1:
                LeanTween.scale(treasureImages[i], new Vector3(1.7f, 1.7f, 1.7f), 1f).setEase(LeanTweenType.easeOutBounce);
                LeanTween.moveX(treasureImages[i], treasureImages[i].anchoredPosition.x , 1f).setEase(LeanTweenType.easeOutBounce);
                LeanTween.moveZ(treasureImages[i], treasureImages[i].anchoredPosition.x + 200f, 1f).setEase(LeanTweenType.easeOutBounce);
                treasureImages[0].localScale = Vector3.zero;
                treasureImages[2].localScale = Vector3.zero;
                anim[i].enabled = true;

                ActivateSheen();               
                gameObject.GetComponentInChildren<Text>().enabled = false;
                treasureImages[selectedChest].GetComponent<Button>().enabled = false;
                StartCoroutine(FadeMeOut(treasureImages[i]));
                break;
            case 2:
                LeanTween.scale(treasureImages[i], new Vector3(1.7f, 1.7f, 1.7f), 1f).setEase(LeanTweenType.easeOutBounce);
                LeanTween.moveX(treasureImages[i], treasureImages[i].anchoredPosition.x -80f, 1f).setEase(LeanTweenType.easeOutBounce);
                LeanTween.moveZ(treasureImages[i], treasureImages[i].anchoredPosition.x + 200f, 1f).setEase(LeanTweenType.easeOutBounce);
                treasureImages[0].localScale = Vector3.zero;
                treasureImages[1].localScale = Vector3.zero;
                anim[i].enabled = true;

                ActivateSheen();               
                gameObject.GetComponentInChildren<Text>().enabled = false;
                treasureImages[selectedChest].GetComponent<Button>().enabled = false;
                StartCoroutine(FadeMeOut(treasureImages[i]));              
                break;
        }
    }
    public void CloseDisplayBonusPowerUp()
    {
        titleScreen.SetActive(true);
        displayBonusPowerUpPanel.SetActive(false);
    }
    private IEnumerator FadeMeOut(RectTransform chest)
    {
        // The opened chest stays on screen for 2 seconds before it starts to fade.
        yield return new WaitForSeconds(2);
        CanvasGroup background = chest.GetComponent<CanvasGroup>();
        while (background.alpha > 0)
        {
            // Alpha drops by the frame time, so a chest at alpha 1 fades out in about one second.
            background.alpha -= Time.deltaTime;
            yield return null;
        }
        // Zero scale hides the faded chest; Reset sets all three chests back to scale one and the
        // chosen one to alpha 1.
        treasureImages[selectedChest].localScale = Vector3.zero;
        plusOneNumber.SetActive(true);
        // Invoke finds FadeIn by its name string, so renaming FadeIn breaks this step without a
        // compile error.
        Invoke("FadeIn", 0.2f);
        yield return null;
    }
    /// <summary>
    /// Public so that Invoke in FadeMeOut can reach it; it only starts the FadeMeIn coroutine.
    /// </summary>
    public void FadeIn()
    {
        StartCoroutine(FadeMeIn());
    }
    private IEnumerator FadeMeIn()
    {
        // The int overload excludes the upper bound, so probable is 1 to 9: 1 to 4 give tier 0 and
        // 5 to 8 give tier 1 (4 in 9 each), and only 9 gives tier 2 (1 in 9).
        int probable=UnityEngine.Random.Range(1,10);
        Debug.Log("Probable value="+probable);
        if (probable>0 && probable<=4)
        {
            casenumber=0;
            randomPowerUp=UnityEngine.Random.Range(1,10);
        }
        else if (probable > 4 && probable <= 8)
        {
            casenumber = 1;
            randomPowerUp=UnityEngine.Random.Range(1,10);
        }
        else if(probable>8 && probable <=10)
        {
            randomPowerUp=UnityEngine.Random.Range(1,10);
            casenumber = 2;
        }
        switch(casenumber)
        {
           case 0:
                Debug.Log("CASE 0");
                // SetPowerUpBonus also puts the chosen power-up's sprite on bonusImage; the
                // returned object name is the key handed to the store.
                string powerUp = SetPowerUpBonus();
                bonusImage.SetActive(true);
                StoreManager.instance.IncresePowerupCount(powerUp,1);
                CanvasGroup background =bonusImage.GetComponent<CanvasGroup>();
                // Alpha rises by half the frame time, so from the 0 that Reset sets it takes about
                // two seconds to reach 1, where the loop ends.
                while (background.alpha >= 0 && background.alpha < 1)
                {
                    background.alpha +=Time.deltaTime/2;
                    yield return null;
                }
                yield return null;
                break;
            case 1:
                Debug.Log("Case 1");
                powerUp = SetPowerUpBonus();
                gold.SetActive(true);
                goldCount.text = ReturnGoldCount().ToString();
                bonusImage.SetActive(true);

                StoreManager.instance.IncresePowerupCount(powerUp, 1);
                // goldCount.text holds the number from ReturnGoldCount, so parsing it back grants
                // exactly the amount shown.
                StoreManager.instance.AddDiamonds(Convert.ToInt32(goldCount.text.ToString()));
                DataManager.instance.SaveData(DataManager.TypeOfData.GameData);
                CanvasGroup background1 = bonusImage.GetComponent<CanvasGroup>();
                while (background1.alpha >= 0 && background1.alpha <1)
                {
                    background1.alpha += Time.deltaTime / 2;
                    yield return null;
                }
                yield return null;
                break;
            case 2:
                Debug.Log("CASE 2");
                powerUp = SetPowerUpBonus();
                goldCount.text = ReturnGoldCount().ToString();
                gold.SetActive(true);
                life.SetActive(true);
                lifeCount.text = "+1";
                bonusImage.SetActive(true);

                StoreManager.instance.IncresePowerupCount(powerUp, 1);
                StoreManager.instance.AddDiamonds(Convert.ToInt32(goldCount.text.ToString()));
                LifeManager.Instance.AddLife();
                // Game data is saved once, after the power-up, the diamonds and the life have all
                // been added.
                DataManager.instance.SaveData(DataManager.TypeOfData.GameData);
                CanvasGroup background2 = bonusImage.GetComponent<CanvasGroup>();
                while (background2.alpha >= 0 && background2.alpha < 1)
                {
                    background2.alpha += Time.deltaTime / 2;
                    yield return null;
                }
                yield return null;
                break;
        }
        // The panel hides once the reward is shown; UpdateSelectedTressureStatus shows it again
        // and reopens chest picking.
        panelGroupObj.SetActive(false);
        yield return new WaitForSeconds(1);
        // The prompt appears one second after the panel hides; Reset hides it again.
        taptoContinue.SetActive(true);
    }
    private string SetPowerUpBonus()
    {
        // randomPowerUp is 1 to 9, so 1 to 4 pick allbonusPowerUps[0], 5 to 7 pick [1] and 8 to 9
        // pick [2]; the array needs at least three entries, each with a SpriteRenderer.
        if (randomPowerUp < 5)
        {
            bonusImage.GetComponent<Image>().sprite = allbonusPowerUps[0].GetComponent<SpriteRenderer>().sprite;
            return allbonusPowerUps[0].name;
        }
        else if (randomPowerUp > 4 && randomPowerUp < 8)
        {
            bonusImage.GetComponent<Image>().sprite =allbonusPowerUps[1].GetComponent<SpriteRenderer>().sprite;
            return allbonusPowerUps[1].name;
        }
        else if (randomPowerUp > 7 && randomPowerUp < 10)
        {
            bonusImage.GetComponent<Image>().sprite = allbonusPowerUps[2].GetComponent<SpriteRenderer>().sprite;
            return allbonusPowerUps[2].name;
        }
        else if (randomPowerUp > 9 && randomPowerUp < 11)
        {
            bonusImage.GetComponent<Image>().sprite = allbonusPowerUps[3].GetComponent<SpriteRenderer>().sprite;
            return allbonusPowerUps[3].name;
        }
        return null;
    }
    private int ReturnGoldCount()
    {
       // Both arguments are ints, so the int overload runs and gold is a whole number from 1 to 9;
       // the bands below map 1 to 1, 2 to 2, 3 and 4 to 3, 5 and 6 to 4, 7 to 5, 8 to 6 and 9 to
       // 7, since 9 meets the 8.5 to 9 band first.
       float gold= UnityEngine.Random.Range(1, 10);
        if(gold>0 && gold<=1)
        {
            return 1;
        }
        else if(gold >1f && gold<=2.5f)
        {
            return 2;
        }
        else if (gold >= 2.5f && gold <= 4.5f)
        {
            return 3;
        }
        else if (gold > 4.5f && gold <= 6.5f)
        {
            return 4;
        }
        else if (gold >6.5f && gold <= 7.5f)
        {
            return 5;
        }
        else if (gold >=7.5f && gold <8.5f)
        {
            return 6;
        }
        else if (gold >=8.5f && gold <= 9f)
        {
            return 7;
        }
        else if (gold >= 9f && gold <= 9.5f)
        {
            return 8;
        }
        else if (gold >= 9.5f && gold <= 9.75f)
        {
            return 9;
        }
        else if (gold >= 9.75f && gold <= 10f)
        {
            return 10;
        }
        return 1;
    }
    /// <summary>
    /// Restores the chest layout for the next opening. It uses selectedChest from the last pick
    /// and reverses the ±80 shift applied to chests 0 and 2.
    /// </summary>
    public void Reset()
    {
        taptoContinue.SetActive(false);
        if (selectedChest==0)
        {
            treasureImages[selectedChest].anchoredPosition -= new Vector2(80f, 0f);
        }
        else if(selectedChest == 2)
        {
            treasureImages[selectedChest].anchoredPosition += new Vector2(80f, 0f);
        }
        // Puts back the treasure sprite and the alpha that FadeMeOut took down to 0.
        treasureImages[selectedChest].GetComponent<Image>().sprite = treasure;
        treasureImages[selectedChest].GetComponent<CanvasGroup>().alpha = 1;
        gameObject.GetComponentInChildren<Text>().enabled = true;
        treasureImages[0].localScale = Vector3.one;
        treasureImages[1].localScale = Vector3.one;
        treasureImages[2].localScale = Vector3.one;
        // The animator is turned off so it stops driving the chest until RewardBonus enables it
        // again.
        anim[selectedChest].enabled = false;
        bonusImage.SetActive(false);
        // Alpha 0 lets the next FadeMeIn loop start from transparent; left at 1, that loop would
        // be skipped.
        bonusImage.GetComponent<CanvasGroup>().alpha = 0;
        plusOneNumber.SetActive(false);
        treasureImages[selectedChest].GetComponent<Button>().enabled = true;
        gameObject.GetComponentInChildren<Text>().enabled = true;
        gold.SetActive(false);
        life.SetActive(false);
    }

    /// <summary>
    /// Clears the pick lock and shows panelGroupObj again, so RewardBonus accepts a new chest.
    /// </summary>
    public void UpdateSelectedTressureStatus()
    {
        Debug.Log("Testingg");
        isSelectedTressure = false;
        panelGroupObj.SetActive(true);
    }
}
