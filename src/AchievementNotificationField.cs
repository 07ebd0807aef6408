using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The achievement notification that AchievmentManager instantiates and queues: the achievement's
/// text, its title and its icon.
/// </summary>
public class AchievementNotificationField : MonoBehaviour
{
	public Text achievementContent;
	public Text achievementTitle;
	public Image achievementIcon;

	/// <summary>
	/// iconIndex indexes AchievmentManager.achievemntIcon, so that array needs an entry for every
	/// index DisplayAchievementPopup passes (0 to 19).
	/// </summary>
	public void SetData (string content, string title, int iconIndex)
	{
		achievementContent.text = content;
		achievementTitle.text = title;
		achievementIcon.sprite = AchievmentManager.instance.achievemntIcon [iconIndex];
	}
}
