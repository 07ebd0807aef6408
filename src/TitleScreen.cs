/*
 * Moves the logo and play button to a fixed layout for the number of building parts, 0.6 seconds
 * after the screen is enabled. Counts outside 0 to 5 leave both where they already are.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
    public static TitleScreen main;
    public GameObject starsLevelMenuScreen;
    public Sprite[] castles; //Sprithes that show the number of castles.
    private int castleNumber;
    public Image logo;
    public Image playButton;
    void OnEnable()
    {
        // Invoke runs on scaled time, so the placement waits while Time.timeScale is 0.
        Invoke("ShowCastle", 0.6f);
    }

    private void ShowCastle()
    {
        castleNumber = BoosterManager.instance.GetBuildingPartsCount();

        switch (castleNumber)
        {
            case 0:
                logo.rectTransform.anchoredPosition = new Vector3(0f, -335f, 0f);
                playButton.rectTransform.anchoredPosition = new Vector3(-383.5f, 392f, 0f);
                break;

            // With one part the logo keeps its current position and only the play button moves.
            case 1:
                playButton.rectTransform.anchoredPosition = new Vector3(-383.5f, 392f, 0f);
                break;

            case 2:
                logo.rectTransform.anchoredPosition = new Vector3(0f, -331f, 0f);
                playButton.rectTransform.anchoredPosition = new Vector3(-383.5f, 392f, 0f);
                break;

            // From three parts up the play button sits higher, at 435 and then 480, and four and
            // five parts share one layout.
            case 3:
                logo.rectTransform.anchoredPosition = new Vector3(0f, -295f, 0f);
                playButton.rectTransform.anchoredPosition = new Vector3(-383.5f, 435f, 0f);
                break;

            case 4:
                logo.rectTransform.anchoredPosition = new Vector3(0f, -278f, 0f);
                playButton.rectTransform.anchoredPosition = new Vector3(-383.5f, 480f, 0f);
                break;

            case 5:
                logo.rectTransform.anchoredPosition = new Vector3(0f, -278f, 0f);
                playButton.rectTransform.anchoredPosition = new Vector3(-383.5f, 480f, 0f);
                break;

            default:
                break;

        }
    }
}
