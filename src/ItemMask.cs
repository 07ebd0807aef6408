/*
 * Shows or hides every direct child by comparing the store balance of itemID with value, each time
 * Refresh is called.
 */
using UnityEngine;

public class ItemMask : MonoBehaviour {
	public string itemID;
	public ComparisonOperator mustBe;
	public int value = 100; 

	
		
	// Use this for initialization
	void Start () {
		
	}
		
		void OnEnable(){
			
		}
		
		
		public void Refresh(){
			int balance = StoreManager.instance.GetBalance (itemID);
			
			bool isVisible = false;
			// With Greater, a balance of 150 against value 100 shows the children, and a balance
			// of 100 hides them. The default branch leaves isVisible false.
			switch (mustBe) {
						case ComparisonOperator.Greater:
								isVisible = balance > value;
								break;
						default:
								break;
						}
			
			SetVisible(isVisible);
		}
		
		private void SetVisible (bool v)
		{
				foreach(Transform child in transform) {
						child.gameObject.SetActive(v);
				}
		}
		public enum ComparisonOperator
		{
			Greater
		}
}
