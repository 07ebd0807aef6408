/*
 * Talks to a game web service through HTTP GET requests built as query strings. Each request is
 * sent as a WWW and awaited in a coroutine that unescapes the reply, parses it as JSON and acts
 * only when responseCode is 1. A successful login stores the server user id and access token,
 * which every later request carries, and then starts the diamond-transaction fetch and the
 * friends-per-level fetch. Leaderboards are cached per level, either fetched one level at a time
 * for the panel or chained level by level up to maxLevel. Failed requests and other response codes
 * are dropped with no callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
public class FBLeaderBoardManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so when more than one manager wakes, the last one to wake is the one other
    /// scripts reach through this handle.
    /// </summary>
    public static FBLeaderBoardManager instance;


    [HideInInspector]
    public string serverBaseUrl = "https://api.studio.example/API/Game/rest.php?";
    [HideInInspector]
    public string loginKeyword = "user.login";
    [HideInInspector]
    public string saveScoreKeyword = "score.save";
    [HideInInspector]
    public string getLeaderBoardKeyWord = "leaderboard.get";
    [HideInInspector]
    public string getFriendsLevelKeyword = "user.friendLevelSearch";
    [HideInInspector]
    public string getDiamondsOnLoginKeyword = "store.getNewTransaction";
    [HideInInspector]
    public string getDiamondsUpdateKeyword = "store.updateTransaction";
    /// <summary>
    /// Sent as applicationKey in every request.
    /// </summary>
    [HideInInspector]
    public int serverApplicationKey = 12345;

    [HideInInspector]
    public string fbUserID;
    [HideInInspector]
    public string fbUserName;
    [HideInInspector]
    public string fbUserThumbnailURL;
    [HideInInspector]
    public string fbEscapedUserName;
    [HideInInspector]
    public string fbAccessToken;
    [HideInInspector]
    public int serverUserID;
    [HideInInspector]
    public string serverAccessToken;
    /// <summary>
    /// Passed unchanged as the fbFriendList and facebook_id query values;
    /// ClearFriendsLevelBasedDict empties it.
    /// </summary>
    [HideInInspector]
    public string fbFriendsID;
    public LeaderBoardPlayersPanel _leaderboardPlayersPanelScript;
    public Dictionary<string, string> friendsDict = new Dictionary<string, string>();
    /// <summary>
    /// Maps a level id string to a comma-joined list of at most five Facebook ids of friends on
    /// that level.
    /// </summary>
    public Dictionary<string, string> friendsLevelBasedDict = new Dictionary<string, string>();
    [HideInInspector]
    public int maxLevel = 100;
    [HideInInspector]
    public int levelNo = 1;
    [HideInInspector]
    public int levelNumberClicked;
    /// <summary>
    /// Set true only when the chained fetch passes maxLevel; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool isLeaderboardDetailsReady = false;



    /// <summary>
    /// Keyed by level id as a string; a refetch replaces the whole list for that level.
    /// </summary>
    public Dictionary<string, List<FBLeaderBoard>> leaderboardDetailsDict = new Dictionary<string, List<FBLeaderBoard>>();
    /// <summary>
    /// Diamond count of the transaction read most recently; UpdateTransaction hands its current
    /// value to its coroutine when the request starts.
    /// </summary>
    private int diamondCount;

    public void Awake()
    {
        instance = this;
    }

    public void LoginToServer()
    {
        // The name is appended without escaping here, so fbEscapedUserName has to be URL-escaped
        // before this call.
        string url = serverBaseUrl + "methodName=" + loginKeyword + "&applicationKey=" + serverApplicationKey + "&name=" + fbEscapedUserName + "&facebookAccessToken=" + fbAccessToken;
        WWW www = new WWW(url);
        StartCoroutine(callBackLoginWithServer(www));
    }

    IEnumerator callBackLoginWithServer(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            string serverResponseUnEsc = WWW.UnEscapeURL(www.text);
            IDictionary resultDict = (IDictionary)Json.Deserialize(serverResponseUnEsc);
            // Formatting then parsing accepts the code whether the JSON holds a number or a
            // numeric string; a missing or non-numeric code throws and ends the coroutine.
            int responseCode = Int32.Parse(string.Format("{0}", resultDict["responseCode"]));
            if (responseCode == 1)
            {
                IDictionary responseMsgDict = (IDictionary)resultDict["responseMsg"];
                // These two values must be stored before the calls below, because both requests
                // read them when building their URLs.
                serverUserID = Convert.ToInt32(responseMsgDict["user_id"]);
                serverAccessToken = (string)responseMsgDict["access_token"];
                GetDiamondsValueOnFbLogin();
                // Drops cached leaderboards and friend levels that may belong to a previous login
                // before the friends map is refilled.
                leaderboardDetailsDict.Clear();
                friendsLevelBasedDict.Clear();
                GetLeaderBoardLevelDFrnds();
            }
        }
    }

    public void UpdateScoreToServer(int level, int score)
    {
        string url = serverBaseUrl + "methodName=" + saveScoreKeyword + "&applicationKey=" + serverApplicationKey + "&userId=" + serverUserID + "&level_id=" + level + "&score=" + score + "&accessToken=" + serverAccessToken;
        WWW www = new WWW(url);
        StartCoroutine(callBackSubmitScoreToWithServer(www));
    }

    /// <summary>
    /// Only logs on success; no local state changes, and failures pass silently.
    /// </summary>
    IEnumerator callBackSubmitScoreToWithServer(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            string serverResponseUnEsc = WWW.UnEscapeURL(www.text);
            IDictionary resultDict = (IDictionary)Json.Deserialize(serverResponseUnEsc);
            int responseCode = Int32.Parse(string.Format("{0}", resultDict["responseCode"]));
            if (responseCode == 1)
            {
                Debug.Log("Score Submitted Successfully");
            }
        }
    }


    /// <summary>
    /// Fetches one level with chaining off, so the reply goes to the players panel instead of
    /// advancing levelNo.
    /// </summary>
    public void GetLearderBoardOnLevelButtonPress(int levelNumber)
    {
        levelNumberClicked = levelNumber;
        GetLearderBoardFromServer(levelNumber, false);
    }


    public void GetLearderBoardFromServer(int level, bool canFindNextLevel)
    {
        // fbFriendsID is sent with the request, so the friend list must be filled before
        // leaderboards are fetched.
        string url = serverBaseUrl + "&methodName=" + getLeaderBoardKeyWord + "&applicationKey=" + serverApplicationKey + "&userId=" + serverUserID + "&level_id=" + level.ToString() + "&accessToken=" + serverAccessToken + "&fbFriendList=" + fbFriendsID;
        WWW www = new WWW(url);
        StartCoroutine(callBackGetLeaderBoardServer(www, level, canFindNextLevel));
    }


    IEnumerator callBackGetLeaderBoardServer(WWW www, int levelID, bool canFindNextLevel)
    {
        yield return www;
        if (www.error == null)
        {
            string serverResponseUnEsc = WWW.UnEscapeURL(www.text);
            IDictionary resultDict = (IDictionary)Json.Deserialize(serverResponseUnEsc);
            int responseCode = Int32.Parse(string.Format("{0}", resultDict["responseCode"]));
            if (responseCode == 1)
            {
                IDictionary responseMsgDict = (IDictionary)resultDict["responseMsg"];
                List<FBLeaderBoard> fbLeaderBoard_List = new List<FBLeaderBoard>();
                // maxKeyValue is the highest entry index, so the loop is inclusive: a value of 2
                // reads entries "0", "1" and "2".
                int maxKeyValue = Convert.ToInt16(responseMsgDict["maxKeyValue"]);
                for (int i = 0; i <= maxKeyValue; i++)
                {
                    IDictionary _leaderboardDetailDict = (IDictionary)responseMsgDict[i.ToString()];
                    FBLeaderBoard entry = new FBLeaderBoard();
                    entry.normal_Rank = Convert.ToInt32(_leaderboardDetailDict["normal_Rank"]);
                    entry.smart_Rank = Convert.ToInt32(_leaderboardDetailDict["smart_Rank"]);
                    entry.userId = Convert.ToInt32(_leaderboardDetailDict["user_id"]);
                    entry.totalScore = Convert.ToInt32(_leaderboardDetailDict["total_score"]);
                    entry.fbID = Convert.ToString(_leaderboardDetailDict["facebook_id"]);
                    fbLeaderBoard_List.Add(entry);
                }
                // A level already cached has its list replaced with the new one.
                if (!leaderboardDetailsDict.ContainsKey(levelID.ToString()))
                {
                    leaderboardDetailsDict.Add(levelID.ToString(), fbLeaderBoard_List);
                }
                else
                {
                    leaderboardDetailsDict.Remove(levelID.ToString());
                    leaderboardDetailsDict.Add(levelID.ToString(), fbLeaderBoard_List);
                }
                // Chained mode, for example with levelNo 1 and maxLevel 100: each success
                // increments levelNo and requests the next level, and the reply for level 100
                // raises levelNo to 101, sends nothing and sets the ready flag. A failed reply
                // anywhere stops the chain without setting the flag.
                if (canFindNextLevel)
                {
                    levelNo++;
                    if (levelNo <= FBLeaderBoardManager.instance.maxLevel)
                    {
                        GetLearderBoardFromServer(levelNo, true);
                    }

                    if (levelNo > FBLeaderBoardManager.instance.maxLevel)
                    {
                        isLeaderboardDetailsReady = true;
                    }
                }
                else
                {
                    // The panel gets only the level key and reads the list from
                    // leaderboardDetailsDict.
                    _leaderboardPlayersPanelScript.EnablePlayerDetails(levelID.ToString());
                }
            }
        }

    }

    private void OnLeaderBoardDetailsReceived()
    {
        Debug.Log("OnLeaderBoardDetailsReceived");
    }

    public void GetLeaderBoardLevelDFrnds()
    {
        string url = serverBaseUrl + "&methodName=" + getFriendsLevelKeyword + "&applicationKey=" + serverApplicationKey + "&userId=" + serverUserID + "&accessToken=" + serverAccessToken + "&facebook_id=" + fbFriendsID;
        WWW www = new WWW(url);
        StartCoroutine(GetLeaderBoardLevelDetailsOfFrnds(www));
    }


    IEnumerator GetLeaderBoardLevelDetailsOfFrnds(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            string serverResponseUnEsc = WWW.UnEscapeURL(www.text);
            IDictionary resultDict = (IDictionary)Json.Deserialize(serverResponseUnEsc);
            int responseCode = Int32.Parse(string.Format("{0}", resultDict["responseCode"]));
            if (responseCode == 1)
            {
                IDictionary responseMsgDict = (IDictionary)resultDict["responseMsg"];
                // Entries are read under the index keys "0" up to Count minus one.
                for (int i = 0; i < responseMsgDict.Count; i++)
                {
                    IDictionary _leaderBoardFrndsDetailsDic = (IDictionary)responseMsgDict[i.ToString()];
                    string key = Convert.ToString(_leaderBoardFrndsDetailsDic["level_id"]);
                    string fb_ID = Convert.ToString(_leaderBoardFrndsDetailsDic["facebook_id"]);

                    // The first id for a level is stored alone, and later ones are appended while
                    // the string has fewer than four commas. For example, "a,b,c,d" has three
                    // commas and becomes "a,b,c,d,e", which has four, so any further friends for
                    // that level are ignored.
                    if (friendsLevelBasedDict.ContainsKey(key))
                    {
                        if (friendsLevelBasedDict[key] != null)
                        {
                            string currentFriend = friendsLevelBasedDict[key];
                            if (noOfComas(currentFriend) < 4)
                            {
                                currentFriend = currentFriend + "," + fb_ID;
                                friendsLevelBasedDict.Remove(key);
                                friendsLevelBasedDict.Add(key, currentFriend);
                            }

                        }
                    }
                    else
                    {
                        friendsLevelBasedDict.Add(key, fb_ID);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Counts comma characters; an empty string gives 0.
    /// </summary>
    private int noOfComas(string str)
    {
        int count = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == ',')
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Resets the friend ids and both friend maps; the leaderboard cache is cleared separately by
    /// ClearLeaderBoardLevelBasedDict.
    /// </summary>
    public void ClearFriendsLevelBasedDict() {
        fbFriendsID = string.Empty;
        friendsDict.Clear();
        friendsLevelBasedDict.Clear();
    }

    public void ClearLeaderBoardLevelBasedDict()
    {
        leaderboardDetailsDict.Clear();
    }

    /// <summary>
    /// Called after login, once serverUserID and serverAccessToken are set; the method name goes
    /// last in this query.
    /// </summary>
    public void GetDiamondsValueOnFbLogin()
    {
        string url = serverBaseUrl + "applicationKey=" + serverApplicationKey + "&userId=" + serverUserID + "&accessToken=" + serverAccessToken + "&methodName=" + getDiamondsOnLoginKeyword;
        WWW www = new WWW(url);
        StartCoroutine(callBackGetDiamondsValueOnFbLogin(www));
    }
    IEnumerator callBackGetDiamondsValueOnFbLogin(WWW www)
    {
        Debug.Log("Entered Coroutine callBackGetDiamondsValueOnFbLogin");
        yield return www;
        if (www.error == null)
        {
            string serverResponseUnEsc = WWW.UnEscapeURL(www.text);
            Debug.Log("serverResponseUnEsc=" + serverResponseUnEsc);
            IDictionary responseDic = (IDictionary)Json.Deserialize(serverResponseUnEsc);
            int responseCode = Int32.Parse(string.Format("{0}", responseDic["responseCode"]));
            if (responseCode == 1)
            {
                IDictionary responseMsgDic = (IDictionary)responseDic["responseMsg"];
                IDictionary particluarTransactionDetailsDic = (IDictionary)responseMsgDic["user_store_transaction"];
                Debug.Log("particularTranasactionDetials=" + Json.Serialize(particluarTransactionDetailsDic));

                // Each pending transaction sits under an index key. diamondCount is overwritten
                // and UpdateTransaction is called right away, so each confirmation coroutine
                // captures the count of its own transaction.
                for (int i = 0; i < particluarTransactionDetailsDic.Count; i++)
                {
                    IDictionary finalDic = (IDictionary)particluarTransactionDetailsDic[i.ToString()];
                    Debug.Log("FinalDic=" + Json.Serialize(finalDic));

                    string user_store_transaction_id = Convert.ToString(finalDic["user_store_transaction_id"]);
                    diamondCount =Convert.ToInt32(finalDic["diamond_count"]);
                    UpdateTransaction(user_store_transaction_id);
                    Debug.Log("user_store_id=" + user_store_transaction_id);
                    Debug.Log("DiamondCount=" + diamondCount);
                }
            }
        }
    }

    public void UpdateTransaction(string user_store_transaction_id)
    {
        string url = serverBaseUrl + "applicationKey=" + serverApplicationKey + "&userId=" + serverUserID + "&accessToken=" + serverAccessToken + "&user_store_transaction_id=" +user_store_transaction_id+"&methodName=" + getDiamondsUpdateKeyword;
        WWW www = new WWW(url);
        // diamondCount is passed by value here, so later loop iterations changing the field do not
        // affect this request's credit.
        StartCoroutine(callBackUpdateTransaction(www, diamondCount));
    }

    /// <summary>
    /// This parameter hides the field and holds the count taken when the request began.
    /// </summary>
    IEnumerator callBackUpdateTransaction(WWW www, int diamondCount)
    {
        yield return  www;
        Debug.Log(www.text);
        if (www.error == null)
        {
            string serverResponse = WWW.UnEscapeURL(www.text);
            IDictionary feedbackResponceDic = Json.Deserialize(serverResponse) as IDictionary;
            int responseCode = Int32.Parse(string.Format("{0}", feedbackResponceDic["responseCode"]));
            // Diamonds are shown and credited only after the server confirms the transaction
            // update; any other outcome credits nothing.
            if (responseCode == 1)
            {
                UIServer.main.DisplaySmallPopup("DiamondsAdded", 0, string.Empty, diamondCount);
                StoreManager.instance.AddDiamonds(diamondCount);
            }
        }
    }
}
