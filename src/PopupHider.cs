using UnityEngine;

/// <summary>
/// Receives the "Hide" and "HideYourself" messages that UIServer and SmallPopupHider send to a
/// popup, and closes that popup. The small popup closes through UIServer.HideSmallPopup, so
/// control comes back as it does there.
/// </summary>
public class PopupHider : MonoBehaviour {

	public void Hide ()
	{
		if (gameObject == UIServer.main.smallPopup) {
			UIServer.main.HideSmallPopup ();
		} else {
			gameObject.SetActive (false);
		}
	}

	public void HideYourself ()
	{
		Hide ();
	}
}
