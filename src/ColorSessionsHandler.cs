/*
 * Shows the level's three candy icons and refreshes their collected counts from SessionAssistant
 * every frame, all in one text colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSessionsHandler : MonoBehaviour {
    public Image c1;
    public Image c2;
    public Image c3;
    public Text t1;
    public Text t2;
    public Text t3;
    public Sprite[] candies;
    public Color textColor;
    private bool textColorSet;

    void OnEnable()
    {
        // Icons are set only when none of the three candy ID fields is -1; otherwise the images
        // keep what they had. The sprite index comes from the GetCandyNID() methods, not from the
        // fields tested here.
        if (LevelProfile.main.candy1ID != -1 && LevelProfile.main.candy2ID != -1 && LevelProfile.main.candy3ID != -1)
        {
            c1.sprite = candies[LevelProfile.main.GetCandy1ID()];
            c2.sprite = candies[LevelProfile.main.GetCandy2ID()];
            c3.sprite = candies[LevelProfile.main.GetCandy3ID()];

            t1.color = textColor;
            t1.color = textColor;
            t2.color = textColor;
            t3.color = textColor;
        }
    }

    void Update()
    {
        // Colour is applied once on the first Update as well, so the texts take textColor even
        // when OnEnable skipped it.
        if (!textColorSet)
        {
            t1.color = textColor;
            t1.color = textColor;
            t2.color = textColor;
            t3.color = textColor;
            textColorSet = true;
        }

        t1.text = SessionAssistant.main._candy1Count.ToString();
        t2.text = SessionAssistant.main._candy2Count.ToString();
        t3.text = SessionAssistant.main._candy3Count.ToString();
    }
}
