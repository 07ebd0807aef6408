/*
 * Keeps the last awakened instance in main, so other code can hide or show ERB; a call is skipped
 * when ERB already has that state.
 */
using UnityEngine;

public class ExtremRightHide : MonoBehaviour 
{
	public static ExtremRightHide main;

	public GameObject ERB;
	// Use this for initialization
	void Awake () 
	{
		main = this;
	}
	
	public void HideBar()
	{
		if(ERB.activeInHierarchy){
			ERB.SetActive(false);
		}
	}
	public void ShowBar()
	{
		if (!ERB.activeInHierarchy)
		{
			ERB.SetActive(true);
		}
	}
}
