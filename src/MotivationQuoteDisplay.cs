/*
 * Shows a newly picked random quote each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MotivationQuoteDisplay : MonoBehaviour
{
    public Text quoteDisplay;

    void OnEnable()
    {
      MotivationalQuoteManager.instance.RandomQuote();
      quoteDisplay.text = MotivationalQuoteManager.instance.currentQuote;
    }
}
