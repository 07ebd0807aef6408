/*
 * Fills a reward popup each time it is enabled, using the PopupsManager arrays rewardNames and
 * rewardQty, and hides every reward slot again when it is disabled. Each reward name is matched by
 * substring to one of four power-up sprites: "cut" gives index 0, "colorFlip" 1, "shake" 2 and
 * "freeBomb" 3. With fewer than two rewards the single alternate slot is used. Otherwise the panel
 * layout fills slot i with reward i.
 */
using UnityEngine;
using UnityEngine.UI;

public class BLDg_Popup : MonoBehaviour
{
    public GameObject[] rewards;
    public GameObject rewarPanel;
    public Text[] rewardcount;
    public Sprite[] powerUps;
    public Sprite[] castles;
    public Image castle;
    public Text wellDoneMessage;
    public GameObject rewardAlt;
    public Image reward3Image;
    public Text rewardCount3;
    private int castleNumber;
    private int rewardCount;
    private bool levelEnd;
    private string rewardName;
    void OnEnable()
    {
        UpdateText();

    }
    /// <summary>
    /// Slots are only ever switched on here, and OnDisable is what turns them off. So a panel slot
    /// whose name matches no key stays hidden from the last disable.
    /// </summary>
    private void UpdateText()
    {
        // With PopupsManager.GetCount() under 2, only the first reward is shown, in the alternate
        // slot, with its power-up's sprite (the first one when its name matches no key).
        if (PopupsManager.GetCount() < 2)
        {
            rewarPanel.SetActive(false);
            rewardAlt.SetActive(true);
            reward3Image.gameObject.SetActive(true);
            rewardName = PopupsManager.rewardNames[0] ?? string.Empty;
            // In this branch a "cut" reward also lands on this default sprite, because its key is
            // not tested here.
            reward3Image.sprite = powerUps[0];
            if (rewardName.Contains("colorFlip"))
                reward3Image.sprite = powerUps[1];
            else if (rewardName.Contains("shake"))
                reward3Image.sprite = powerUps[2];
            else if (rewardName.Contains("freeBomb"))
                reward3Image.sprite = powerUps[3];
            rewardCount3.text = PopupsManager.rewardQty[0].ToString();
        }
        else
        {
            rewarPanel.SetActive(true);
            rewardAlt.SetActive(false);
            // rewards, rewardcount and rewardQty share the index i, so each must hold at least as
            // many entries as rewardNames. Example: names {"cut1","shake1"} with quantities {3,1}
            // turn on slot 0 with powerUps[0] and "3", and slot 1 with powerUps[2] and "1".
            for (int i = 0; i < PopupsManager.rewardNames.Length; i++)
            {
                rewardName = PopupsManager.rewardNames[i];
                rewardCount = PopupsManager.rewardQty[i];
                if (rewardName.Contains("cut"))
                {
                    rewards[i].gameObject.SetActive(true);
                    rewards[i].GetComponent<Image>().sprite = powerUps[0];
                    rewardcount[i].text = rewardCount.ToString();
                }
                else if (rewardName.Contains("colorFlip"))
                {
                    rewards[i].gameObject.SetActive(true);
                    rewards[i].GetComponent<Image>().sprite = powerUps[1];
                    rewardcount[i].text = rewardCount.ToString();
                }
                else if (rewardName.Contains("shake"))
                {
                    rewards[i].gameObject.SetActive(true);
                    rewards[i].GetComponent<Image>().sprite = powerUps[2];
                    rewardcount[i].text = rewardCount.ToString();
                }
                else if (rewardName.Contains("freeBomb"))
                {
                    rewards[i].gameObject.SetActive(true);
                    rewards[i].GetComponent<Image>().sprite = powerUps[3];
                    rewardcount[i].text = rewardCount.ToString();
                }

            }
        }


    }
    void OnDisable()
    {
        // Turning every slot and the alternate image off here lets UpdateText switch on only the
        // slots it fills.
        foreach (GameObject reward in rewards)
        {
            reward.SetActive(false);
        }
        reward3Image.gameObject.SetActive(false);

    }
}
