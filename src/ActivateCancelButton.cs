/*
 * Each time this object is enabled, its cancel button appears and becomes clickable one second
 * later; disabling the object hides the button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ActivateCancelButton : MonoBehaviour
{
	public GameObject cancelButton;

	private void OnEnable()
	{
		StartCoroutine(DelayForCancel());
	}

	private IEnumerator DelayForCancel()
	{
		yield return new WaitForSeconds(1f);
		cancelButton.GetComponent<Button>().interactable = true;
		cancelButton.SetActive(true);
	}

	private void OnDisable()
	{
		cancelButton.SetActive(false);
	}
}
