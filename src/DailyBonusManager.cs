/*
 * Runs a 24-hour countdown to the next daily bonus and drives the bonus button, popups and panels
 * from it. The countdown's end time is kept in the "LaunchDate" player preference. Awake loads
 * that end time, and OnEnable starts a once-a-second tick that recomputes the time left, the
 * diamond price to skip the wait, and the button label. Button handlers show either the reward
 * popup or a buy panel, spend diamonds through StoreManager, and after a collection move the end
 * time 24 hours ahead. On Sundays the first collection only unlocks a second bonus; the next
 * collection restarts the timer.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


public class DailyBonusManager : MonoBehaviour
{
    public DailyBonusPop dailyBonusPop;
    public GameObject dailyBonusIndicatorButton;
    public GameObject dailyBonusTimerButton;
    public GameObject dailyBonusPopUp;
    public GameObject titleScreen;
    public GameObject visitStoreAfterTap;
    public GameObject dailyBonusGivenMessagePanel;
    public GameObject dailyBonusHeading;
    public GameObject buyDailyBonusPanel;
    public GameObject DailyBonusRewardPanel;
    public GameObject notEnoughDiamondsPopUp;
    public GameObject goldCoinText;
    public GameObject goldCOinImage;
    public GameObject BonusOpenGoldCount;

    public Text buyDailyBomusText;
    public Text dailyBonus;
    /// <summary>
    /// Limits the Sunday branch of the tick to one label update per component instance; nothing
    /// shown sets it back to true.
    /// </summary>
    bool onceEnable = true;
    bool isTimerOver;
    /// <summary>
    /// Held only in memory, so a restart clears the Sunday state.
    /// </summary>
    bool isSundayBonusCollected;

    /// <summary>
    /// The moment the next bonus becomes available; a time in the past means the bonus is ready
    /// now.
    /// </summary>
    DateTime timerloop;
    TimeSpan difference;
    public Text buyDailyBonusDiamond;
    public Text diamondSpendValue;
    /// <summary>
    /// Diamond price of opening the bonus early, refreshed on each tick while the countdown runs.
    /// </summary>
    public double timervalue;

    void Awake()
    {
        // With the key present but empty, timerloop stays at DateTime's default, which is in the
        // past, so the first tick shows the bonus as ready.
        if (PlayerPrefs.HasKey("LaunchDate"))
        {
            string datetime = PlayerPrefs.GetString("LaunchDate");
            if (!string.IsNullOrEmpty(datetime))
            {
                timerloop = Convert.ToDateTime(datetime, CultureInfo.InvariantCulture);
            }
            isTimerOver = true;
        }
        else
        {
            // Writing the key makes later launches take the branch above; the past date below
            // makes the bonus available on the first tick.
            PlayerPrefs.SetString("LaunchDate", string.Empty);
            string datetime = "2010/08/16";
            timerloop = Convert.ToDateTime(datetime, CultureInfo.InvariantCulture);
        }

    }

    void OnEnable()
    {
        // The first tick runs after one second, then every second; a repeat left from an earlier
        // enable is dropped first.
        CancelInvoke("UpdateDailyBonusTimer");
        InvokeRepeating("UpdateDailyBonusTimer", 1, 1);
    }

    void UpdateDailyBonusTimer()
    {
        // Positive while the countdown runs; zero or negative once timerloop has passed.
        difference = timerloop - DateTime.Now;

        // The three totals are the same span in different units, so they share a sign and this
        // reduces to difference being positive.
        if ((difference.TotalHours > 0 && difference.TotalMinutes > 0 && difference.TotalSeconds > 0))
        {
            BonusOpenGoldCount.SetActive(true);
            goldCOinImage.SetActive(true);
            goldCoinText.SetActive(true);


            // Price falls with the time left, at one diamond per 28.8 minutes: 24 hours (1440
            // minutes) costs 50, and 6 hours (360 minutes) costs about 12.5, which Convert.ToInt32
            // rounds to 12.
            timervalue = Convert.ToInt32(difference.TotalMinutes / 28.80f);
            buyDailyBonusDiamond.text = timervalue.ToString();
            diamondSpendValue.text = "Open";
            isTimerOver = false;
            // Uses the Hours component, which suffices because the end time is set at most 24
            // hours ahead.
            dailyBonus.text = String.Format("{0:D2}:{1:D2}:{2:D2}", difference.Hours, difference.Minutes, difference.Seconds);
        }

        else
        {
            if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
            {
                isTimerOver = true;
                if (onceEnable)
                {
                    onceEnable = false;
                    dailyBonus.text = "BONUS!";
                    goldCOinImage.SetActive(false);
                    goldCoinText.SetActive(false);
                    BonusOpenGoldCount.SetActive(false);
                }
            }

            else
            {
                isTimerOver = true;
                dailyBonus.text = "BONUS!";
                goldCOinImage.SetActive(false);
                goldCoinText.SetActive(false);
                BonusOpenGoldCount.SetActive(false);
            }
        }
    }

    public void SpendDiamondsForDailyBonus()
    {
        // Compares the price from the latest tick with the balance StoreManager reports.
        if (timervalue > StoreManager.instance.GetDiamondsCount())
        {
            notEnoughDiamondsPopUp.SetActive(true);
        }
        else
        {
            Debug.Log("Purchased Successfully");
            StoreManager.instance.TakeDiamonds(Convert.ToInt32(timervalue));
            StoreManager.instance.printDiamonds();
            DailyBonusRewardPanel.SetActive(true);
            Debug.Log("Reset Diamonds and Time value");
        }
    }
    public void EnableDailyBonusPopUp()
    {
        // Depends on the tick having run, since isTimerOver is only updated there and by the
        // collection handlers.
        if (isTimerOver)
        {
            dailyBonusPopUp.SetActive(true);
            dailyBonusPop.UpdateSelectedTressureStatus();
        }
        else
        {
            dailyBonusPop.UpdateSelectedTressureStatus();
            buyDailyBomusText.text = "Get the Daily Bonus by spending " + timervalue + " Coins!!!";
            Animation anim = dailyBonusGivenMessagePanel.GetComponent<Animation>();
            anim.Play("PanelRightToCenter");
            buyDailyBonusPanel.SetActive(true);
        }
    }
    public void DisableDailyBonusPopUp()
    {
        Animation anim = dailyBonusGivenMessagePanel.GetComponent<Animation>();
        anim.Play("PanelOut");
        dailyBonusPopUp.SetActive(false);
        titleScreen.SetActive(true);
    }
    public void CancelVisitingStore()
    {
        Animation anim = visitStoreAfterTap.GetComponent<Animation>();
        anim.Play("PanelOut");
    }
    public void VisitStoreAfterPowerUpCollected()
    {
        visitStoreAfterTap.SetActive(true);
        Animation anim = visitStoreAfterTap.GetComponent<Animation>();
        anim.enabled = true;
        anim.Play("PanelRightToCenter");
        dailyBonusPopUp.SetActive(false);

        if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
        {
            // Second Sunday collection: restart the 24-hour countdown and save it so it survives a
            // restart.
            if (isSundayBonusCollected)
            {
                isTimerOver = false;
                timerloop = DateTime.Now.AddHours(24);
                // Saved in the invariant culture's format, which Awake parses back whatever the
                // device's culture is then.
                PlayerPrefs.SetString("LaunchDate", timerloop.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // First Sunday collection: leave the bonus open and mark it, so the next
                // collection takes the branch above.
                isTimerOver = true;
                isSundayBonusCollected = true;
                dailyBonus.text = "BONUS!";
                Debug.Log(dailyBonus.text);
                dailyBonusHeading.GetComponent<Text>().text = "SUNDAY BONUS";
            }
        }
        else
        {
            isTimerOver = false;
            // Restarts the 24-hour countdown and saves its end time for Awake on the next launch.
            timerloop = DateTime.Now.AddHours(24);
            PlayerPrefs.SetString("LaunchDate", timerloop.ToString(CultureInfo.InvariantCulture));
            dailyBonusHeading.GetComponent<Text>().text =  "DAILY BONUS";

        }
    }

   public void CloseDailyBonusGivenMessage()
    {
        Animation anim = dailyBonusGivenMessagePanel.GetComponent<Animation>();
        anim.Play("PanelOut");
    }
    public void CloseLastBonusPopUp()
    {
        visitStoreAfterTap.SetActive(false);

    }

}
