/*
 * UI button handlers: the four Facebook buttons go through SocialManager.CheckNCallFunction, which
 * probes connectivity before acting, while the leaderboard button opens its page with no check.
 */
using UnityEngine;

public class SocialButtonsEvents : MonoBehaviour 
{
	public void FBLogin()
	{
		SocialManager.instance.CheckNCallFunction (SocialManager.ActionType.Flogin);
	}

	public void FBLogout()
	{
		SocialManager.instance.CheckNCallFunction (SocialManager.ActionType.Flogout);
	}

	public void FBShare()
	{

		SocialManager.instance.CheckNCallFunction (SocialManager.ActionType.FaceBookShare);
	}

	public void FBInvite()
	{
		SocialManager.instance.CheckNCallFunction (SocialManager.ActionType.FaceBookInvite);
	}

	public void LeaderBoard()
	{
			UIServer.main.ShowPage ("LeaderBoard");
	}
}
