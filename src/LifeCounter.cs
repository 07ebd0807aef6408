using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's life count on its label every frame, so a life from any source (the daily
/// bonus, a mailbox gift, the lives won back over time) shows at once. Callers may still ask for
/// the label a moment later with ShowLifeDelayed.
/// </summary>
public class LifeCounter : MonoBehaviour
{
	public static LifeCounter instance;

	public Text label;

	void Awake ()
	{
		instance = this;
	}

	void Update ()
	{
		ShowLife ();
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
