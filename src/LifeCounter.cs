using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's life count on its label when its screen opens. Callers that change the
/// count ask for the label a moment later, so the label reads LifeManager's count after the change
/// has settled.
/// </summary>
public class LifeCounter : MonoBehaviour
{
	public static LifeCounter instance;

	public Text label;

	void Awake ()
	{
		instance = this;
	}

	void OnEnable ()
	{
		ShowLifeDelayed ();
	}

	public void ShowLifeDelayed ()
	{
		// A repeated call restarts the wait, so the label is written once with the latest count.
		CancelInvoke ("ShowLife");
		Invoke ("ShowLife", 0.5f);
	}

	void ShowLife ()
	{
		label.text = LifeManager.Instance.GetLifeCount ().ToString ();
	}
}
