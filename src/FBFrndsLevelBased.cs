/*
 * Shows, on a level marker whose parent is named by its level number, the Facebook pictures of
 * friends at that level and the current user's picture when this is the next level to play.
 * OnEnable clears frames when logged out or when CanIReload sees a new user, then, at most once
 * per user, reads a comma-separated id string for the level from
 * FBLeaderBoardManager.friendsLevelBasedDict, parses it into frndsList, clones one frame per id
 * and starts LoadFBImage for each id and frame pair. LoadFBImage asks the Graph API for a picture
 * address, downloads it into a new sprite and releases the sprite it replaces. AnimateFBImages
 * fans up to four frames apart and schedules ImageExpansionOver two seconds later to move them
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FBFrndsLevelBased : MonoBehaviour
{
    public Sprite defaultDP;
    public Image frameImage;
    public Image currentUserDp;
    public List<Image> frameImageList = new List<Image>();
    /// <summary>
    /// Friend ids in the order they appear in the level's string; CallFBImage pairs entry i with
    /// frameImageList[i].
    /// </summary>
    public List<long> frndsList = new List<long>();

    /// <summary>
    /// Facebook id last seen by CanIReload, so a change of user triggers only one reload.
    /// </summary>
    private string fbuserId = string.Empty;
    private Vector2 startPosition = new Vector2(0, 0);
    private string FriendStringList = string.Empty;
    private bool canLoadImage;
    private int level;
    /// <summary>
    /// Cleared once frames are built and set again by ResetMembers or a user change, so OnEnable
    /// builds frames only once per user.
    /// </summary>
    private bool canCreateFrame = true;
    private bool hasExpanded;
    /// <summary>
    /// Sprites created by LoadFBImage, kept so that only these are destroyed when a picture is
    /// replaced.
    /// </summary>
    private List<Sprite> loadedPictures = new List<Sprite>();

    private void OnEnable()
    {
        if (!FB.IsLoggedIn)
            ResetMembers();

        if (CanIReload())
        {
            ResetMembers();
            FriendStringList = string.Empty;
            canCreateFrame = true;
        }

        if (FB.IsLoggedIn && canCreateFrame)
        {
            canCreateFrame = false;
            string levelKey = GetLevelNumber().ToString();
            if (FBLeaderBoardManager.instance.friendsLevelBasedDict.ContainsKey(levelKey))
            {
                FriendStringList = FBLeaderBoardManager.instance.friendsLevelBasedDict[levelKey];
                if (!String.IsNullOrEmpty(FriendStringList) && !FriendStringList.Equals(string.Empty))
                {
                    GetFriendsID(FriendStringList);
                    // Once set, every later OnEnable asks for the pictures again through the check
                    // after this block.
                    canLoadImage = true;
                    // levelKey comes from parsing the parent's name, so this holds only when that
                    // name is already a plain integer: a parent named "07" gives key "7", and no
                    // frames are made.
                    if (gameObject.transform.parent.name == levelKey)
                    {
                        InstantiateUsersAtLevel(frndsList.Count, startPosition);
                    }

                    CallFBImage();
                }
            }
        }
        if (canLoadImage)
            CallFBImage();

        SetCurrentUser();
    }

    private bool CanIReload()
    {
        // True only when the current Facebook id differs both from SocialManager's previous id and
        // from the id cached here; caching the new id makes the next enable for the same user
        // return false.
        if (FBLeaderBoardManager.instance.fbUserID != SocialManager.instance.previousFbUserId)
        {
            if (fbuserId == FBLeaderBoardManager.instance.fbUserID)
                return false;
            else
            {
                fbuserId = FBLeaderBoardManager.instance.fbUserID;
                return true;
            }

        }
        return false;
    }
    private int PlayNextLevel()
    {
        // Scans levels 1 to 100 and returns the first for which DataManager.ReturnBool reports
        // true; if none does, the loop ends with i at 101.
        int i = 1;
        while (true)
        {
            if (i <= 100)
            {
                if (DataManager.instance.ReturnBool(DataManager.TypeOfCategory.LevelData, i))
                    break;
                i++;
                continue;
            }
            break;
        }
        return i;
    }

    public void SetCurrentUser()
    {
        if (FB.IsLoggedIn)
        {
            // The current user's picture shows only on the marker whose level equals
            // PlayNextLevel; on every other marker it is hidden.
            if (GetLevelNumber() == PlayNextLevel())
            {
                currentUserDp.gameObject.SetActive(true);
                // The picture goes into the marker's first child Image; the id string must parse
                // as a long or Convert throws.
                StartCoroutine(LoadFBImage(Convert.ToInt64(FBLeaderBoardManager.instance.fbUserID), currentUserDp.gameObject.transform.GetChild(0).GetComponent<Image>()));
            }
            else
            {
                currentUserDp.gameObject.SetActive(false);
            }
        }
        else
        {
            // Logged out, the default picture is set whether or not this marker shows it.
            if (GetLevelNumber() == PlayNextLevel())
            {
                currentUserDp.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = defaultDP;
                currentUserDp.gameObject.SetActive(true);
            }
            else
            {
                currentUserDp.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = defaultDP;
                currentUserDp.gameObject.SetActive(false);
            }
        }
    }

    private void InstantiateUsersAtLevel(int count, Vector2 startPosition)
    {
        for (int i = 0; i < count; i++)
        {
            Image img = Instantiate(frameImage);
            // Parenting under this marker makes startPosition (0,0) the marker's centre, so all
            // frames start stacked there.
            img.rectTransform.parent = gameObject.transform;
            img.rectTransform.anchoredPosition = startPosition;
            img.gameObject.SetActive(true);
            img.transform.parent = gameObject.transform;
            img.rectTransform.localScale = Vector3.one;
            img.name = "Frame_" + i;
            frameImageList.Add(img);
        }
        // Reversing makes frameImageList[0] the last clone made, so with three ids Frame_2 shows
        // the first friend and Frame_0 the third.
        frameImageList.Reverse();
    }

    private void GetFriendsID(string friendString)
    {
        string idString = string.Empty;
        // Reads the FriendStringList field rather than the parameter; OnEnable passes that same
        // field, so both hold the same text.
        for (int i = 0; i < FriendStringList.Length; i++)
        {
            // A comma closes the id being built: "12,34" adds 12 here and 34 at the last character
            // below. A trailing comma adds nothing more, but an empty segment such as ",," makes
            // Convert.ToInt64 throw FormatException.
            if (FriendStringList[i] == ',')
            {
                long id = Convert.ToInt64(idString);
                idString = string.Empty;
                frndsList.Add(id);
            }
            else
            {
                idString = idString + FriendStringList[i];
                if (i == (FriendStringList.Length - 1))
                {
                    long id = Convert.ToInt64(idString);
                    idString = string.Empty;
                    frndsList.Add(id);
                }
            }
        }
    }

    private void ResetMembers()
    {
        FriendStringList = string.Empty;
        // Frames, ids and the user picture are cleared only when frames exist, and canCreateFrame
        // is set inside the loop, so it changes only if at least one frame was destroyed.
        if (frameImageList.Count > 0)
        {
            foreach (Image img in frameImageList)
            {
                canCreateFrame = true;
                DestroyObject(img.gameObject);
            }
            frameImageList.Clear();
            frndsList.Clear();
            currentUserDp.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = defaultDP;
        }
    }

    private void CallFBImage()
    {
        // One download per frame, using frndsList[i] for frameImageList[i], so frndsList must hold
        // at least as many ids as there are frames.
        for (int i = 0; i < frameImageList.Count; i++)
            StartCoroutine(LoadFBImage(frndsList[i], frameImageList[i]));
    }

    public int GetLevelNumber()
    {
        // The parent's name must be a plain integer, or int.Parse throws FormatException.
        return int.Parse(transform.parent.name);
    }

    private IEnumerator LoadFBImage(long userFbID, Image myDP)
    {
        // myDP must already have a sprite; its pixel size sets the picture size requested from the
        // Graph API.
        int width = (int)myDP.sprite.rect.width;
        int height = (int)myDP.sprite.rect.height;
        // redirect=0 makes the endpoint answer with JSON whose data.url holds the picture's
        // address, instead of redirecting to the image itself.
        string url = ("https://graph.facebook.com/" + userFbID + "/picture?redirect=0&height=" + height + "&width=" + width + "&type=normal");
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            string serverResponseUnEsc = WWW.UnEscapeURL(www.text);
            // The unescaped response is parsed by MiniJSON into nested dictionaries, from which
            // data.url is read.
            IDictionary resultDict = (IDictionary)Json.Deserialize(serverResponseUnEsc);
            IDictionary dataDict = (IDictionary)resultDict["data"];
            string urlStr = (string)dataDict["url"];
            WWW urlToGetPic = new WWW(urlStr);

            Texture2D texture = new Texture2D(width, height, TextureFormat.DXT1, false);

            yield return urlToGetPic;
            // The download is loaded first, so the sprite takes the picture's own size.
            urlToGetPic.LoadImageIntoTexture(texture);
            // The picture loaded into this image before is released.
            if (loadedPictures.Remove(myDP.sprite))
            {
                // Remove returns true only for sprites made here, so defaultDP and sprites set in
                // the editor are left alone.
                Destroy(myDP.sprite.texture);
                Destroy(myDP.sprite);
            }
            myDP.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            loadedPictures.Add(myDP.sprite);

        }
        else
        {
            // On a failed request the image keeps whatever sprite it already had.
            print("Error");
        }
    }

    public void AnimateFBImages()
    {
        // Runs only when more than one frame exists and no expansion is pending; the flag stays
        // set until ImageExpansionOver.
        if (!hasExpanded)
        {
            if (frameImageList.Count > 1)
            {
                hasExpanded = true;
                // Frames all start at (0,0): the first stays, the second moves to (0,45), the
                // third to (45,45) using the second's x plus 45, and the fourth to (45,0); frames
                // beyond the fourth do not move. Each tween lasts 0.5 s.
                for (int i = 1; i <= frameImageList.Count; i++)
                {
                    switch (i)
                    {
                        case 1:
                            break;
                        case 2:
                            LeanTween.moveY(frameImageList[i - 1].rectTransform, frameImageList[i - 1].rectTransform.anchoredPosition.y + 45f, 0.5f);
                            break;
                        case 3:
                            LeanTween.moveX(frameImageList[i - 1].rectTransform, frameImageList[i - 2].rectTransform.anchoredPosition.x + 45f, 0.5f);
                            LeanTween.moveY(frameImageList[i - 1].rectTransform, frameImageList[i - 1].rectTransform.anchoredPosition.y + 45f, 0.5f);
                            break;
                        case 4:
                            LeanTween.moveX(frameImageList[i - 1].rectTransform, frameImageList[i - 1].rectTransform.anchoredPosition.x + 45f, 0.5f);
                            break;
                    }
                }
                // Runs ImageExpansionOver by name after 2 s, well after the 0.5 s tweens end, so
                // it reads their final positions.
                Invoke("ImageExpansionOver", 0.5f * 4);
            }
        }
    }

    public void ImageExpansionOver()
    {
        // Moves each frame back by the same 45-unit offsets from where it now stands, returning
        // the second to fourth frames to (0,0) after a full expansion.
        for (int i = 1; i <= frameImageList.Count; i++)
        {
            switch (i)
            {
                case 1:
                    
                    break;
                case 2:
                    LeanTween.moveY(frameImageList[i - 1].rectTransform, frameImageList[i - 1].rectTransform.anchoredPosition.y - 45f, 0.5f);
                    break;
                case 3:
                    LeanTween.moveX(frameImageList[i - 1].rectTransform, frameImageList[i - 1].rectTransform.anchoredPosition.x - 45f, 0.5f);
                    LeanTween.moveY(frameImageList[i - 1].rectTransform, frameImageList[i - 1].rectTransform.anchoredPosition.y - 45f, 0.5f);
                    break;
                case 4:
                    LeanTween.moveX(frameImageList[i - 1].rectTransform, frameImageList[i - 1].rectTransform.anchoredPosition.x - 45f, 0.5f);
                    break;
            }
        }
        // Cleared as the return tweens start, so AnimateFBImages can run again.
        hasExpanded = false;
    }
}
