/*
 * Tracks lives, refills them one at a time on a timer, and schedules local notifications while the
 * app is paused. Start builds timeForLife from the inspector values and, after 0.3 seconds, reads
 * the saved count from DataManager. From then on, Update clamps the count to MAX_LIFE, shows the
 * countdown and grants lives earned since lostLifeTimeStamp. Changes are passed on through
 * DataManager.AddLife and SaveData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class TimeSpanClass
{
	public int hours, mins, seconds;

}
public class LifeManager : MonoBehaviour
{
	
	public const int MAX_LIFE = 5;    
	const string CURRENT_LIFE_COUNT = "CurrentLifeCount";
	const string LOST_LIFE_TIME_STAMP = "LostLifeTimeStamp";    
	public int maxLife;                  
	[HideInInspector]
	public int currentLifeCount;        
	public TimeSpanClass  lifeTimeSpan;   
	TimeSpan timeForLife;       
	public DateTime lostLifeTimeStamp;       
	[HideInInspector]
	public TimeSpan waitTime;        

	[NonSerialized]
	public   int lifeCount;

	public Text remainingTimeWhenOutofLifeText;
	TimeSpan remaining;

	string[] notificationMessages;

	[HideInInspector]
	public bool fromFieldliveButton = false;
	public GameObject pulsingLiveButton;


	public static LifeManager Instance;

	void Awake()
	{
		notificationMessages = new string[]{ "Hey! Get back now and drop some candies!", "It's candy action show time!", 
			"Yohoo... challenge waiting...", "Come on now, it's been a while... time to smash!!", "Candies are getting bored! Cheer'em up...",
			"Come Play...You know you want to...", "Lets . Get . Gooby!", "Mmm...Goobalicious! Let's Play...", "Come on...Let's Goob!","I'm waiting for you...Crush these candies!"};		
		Instance = this;
		maxLife = MAX_LIFE;
	}
	void Start()
	{   
		IOSPushNotification.ClearExistingNotification ();
		timeForLife = new TimeSpan(lifeTimeSpan.hours, lifeTimeSpan.mins, lifeTimeSpan.seconds);        
		StartCoroutine("DelayToLoad");
	}
	IEnumerator DelayToLoad()
	{
		yield return new WaitForSeconds(0.3f);
		// Until this runs, Update works with whatever currentLifeCount already held.
		currentLifeCount = DataManager.instance.gameData_Main.LifeCounter;
      
	}

	void OnEnable()
	{		
		IOSPushNotification.ClearExistingNotification ();  
	}

	void Update()                                                                        
	{
		if(currentLifeCount > MAX_LIFE) {		
			currentLifeCount = MAX_LIFE;
		}
		if (currentLifeCount < MAX_LIFE)     
		{
			TimeSpan lifeLostTime = (DateTime.Now - lostLifeTimeStamp);
			remaining = timeForLife - lifeLostTime;              			//how long player have to wait until he gets next life
			waitTime = remaining;
			remainingTimeWhenOutofLifeText.text = String.Format ("{0:D2}:{1:D2}:{2:D2}", remaining.Hours, remaining.Minutes, remaining.Seconds);

			if (lifeLostTime.TotalSeconds >= timeForLife.TotalSeconds) {
				// Grants whole elapsed periods and keeps the remainder. With a 30-minute period,
				// 75 minutes since the timestamp and 2 lives, livesEarned is 2 and missingLives is
				// 3, so the count becomes 4 and the timestamp moves to 15 minutes ago. When the
				// earned lives cover all missing ones, the count goes to MAX_LIFE and the
				// timestamp is left alone.
				int livesEarned = (int)(lifeLostTime.TotalSeconds / timeForLife.TotalSeconds);
				int missingLives = MAX_LIFE - currentLifeCount;
				if (livesEarned >= missingLives) {
					currentLifeCount = MAX_LIFE;
					DataManager.instance.AddLife();
					DataManager.instance.SaveData(DataManager.TypeOfData.GameData);
				} else {
					currentLifeCount += livesEarned;
					DataManager.instance.AddLife();
					int seconds = Convert.ToInt32(lifeLostTime.TotalSeconds % timeForLife.TotalSeconds);
					lostLifeTimeStamp = DateTime.Now - new TimeSpan (0, 0, seconds);
					DataManager.instance.SaveData(DataManager.TypeOfData.GameData);
				}
			} 
		}
		lifeCount = currentLifeCount;




	}



    [ContextMenu("Lose Life")]
	public void LoseLife()
	{
		if (currentLifeCount > 0)
		{	

			// The timestamp is set only when leaving a full count, so later losses do not restart
			// a countdown that is already running.
			if (currentLifeCount == MAX_LIFE)                 
				lostLifeTimeStamp = DateTime.Now;
			currentLifeCount--;
            Debug.Log("LostLife : " + currentLifeCount);
            Debug.Log("LoseLife!");
           

            DataManager.instance.SaveData(DataManager.TypeOfData.GameData);

			DataManager.instance.AddLife();	
		}
	}

	public void AddLife()        
	{
		if (currentLifeCount+1 <= MAX_LIFE)
		{			
            currentLifeCount++;
			DataManager.instance.AddLife();														
		}
	}

	public bool IsOutOfLife()                        
	{
		if (currentLifeCount <= 0)                     
			return true;
		else
			return false;
	}
	public bool canPulse = true;               
	IEnumerator DelayToPulseLive()
	{
		yield return new WaitForSeconds (60);  
		canPulse = true;
		pulsingLiveButton.GetComponent<Animation> ().Play ();
	}
	public void SetLifePulse()
	{
		fromFieldliveButton = true;   
		// Only at zero lives: restarts the 60-second timer, and canPulse stays false until the
		// timer plays the button animation.
		if (Instance.currentLifeCount == 0) {
			StopCoroutine ("DelayToPulseLive");
			canPulse = false;
			StartCoroutine ("DelayToPulseLive");
		}
	}
	//giving lives when sent an invite = 5 lives
	public void GrandInviteBonus(DateTime _lastInvite)
	{
		// The passed time is replaced by DateTime.Now before it is stored, and the count is set to
		// 5, the same as MAX_LIFE.
		_lastInvite = DateTime.Now;
		DataManager.instance.AddInviteTime (_lastInvite);
		currentLifeCount = 5;
		InviteLifeImage.instance.SetupTimer ();
	}
	public bool IsWaitingOver( DateTime _lastInvite){

		if ((DateTime.Now - _lastInvite).TotalMinutes >= 5 )
			return true;
		else
			return false;

	}

	void OnApplicationPause(bool pauseStatus)
	{
		IOSPushNotification.ClearExistingNotification ();
		bool dailyDone = false;
		bool userExited = false;
		if (pauseStatus)
		{
			Pushwoosh.Instance.SetMultiNotificationMode();

			// userExited is always false here, so the 86400-second (24-hour) notification is
			// scheduled on every pause.
			if(!userExited){
				Pushwoosh.Instance.ScheduleLocalNotification("Daily Bonus is available ! Come and grab it soon!", 86400);
			}
			 
		   
			if (currentLifeCount < MAX_LIFE)                                   
			{
				int seconds = (int)FindSecondsToFullLife();
				Pushwoosh.Instance.ScheduleLocalNotification("Life fully restored! The sweetness is calling you!", seconds);                  //full life
				// Three reminders, each with a random message, at 12, 24 and 36 hours.
				for (int i = 1; i <= 3; i++) {           
					Pushwoosh.Instance.ScheduleLocalNotification(notificationMessages[UnityEngine.Random.Range(0, notificationMessages.Length)], i * 12 * 60 * 60);		//every 12 hrs
				}            
			}
		}
		else                                           
		{
			Pushwoosh.Instance.ClearLocalNotifications();
		}
	}

	double FindSecondsToFullLife()
	{
		// The remaining time of the current period plus one full period for each other missing
		// life: with 2 lives, an 1800-second period and 600 seconds left, the result is 1800 × 2 +
		// 600 = 4200.
		if (currentLifeCount < MAX_LIFE)
			return timeForLife.TotalSeconds * (MAX_LIFE - 1 - currentLifeCount) + FindRemainingTimeInSeconds();           
		else
			return FindRemainingTimeInSeconds();     
	}

	double FindRemainingTimeInSeconds()
	{

		Debug.Log ("Remaining value in method  is :"+ remaining);           
		Debug.Log ("Remaining.TotalSeconds =" + remaining.TotalSeconds);

		// remaining is set only by Update while below MAX_LIFE, so it holds the value from the
		// last such frame.
		return remaining.TotalSeconds;
	}

    public void BuyLife(bool single = false)
    {
		// single adds one life without a cap here; Update clamps the count to MAX_LIFE on the next
		// frame.
		if (single) {
			currentLifeCount++;
		} else {
			currentLifeCount = MAX_LIFE;
		}

		UIServer.main.HideNoLifePopup ();
        DataManager.instance.AddLife();
		UIServer.main.loadingBG.SetActive(false);
    }

	public int GetLifeCount(){
		return currentLifeCount;
	}


}
