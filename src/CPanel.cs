using UnityEngine;

/// <summary>
/// Plays show and hide clips by sampling them by hand with unscaled time, so they run while
/// Time.timeScale is 0.
/// </summary>
public class CPanel : MonoBehaviour {

	public string hide;
	public string show;



	private string currentClip=string.Empty;

	
	public void SetActive (bool a)
	{
		// A request for the current state is ignored, so a running clip is not restarted; a show
		// asked for while the hide clip runs plays the show clip instead.
		if (gameObject.activeSelf == a && !(a && currentClip != string.Empty && currentClip == hide)){
			return;
		}
		
		currentClip = string.Empty;
		if ( ! a){
			if (hide != string.Empty){
				currentClip = hide;
			}else {
				gameObject.SetActive (false);
				return;
			}
		}
		
		if (a){
			gameObject.SetActive (true);
			if (show != string.Empty){
				currentClip = show;
			}else {
				return;
			}
		}
		
		if (currentClip == string.Empty){
			return;
		}
		
		GetComponent<Animation>().Play (currentClip);
		GetComponent<Animation>()[currentClip].time = 0f;
		// Play enables the state, but the clip is only sampled by hand, on unscaled time.
		GetComponent<Animation>()[currentClip].enabled = false;
		if (a){
			Update ();
		}
	}
	
	void Update ()
	{
		if (currentClip == string.Empty){
			return;
		}
		
		if (currentClip == hide){
			// Input is off for the whole hide clip and returns only when show completes.
			GetComponent<CanvasGroup>().interactable = false;
		}
		
		// The step is capped at Time.maximumDeltaTime so one long frame cannot skip the clip.
		GetComponent<Animation>()[currentClip].time += Mathf.Min(Time.unscaledDeltaTime, Time.maximumDeltaTime);
		// The state is enabled only around Sample, so the Animation does not also advance it on
		// its own.
		GetComponent<Animation>()[currentClip].enabled = true;
		GetComponent<Animation>().Sample ();
		GetComponent<Animation>()[currentClip].enabled = false;
		
		if (GetComponent<Animation>()[currentClip].time >= GetComponent<Animation>()[currentClip].length)
		{
			if (currentClip == hide){
				gameObject.SetActive (false);
			}else
				if (currentClip == show){
					GetComponent<CanvasGroup>().interactable = true;
				}
			
			currentClip = string.Empty;
		}
	}
}
