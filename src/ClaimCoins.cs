/*
 * Adds the diamond amount shown in goldAmount when clicked, shows the new total in goldCount and
 * hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClaimCoins : MonoBehaviour {

	public Text goldAmount;
	public Text goldCount;
	
	
	void Awake() {
		Button btn = GetComponent<Button> ();
		if (btn != null) {
			btn.onClick.AddListener (() => {
				OnClick ();
			});
		}
	}
	public void OnClick() {
		// The text must hold a plain integer, or int.Parse throws.
		int reward = int.Parse (goldAmount.text);
		StoreManager.instance.AddDiamonds (reward);
		goldCount.text = StoreManager.instance.GetDiamondsCount ().ToString ();
		this.gameObject.SetActive (false);
	}
	
}
