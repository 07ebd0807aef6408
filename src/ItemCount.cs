/*
 * Shows one item's balance in a store label and a field label, refreshed on enable and through
 * RefreshAll, which StoreManager calls after purchases and item use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCount : MonoBehaviour
{
	public Text labelstore;
	public Text labelField;
	public string itemID;

	void Awake()
	{
     labelField.text = string.Empty;
     labelstore.text = string.Empty;
	}

	void OnEnable ()
	{
		Refresh();
	}

	public void Refresh()
	{
		// A zero balance shows "+" on the field label but "0" in the store.
		if (StoreManager.instance.GetBalance(itemID)==0)
		{
			labelField.text = "+"; 
			labelstore.text = "0";
		}
		else
		{
				labelField.text = StoreManager.instance.GetBalance(itemID).ToString();           
				labelstore.text = StoreManager.instance.GetBalance(itemID).ToString();           
			
		}

	}
	
	// refreshes all ItemCounts
	public static void RefreshAll()
	{
		foreach (ItemCount item  in FindObjectsOfType<ItemCount>())
			item.Refresh();
	}
}
