/*
 * Shows a marker when at least one achievement is completed but not claimed. On enable the marker
 * is hidden and a coroutine waits 0.7 seconds. It then reads the details dictionary from
 * AchievmentManager and checks keys Achievement_1 through Achievement_N, where N is the
 * dictionary's count.
 */
using UnityEngine;
using System.Collections;

public class CkeckForAchievementUnlocked : MonoBehaviour {

	public GameObject item;
	System.Collections.IDictionary achievementsDetails;
	
	void OnEnable()
	{
		item.gameObject.SetActive(false);
		StartCoroutine("DelayForAchiievementUnlocked");
	}
	
	IEnumerator DelayForAchiievementUnlocked()
	{
		yield return new WaitForSeconds(0.7f);
		achievementsDetails = AchievmentManager.instance.achievementDict["AchievementDetails"] as System.Collections.IDictionary;

		int count = achievementsDetails.Count;
		for(int i =0;i < count;i++)
		{
			
			// Keys are numbered from 1, so i = 0 reads Achievement_1.
			System.Collections.IDictionary particularAchievemeantsDic = achievementsDetails["Achievement_"+(i+1)] as System.Collections.IDictionary;
			
			bool isCompleted = System.Convert.ToBoolean(particularAchievemeantsDic["isCompleted"].ToString());
			bool isRecurring = System.Convert.ToBoolean(particularAchievemeantsDic["isRecurring"].ToString());
			bool isClaimed = System.Convert.ToBoolean(particularAchievemeantsDic["isclaimed"].ToString());
			
			// The two branches together cover recurring and non-recurring entries. The first match
			// stops the loop, so a later entry cannot hide the marker again.
			if(isCompleted && isRecurring == false && isClaimed == false)
			{
                item.gameObject.SetActive(true);
                break;
			}
			else if(isCompleted && isRecurring && isClaimed == false)
			{
                item.gameObject.SetActive(true);
                break;
			}
			else
			{
                item.gameObject.SetActive(false);
			}
		}
	}
}
