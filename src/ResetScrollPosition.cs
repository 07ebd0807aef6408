/*
 * Toggles a ScrollRect between its top and bottom and keeps an arrow turned and placed to match.
 * SlideDownUP jumps the view on a button press, while Update re-reads the scroll position every
 * frame and resets the arrow and the up flag, so scrolling by hand is shown too. Arrow offsets
 * differ by panel kind.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetScrollPosition : MonoBehaviour
{
    public enum Scroll_Panel { coin, achievement }
    public Scroll_Panel scrollType;
    /// <summary>
    /// contentObject must carry the ScrollRect itself, since every access calls
    /// GetComponent&lt;ScrollRect&gt; on it.
    /// </summary>
    public GameObject downArrow, contentObject;
    /// <summary>
    /// True while the view is at the bottom and the arrow points up; SlideDownUP uses it to pick
    /// the direction, and Update overwrites it each frame.
    /// </summary>
    bool up = false;


    void OnEnable()
    {
        // In a ScrollRect, vertical 1 is the top and 0 the bottom, so each enable starts the list
        // at the top.
        contentObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }


    public void SlideDownUP()
    {
        if (up == false)
        {
            contentObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
            // At the bottom the arrow is turned 180 degrees about z and raised, to y 100 for coin
            // panels and 70 for achievement panels.
            if (scrollType == Scroll_Panel.coin)
            {

                up = true;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 180f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 100, 0);
            }

            if (scrollType == Scroll_Panel.achievement)
            {
                up = true;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 180f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 70, 0);
            }
        }
        else
        {
            contentObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            if (scrollType == Scroll_Panel.coin)
            {

                up = false;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 0f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 39, 0);
            }

            if (scrollType == Scroll_Panel.achievement)
            {
                up = false;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 0f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 28, 0);
            }
        }


    }

    void Update()
    {
        if (scrollType == Scroll_Panel.coin)
        {
            // Anything under 0.1 counts as the bottom; any position from 0.1 up passes the else
            // test, so the arrow resets to 0 degrees at y 39. For example, 0.05 flips it to 180
            // degrees at y 100.
            if (contentObject.GetComponent<ScrollRect>().verticalNormalizedPosition < 0.1f)
            {
                up = true;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 180f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 100, 0);
            }
            else if (contentObject.GetComponent<ScrollRect>().verticalNormalizedPosition > 0)
            {
                up = false;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 0f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 39, 0);
            }
        }

        if (scrollType == Scroll_Panel.achievement)
        {
            if (contentObject.GetComponent<ScrollRect>().verticalNormalizedPosition < 0.1f)
            {
                up = true;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 180f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 70, 0);
            }
            else if (contentObject.GetComponent<ScrollRect>().verticalNormalizedPosition > 0)
            {
                up = false;
                downArrow.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, 0f);
                downArrow.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 28, 0);
            }
        }


    }
}
