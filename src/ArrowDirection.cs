/*
 * Every half second, swaps this Image's arrow sprite to match the scroll content's position: above
 * y 350 shows the second sprite, below 10 the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowDirection : MonoBehaviour
{
	public RectTransform content;

	public Sprite[] arrow;

	private void Start()
	{
		GetComponent<Image>().sprite = arrow[0];
		InvokeRepeating("CheckForContent", 1f, 0.5f);
	}

	private void CheckForContent()
	{
		if (content.anchoredPosition.y > 350f)
		{
			GetComponent<Image>().sprite = arrow[1];
		}
		if (content.anchoredPosition.y < 10f)
		{
			GetComponent<Image>().sprite = arrow[0];
		}
	}
}
