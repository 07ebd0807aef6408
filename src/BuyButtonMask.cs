/*
 * Cached Button plus a static RefreshAll that calls Refresh on every active BuyButtonMask in the
 * scene; StoreManager calls it after purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyButtonMask : MonoBehaviour {
	Button button;
	public string itemID;
	
	void Awake()
	{
		button = GetComponent<Button>();
	}

	void OnEnable ()
	{
	}
	
	void Start() 
	{
	}

	public void Refresh()
	{
	}
	
	public static void RefreshAll()
	{
		foreach (BuyButtonMask item  in FindObjectsOfType<BuyButtonMask>())
			item.Refresh();
	}
}
