/*
 * Runs a three-tab mailbox for gifts, requests and ask on top of Facebook app requests.
 * MainButtons switches the visible scroll content, the tab colours and the accept label, and
 * rebuilds currentItemsList from that content's rows for the select-all toggle. CheckFBMessage
 * polls the Graph API for the player's app requests. CheckFBMessageCallback files each new one by
 * its data string into mailRequestList or mailRewardsList, adds a MailBoxFieldNew row under the
 * matching content, and updates the counts behind the empty-tab messages and the notification
 * image. On the request tab, AcceptButton raises OnClicked; one second later SentReward groups the
 * ids in sentRewardDiamondList and sentRewardLifeList into batches, which SendRequests sends one
 * Facebook dialog at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using MiniJSON;
using Facebook.Unity;

public class MailBoxManagerNew : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it points at the last MailBoxManagerNew to wake; SendRequests reads its id
    /// fields through it.
    /// </summary>
    public static MailBoxManagerNew instance;

    /// <summary>
    /// Indexed by tab as SetColor pairs them: 0 gifts, 1 requests, 2 ask.
    /// </summary>
    public List<Text> tabText = new List<Text>(); //top 3 buttons gift request and ask text
    /// <summary>
    /// Sprite per tab index, put into MainBtnImg when that tab opens.
    /// </summary>
    public List<Sprite> mainBtnImgList = new List<Sprite>();
    /// <summary>
    /// Index 0 is instantiated for each new gift row and index 1 for each new request row.
    /// </summary>
    public List<GameObject> prefabsList = new List<GameObject>();
    public List<GameObject> commonBtnsList = new List<GameObject>(); //replace and delete buttoon List
    public List<Sprite> LifediamondsImagesList = new List<Sprite>(); //life and diamond images clones on ask popup
    /// <summary>
    /// Index 0 gifts, 1 requests, 2 ask, matching where the poll parents new rows.
    /// </summary>
    public List<GameObject> scrollContentsList = new List<GameObject>(); //holds the 3 main panels in the mailbox scroll views
    /// <summary>
    /// Direct children of the open tab's content, rebuilt by GetCurrentTabFields; select-all and
    /// UnselectFields walk this list.
    /// </summary>
    public List<GameObject> currentItemsList = new List<GameObject>();
    /// <summary>
    /// Compared by count with currentItemsList in SetSelectAllToggle; MailBoxManagerNew itself only
    /// clears it.
    /// </summary>
    public List<GameObject> selectedItemsList = new List<GameObject>();
    /// <summary>
    /// One dictionary per received ask request, keyed fromName, fromID, message, requestId and
    /// data; its Count becomes mailBoxRequestCount.
    /// </summary>
    public List<Dictionary<string, string>> mailRequestList = new List<Dictionary<string, string>>();
    /// <summary>
    /// Same layout for received gifts; its Count becomes mailBoxGiftCount.
    /// </summary>
    public List<Dictionary<string, string>> mailRewardsList = new List<Dictionary<string, string>>();
    /// <summary>
    /// Every request id the poll has already handled, so a request returned again on the next poll
    /// adds no second row.
    /// </summary>
    public List<string> requestIdsList = new List<string>();
    public List<string> rewardIdsList = new List<string>();
    /// <summary>
    /// A friend id may appear several times; SentReward turns the repeats into extra batches.
    /// </summary>
    public List<string> sentRewardDiamondList = new List<string>(); //holds the data of who got diamonds
    public List<string> sentRewardLifeList = new List<string>();  //holds the data of who got lives
    /// <summary>
    /// Filled by SentReward: batch index mapped to the friend ids sent together in one dialog, each
    /// id at most once per batch.
    /// </summary>
    public Dictionary<int, List<string>> lifeRequestDic = new Dictionary<int, List<string>>();
    public Dictionary<int, List<string>> diamondRequestDic = new Dictionary<int, List<string>>();

    public GameObject giftsText;
    public GameObject requestText;    //no gift requests message, to display

    public GameObject noInternet;
    public GameObject acceptButton;
    public GameObject checkButton;
    public int giftCount;

    public Image MainBtnImg;
    public ScrollRect currentScrollRect;
    public Text acceptBtnText;
    public Toggle selectallBtntoggle;
    private RectTransform currentRect;

    private bool moveScrool;
    private float finalPos;
    private float currentPosY;

    public enum CurrentTab
    {
        Gift,
        Request,
        Ask
    }
    /// <summary>
    /// Set only by SetTheCurrentTab from the open content's name; it decides whether Accept also
    /// sends rewards and which tab a new row refreshes.
    /// </summary>
    public CurrentTab currentTab;

    private string askForLifeTitle = "Ask Life";
    private string askForDiamondsTitle = "Ask Gold";

    [HideInInspector]
    public string rewardLifeID = "rewardLife";
    [HideInInspector]
    public string rewardDiamondID = "rewardDiamond";
    [HideInInspector]
    public string askForDiamondsID1 = "ASK_DIAMONDS_OBJECT_ID";
    [HideInInspector]
    public string askForLifeID1 = "ASK_LIFE_OBJECT_ID";
    [HideInInspector]
    public bool selectAllFields = true;
    public GameObject CheckAllButton;
    public GameObject mailNotificationImg; 

    /// <summary>
    /// Index of the next batch to send from lifeRequestDic and diamondRequestDic; SentReward resets
    /// both to 0.
    /// </summary>
    private int lifeRequestListCount;
    private int diamondRequestListCount;
    private bool isCheckmailRequest;

    [HideInInspector]
    public int mailBoxGiftCount;
    [HideInInspector]
    public int mailBoxRequestCount;

    // Action when mail boxbutton is clicked
    public static event ClickAction OnClicked;
    public delegate void ClickAction();


    /// <summary>
    /// Raised by LoadFieldFBImg, both on a tab change and one second after a new row joins the open
    /// tab.
    /// </summary>
    public static event LoadFBImg loadFBImg;
    public delegate void LoadFBImg();

    /// <summary>
    /// Reset runs MainButtons(2), so the mailbox starts on the ask tab and its item lists are then
    /// emptied.
    /// </summary>
    private void Awake()
    {
        instance = this;
        Reset();

        if (FB.IsLoggedIn)   //if logged into fb check for requests
        {
            // The image is hidden first and shown only when at least one request or gift is
            // stored; when not logged in it is left as it is.
            int totalRequestsCount = mailRequestList.Count + mailRewardsList.Count;
            mailNotificationImg.SetActive(false);
            if (totalRequestsCount > 0)
            {
                mailNotificationImg.SetActive(true);
            }
        }
    }
        

    /// <summary>
    /// Entry point for the tab buttons: 0 gifts, 1 requests, 2 ask. ClearLists must run before
    /// GetCurrentTabFields, or rows of the previous tab would stay in currentItemsList.
    /// SetScrollContent must set currentRect before SetTheCurrentTab reads its name.
    /// </summary>
    public void MainButtons(int _btnPos)
    {
        ClearLists();
        SetColor(_btnPos);

        MainBtnImg.sprite = mainBtnImgList[_btnPos]; //SETS THE SPRITE OF TOP LEFT IMAGE
        SetScrollContent(_btnPos);   //sets the particular scroll view
        GetCurrentTabFields(_btnPos);  //gets all the fields of scrollcontent
        UnselectFields();   //unselects any fields if check mark or toggle on
        ResetRectPos(_btnPos);  //resets the position of the selected tab
        SetTheCurrentTab();  // checks which tab is seleted currently 

        LoadFieldFBImg();  /// displaying the fb images of the members if loggged in 

        // Offline the tab still switches; only the popup is added.
        if (!SocialManager.IsConnectedToInternet())
        {
            UIServer.main.DisplaySmallPopup("noInternet", 0, string.Empty, 0);
        }
	}

    /// <summary>
    /// The pressed tab gets red text with a white outline and the other two get the unpressed
    /// colours; values other than 0 to 2 change nothing here.
    /// </summary>
    public void SetColor(int _btnPos)
    {
        switch (_btnPos)
        {
            case 0:
                SetPressedTabColor(_btnPos); //gift tab
                ChangeTabTextColor(1); //request tab
                ChangeTabTextColor(2); //ask tab
                break;
            case 1:
                SetPressedTabColor(_btnPos);
                ChangeTabTextColor(0);
                ChangeTabTextColor(2);
                break;
            case 2:
                SetPressedTabColor(_btnPos);
                ChangeTabTextColor(0);
                ChangeTabTextColor(1);
                break;
        }
    }

    private void SetPressedTabColor(int _btnPos)
    {
        tabText[_btnPos].GetComponent<Outline>().effectColor = Color.white;
        tabText[_btnPos].color = Color.red;
    }

    private void ChangeTabTextColor(int i)
    {
        // Channels are written as 0 to 255 values divided by 255, since Color takes floats from 0
        // to 1.
        tabText[i].color = new Color(252f / 255f, 244f / 255f, 169f / 255f);
        tabText[i].GetComponent<Outline>().effectColor = new Color(203f / 255f, 94f / 255f, 34f / 255f, 127f / 255f);
    }

    private void ClearLists()
    {
        currentItemsList.Clear();
        selectedItemsList.Clear();
    }

    /// <summary>
    /// Every content is hidden before the chosen one is shown, so exactly one is active afterwards.
    /// </summary>
    private void SetScrollContent(int btnPos)
    {
        currentRect = scrollContentsList[btnPos].GetComponent<RectTransform>();

        //setting cotainer postiton for different buttons
        for (int i = 0; i < scrollContentsList.Count; i++)  //checks the child position of each 
        {
            scrollContentsList[i].SetActive(false);
        }
        scrollContentsList[btnPos].SetActive(true);  //showing the particular container

        // For the ask tab the ScrollRect keeps its previous content and the common buttons are
        // hidden.
        if (btnPos.Equals(2))
        {            
            SetCommonBtns(false);
        }
        else
        {
            currentScrollRect.content = currentRect;
            SetCommonBtns(true);
        }
        
        ResetRectPos(btnPos);  //resetting the rect position whenever button touched 
    }

    /// <summary>
    /// Iterating a Transform yields only its direct children, so each row is added once however
    /// deep its own hierarchy is.
    /// </summary>
    private void GetCurrentTabFields(int _btnPos)  //fills the currrent_items_list(nothing but the recycle items)
    {
        foreach (Transform item in scrollContentsList[_btnPos].transform)  //fills the currrent_items_list(nothing but the recycle items)
        {
            currentItemsList.Add(item.gameObject);
        }
    }

    /// <summary>
    /// Drives the header toggle from selectAllFields rather than from its own state. A first press
    /// with the flag true turns the header and every row toggle on and flips the flag to false; the
    /// next press turns them all off and flips it back.
    /// </summary>
    public void SelectAllToggleBtn()
    {
        if (SocialManager.instance.isInternetConnected)
        {
            selectallBtntoggle.isOn = selectAllFields;

            if (selectallBtntoggle.isOn)
            {
                selectAllFields = false;
                Debug.Log("Toggle Button");
                for (int i = 0; i < currentItemsList.Count; i++)
                {
                    // GetComponentInChildren returns only the first toggle on an active object, so
                    // rows without an active toggle are skipped.
                    if (currentItemsList[i].GetComponentInChildren<Toggle>() != null)
                    {
                        currentItemsList[i].GetComponentInChildren<Toggle>().isOn = true;
                    }
                }
            }
            else
            {
                selectAllFields = true;
                for (int i = 0; i < currentItemsList.Count; i++)
                {
                    if (currentItemsList[i].GetComponentInChildren<Toggle>() != null)
                    {
                        currentItemsList[i].GetComponentInChildren<Toggle>().isOn = false;
                    }
                }
            }
        }
        else
        {
            UIServer.main.DisplaySmallPopup("noInternet", 0, string.Empty, 0);
        }
    }

    public void SetSelectAllToggle()
    {
        // On when no row is left unselected: 3 rows with 3 selected gives true, 3 rows with 2
        // selected gives false, and 0 rows with 0 selected also gives true.
        bool selectAll = currentItemsList.Count > selectedItemsList.Count ? false : true;
        selectallBtntoggle.isOn = selectAll;
    }

    private void UnselectFields()
    {
        for (int i = 0; i < currentItemsList.Count; i++)
        {
            if (currentItemsList[i].GetComponentInChildren<Toggle>() != null)
            {
                currentItemsList[i].GetComponentInChildren<Toggle>().isOn = false;
            }
        }
    }

    private void ResetRectPos(int btnPos)
    {
        // Scrolls the gift or request content back to y 0 and keeps x; the ask content is never
        // moved.
        if (!btnPos.Equals(2) && currentRect != null)
        {
            currentRect.anchoredPosition = new Vector2(currentRect.anchoredPosition.x, 0);
        }
    }

    /// <summary>
    /// Makes the same visibility choice as SetTheCurrentTab, then reschedules itself by name for 3
    /// seconds later, so after the poll first calls it, it keeps refreshing. For the ask tab it
    /// only reschedules. Renaming the method breaks the Invoke string.
    /// </summary>
    private void CheckGiftsRequest()
    {
        Debug.Log("CheckGiftsRequest");
        if (currentTab == CurrentTab.Request)
        {
            if(mailBoxRequestCount == 0)  //mailBoxCount is the count of gifts and request in the gift and request tab
            {
                giftsText.SetActive(false);
                requestText.SetActive(true);
                acceptButton.SetActive(false);
                checkButton.SetActive(false);
            }
            else
            {
                giftsText.SetActive(false);
                requestText.SetActive(false);
                acceptButton.SetActive(true);
                checkButton.SetActive(true);
            }
        }
        if (currentTab == CurrentTab.Gift)
        {
            if (mailBoxGiftCount == 0)
            {
                giftsText.SetActive(true);
                requestText.SetActive(false);
                // Only the empty-gift case hides the no-internet object.
                noInternet.SetActive(false);
                acceptButton.SetActive(false);
                checkButton.SetActive(false);
            }
            else
            {
                giftsText.SetActive(false);
                requestText.SetActive(false);
                acceptButton.SetActive(true);
                checkButton.SetActive(true);
            }
        }
        Invoke("CheckGiftsRequest", 3);
    }

    /// <summary>
    /// Chooses the tab by the GameObject name of currentRect, not by button index, so the contents
    /// must be named "Requests" and "Gifts"; any other name counts as ask.
    /// </summary>
    private void SetTheCurrentTab()
    {
        if (currentRect.name.Equals("Requests"))
        {
            currentTab = CurrentTab.Request;
            acceptBtnText.text = "Send";
            if (mailBoxRequestCount == 0)  //mailBoxCount is the count of gifts and request in the gift and request tab
            {
                giftsText.SetActive(false);
                requestText.SetActive(true);   //no request available
                acceptButton.SetActive(false);
                checkButton.SetActive(false);
            }
            else
            {
                giftsText.SetActive(false);
                requestText.SetActive(false);
                acceptButton.SetActive(true);
                checkButton.SetActive(true);
            }
        }
        else if (currentRect.name.Equals("Gifts"))
        {
            currentTab = CurrentTab.Gift;
            acceptBtnText.text = "Accept";
            if (mailBoxGiftCount == 0)
            {
                giftsText.SetActive(true);  //no gift available
                requestText.SetActive(false);
                acceptButton.SetActive(false);
                checkButton.SetActive(false);
            }
            else
            {
                giftsText.SetActive(false);
                requestText.SetActive(false);
                acceptButton.SetActive(true);
                checkButton.SetActive(true);
            }
        }
        else
        {
            // The accept and check buttons keep whatever state they had.
            currentTab = CurrentTab.Ask;
            giftsText.SetActive(false);
            requestText.SetActive(false);
        }

    }
    /// <summary>
    /// The null check skips raising the event when nothing is subscribed; the poll also calls this
    /// through Invoke by name.
    /// </summary>
    private void LoadFieldFBImg()
    {
        if (loadFBImg != null)
        {
            loadFBImg();
        }
    }

    private void SetCommonBtns(bool val)
    {
        for (int i = 0; i < commonBtnsList.Count; i++)
        {
            commonBtnsList[i].SetActive(val);
        }
    }

    /// <summary>
    /// Opens the ask tab and then empties currentItemsList and selectedItemsList, so select-all
    /// works on an empty list until another tab is opened.
    /// </summary>
    public void Reset()
    {
        MainButtons(2);
        UnselectFields();  //deselectfields for gift and request tab
        ResetRectPos(2);  //invisible request tab is postioned at 0,0,0
        ClearLists();
    }

    /// <summary>
    /// Destroys rows under the gift and request contents only (indexes 0 and 1) and forgets every
    /// stored mail and seen id. Because requestIdsList and rewardIdsList are cleared, the next poll
    /// rebuilds rows for any requests Facebook still returns.
    /// </summary>
    public void ResetMailboxTabFields()
    {
        for (int i = 0; i < 2; i++)
        {
            foreach (Transform item in scrollContentsList[i].transform)
            {
                if (item.gameObject != null)
                {
                    Destroy(item.gameObject);
                }
            }
        }

        isCheckmailRequest = false;
        mailNotificationImg.SetActive(false); 
        currentItemsList.Clear();
        mailRequestList.Clear();
        mailRewardsList.Clear();
        requestIdsList.Clear();
        rewardIdsList.Clear();
    }

    /// <summary>
    /// Sends askForLifeID1 as the request data, the string a recipient's poll matches to file it
    /// under requests. When online but not logged in, nothing happens and no popup appears.
    /// </summary>
    public void AskLife()
    {
        if (SocialManager.instance.isInternetConnected)
        {
            if (FB.IsLoggedIn)
            {
                FB.AppRequest(
                    "I need help!", OGActionType.ASKFOR, askForLifeID1, null, null, null, askForLifeID1,
                             askForLifeTitle, CallBackAskLife);

            }
        }
        else
        {
            UIServer.main.DisplaySmallPopup("noInternet", 0, string.Empty, 0);
        }
    }


    protected void CallBackAskLife(IAppRequestResult result)
    {
        print("inFBAPIResult " + result.RawResult);
    }

    /// <summary>
    /// Same as AskLife, with the gold id and title.
    /// </summary>
    public void AskDiamonds()
    {
        if (SocialManager.instance.isInternetConnected)
        {
            if (FB.IsLoggedIn)
            {
                FB.AppRequest(
                    "I need help!", OGActionType.ASKFOR, askForDiamondsID1, null, null, null, askForDiamondsID1,
                    askForDiamondsTitle, CallBackAskDiamonds);
            }
        }
        else
        {
            UIServer.main.DisplaySmallPopup("noInternet", 0, string.Empty, 0);
        }
    }

    protected void CallBackAskDiamonds(IAppRequestResult result)
    {
        print("inFBAPIResult " + result.RawResult);
    }

    //CALLED WHEN ACCEPTBUTTONCLICKED////  THIS BUTTON SENDS DIAMONDS AND LIVES TO FRIENDS  IF REQUEST  DOESNT ACCEPT IF IT IS GIFT
    public void AcceptButton()
    {

        // SentReward reads the two sent lists one second after the OnClicked handlers run, so
        // whatever they add by then is what gets sent; on the gift tab only OnClicked fires.
        if (SocialManager.instance.isInternetConnected)
        {
            sentRewardDiamondList.Clear();
            sentRewardLifeList.Clear();
            // Called without a null check, so at least one handler must be subscribed.
            OnClicked();

            Debug.Log("Clicked on accept buuton!!!!");

            if (currentTab == CurrentTab.Request)
            {
                Invoke("SentReward", 1.0f);

            }



        }
        else
        {
            UIServer.main.DisplaySmallPopup("noInternet", 0, string.Empty, 0);
        }
    }

    /// <summary>
    /// Turns repeated friend ids into batches. For example, the diamond list [A, B, A] counts to
    /// A:2 and B:1, and the largest count, 2, gives two rounds. Round 0 takes every id with a count
    /// left, [A, B], and round 1 takes [A], giving diamondRequestDic {0:[A,B], 1:[A]}. Lives are
    /// grouped the same way. An empty list gives no batches.
    /// </summary>
    private void SentReward() 
    {
        lifeRequestDic = new Dictionary<int, List<string>>();
        diamondRequestDic = new Dictionary<int, List<string>>();

        Dictionary<string, int> diamondRequestListDict = new Dictionary<string, int>();

        //FILLS THE NEW LIST BY REMOVING THE DUPLICATES WITH COUNT

        for(int i=0;i< sentRewardDiamondList.Count;i++)
        {
            // For an id's first occurrence, count ends as its total number of occurrences; later
            // occurrences find the key already present and add nothing, so the first count stands.
            int count = 1;
            string value = null;

            for(int j = i+1; j < sentRewardDiamondList.Count; j++) 
            {
                if(sentRewardDiamondList[i].Equals(sentRewardDiamondList[j]))  //writes data
                {
                    count++;
                    value = sentRewardDiamondList[i];
                }
            }
            if (!string.IsNullOrEmpty(value))
            {
                if (!diamondRequestListDict.ContainsKey(value))
                {
                    diamondRequestListDict.Add(value, count);
                }
            }
            else
            {
                if (!diamondRequestListDict.ContainsKey(sentRewardDiamondList[i]))
                {
                    diamondRequestListDict.Add(sentRewardDiamondList[i], count);
                }
            }
        }

        int maxRequestToSent = 0;   //max len of the diamond friends

        foreach (KeyValuePair<string, int> rewardSentFriend in diamondRequestListDict)
        {
            Debug.Log(rewardSentFriend.Key.ToString() + "," + rewardSentFriend.Value);

            if (rewardSentFriend.Value > maxRequestToSent)
            {
                maxRequestToSent = rewardSentFriend.Value; //stores the max len from the values
            }
        }

        // Every round up to the largest count still finds at least the most repeated id, so batch
        // indexes run from 0 to max-1 without gaps, as SendRequests expects.
        for (int j = 0; j < maxRequestToSent; j++)        //creates for the diamonds and lives request 
        {
            List<string> idsDiamond = new List<string>();
            // Keys are copied so the loop can decrement counts without enumerating the dictionary
            // it changes.
            List<string> keys = new List<string>(diamondRequestListDict.Keys);

            foreach (var _key in keys)
            {
                if (diamondRequestListDict[_key] != 0)
                {
                    idsDiamond.Add(_key);
                    diamondRequestListDict[_key]--;
                    Debug.Log(_key);
                }
            }
            if (idsDiamond.Count > 0)
            {
                diamondRequestDic.Add(j, idsDiamond);
                Debug.Log(" gold list...completed");
            }
        }

        Debug.Log("Length of diamond final dic " + diamondRequestDic.Count);

        Dictionary<string, int> lifeRequestListDict = new Dictionary<string, int>();

        for (int i = 0; i < sentRewardLifeList.Count; i++)
        {
            int count = 1;
            string value = null;

            for (int j = i + 1; j < sentRewardLifeList.Count; j++)
            {
                if (sentRewardLifeList[i].Equals(sentRewardLifeList[j]))
                {
                    count++;
                    value = sentRewardLifeList[i];
                }
            }
            if (!string.IsNullOrEmpty(value))
            {
                if (!lifeRequestListDict.ContainsKey(value))
                {
                    lifeRequestListDict.Add(value, count);
                }
            }
            else
            {
                if (!lifeRequestListDict.ContainsKey(sentRewardLifeList[i]))
                {
                    lifeRequestListDict.Add(sentRewardLifeList[i], count);
                }
            }
        }



        int lifeMaxRequestToSent = 0;
        foreach (KeyValuePair<string, int> rewardSentFriend in lifeRequestListDict)
        {
            Debug.Log(rewardSentFriend.Key.ToString() + "," + rewardSentFriend.Value);
            if (rewardSentFriend.Value > lifeMaxRequestToSent)
            {
                lifeMaxRequestToSent = rewardSentFriend.Value;
            }
        }
        for (int j = 0; j < lifeMaxRequestToSent; j++)
        {
            List<string> idsLife = new List<string>();
            List<string> keys = new List<string>(lifeRequestListDict.Keys);
            foreach (var _key in keys)
            {
                if (lifeRequestListDict[_key] != 0)
                {
                    idsLife.Add(_key);
                    lifeRequestListDict[_key]--;
                    Debug.Log(_key);
                }
            }
            if (idsLife.Count > 0)
            {
                lifeRequestDic.Add(j, idsLife);
                Debug.Log("life list...completed");
            }
        }
        Debug.Log("final count   " + lifeRequestDic.Count);
        // Both counters restart at batch 0 before the chain begins.
        lifeRequestListCount = 0;
        diamondRequestListCount = 0;
        SendRequests();

    }
    /// <summary>
    /// Sends one batch per call, with every diamond batch before any life batch;
    /// SendRequestCallback calls it again after each dialog. For example, diamond batches {0,1} and
    /// life batch {0} go out as D0, D1, L0, and then both counters equal their counts and the chain
    /// stops.
    /// </summary>
    private void SendRequests()
    {
        if (SocialManager.instance.isInternetConnected)
        {
            if (diamondRequestListCount < diamondRequestDic.Count)  //sending diamonds 
            {
                // The ask id is the object id and the reward id is the data, so the friend's poll
                // files this under gifts.
                FB.AppRequest("I Accepted", OGActionType.SEND, instance.askForDiamondsID1, diamondRequestDic[diamondRequestListCount],
                              rewardDiamondID, null, SendRequestCallback);

                diamondRequestListCount++;
            }
            else if (lifeRequestListCount < lifeRequestDic.Count)   //sendig lives
            {
                FB.AppRequest("I Accepted", OGActionType.SEND, instance.askForLifeID1, lifeRequestDic[lifeRequestListCount],
                              rewardLifeID, null, SendRequestCallback);

                lifeRequestListCount++;
            }
        }
        else
        {
            // Offline, the chain stops with its counters where they are.
            UIServer.main.DisplaySmallPopup("noInternet", 0, string.Empty, 0);
        }
    }
    /// <summary>
    /// The result itself is ignored, so a cancelled dialog still moves on to the next batch.
    /// </summary>
    private void SendRequestCallback(IAppRequestResult result)
    {
        if(diamondRequestListCount < diamondRequestDic.Count || lifeRequestListCount < lifeRequestDic.Count)
        {
            SendRequests();   //ending the requests of the friends
        }
    }
    /// <summary>
    /// Graph call for the player's pending app requests; the callback schedules the next call, so
    /// one call starts the 5-second poll. Renaming the method breaks that Invoke string.
    /// </summary>
    public void CheckFBMessage()
    {
        FB.API("me?fields=apprequests", HttpMethod.GET, CheckFBMessageCallback);

    }
    /// <summary>
    /// Polls every 5 seconds through the Invoke at the end. A failed call (no answer to read) goes
    /// on to the next poll; if a cast fails or a request lacks a field, the exception skips the
    /// reschedule and polling stops.
    /// </summary>
    private void CheckFBMessageCallback(IGraphResult inFBAPIResult)
    {
        var myData = Json.Deserialize(inFBAPIResult.RawResult) as IDictionary;
      
        if (myData != null && myData.Contains("apprequests"))
        {
            var apprequests = myData["apprequests"] as IDictionary;

            if (apprequests.Contains("data"))
            {
                var data = apprequests["data"] as IList;

                if (data.Count > 0)  //if greater than 0 then there are requests
                {
                    foreach (IDictionary mail in data)
                    {
                        // Requests without a data field are skipped, and so are those whose data
                        // matches none of the four ids.
                        if (mail.Contains("data"))
                        {
                            IDictionary fromTag = mail["from"] as IDictionary;
                                
                            if ((string)mail["data"] == askForLifeID1 || (string)mail["data"] == askForDiamondsID1)  //if from the app then update tiles in panel viz gift/requests/ask
                            {
                                // requestIdsList is the first guard; CheckforMailRequestList
                                // checks again against the stored dictionaries.
                                if (!requestIdsList.Contains((string)mail["id"])) //now showing to friends if not contains in the requestIdsList
                                {
                                    requestIdsList.Add((string)mail["id"]); //this add current requestID
                                    if (!CheckforMailRequestList((string)mail["id"]))  //checks if value is getting added twice 
                                    {
                                        Dictionary<string, string> mailRequestDataList = new Dictionary<string, string>();
                                        mailRequestDataList["fromName"] = (string)fromTag["name"];  //starts creating request lisdt part one where gift is sent to friends start storing
                                        mailRequestDataList["fromID"] = (string)fromTag["id"];
                                        mailRequestDataList["message"] = (string)mail["message"];
                                        mailRequestDataList["requestId"] = (string)mail["id"];
                                        mailRequestDataList["data"] = (string)mail["data"];
                                        mailRequestList.Add(mailRequestDataList);   //currentrequestdata

                                        // Setting parent keeps world position, rotation and scale,
                                        // so local scale and rotation are reset afterwards to fit
                                        // the content.
                                        GameObject requestRow = Instantiate(prefabsList[1], Vector2.one, Quaternion.identity);
                                        requestRow.transform.parent = scrollContentsList[1].transform;   //requests is in index1
                                        requestRow.transform.localScale = new Vector3(1f, 1f, 1f);
                                        requestRow.transform.localRotation = Quaternion.identity;

                                        // With the request tab open, currentItemsList is rebuilt
                                        // so select-all includes the new row, and images load a
                                        // second later.
                                        if (currentTab == CurrentTab.Request)   //if current tab is request here 1 stands for request tab(since index starting from 0)
                                        {//so if request tab is open refresh the currentItems List
                                            currentItemsList.Clear();
                                            GetCurrentTabFields(1);  //since current requesst in the mail
                                            Invoke("LoadFieldFBImg", 1f);
                                        }
                                        requestRow.GetComponent<MailBoxFieldNew>().InitialSetUp(TypeOfMailBoxField.RequestField, mailRequestDataList);   //finally creates a request tab
                                        
                                        
                                    }
                                    // Runs with the previous poll's counts, because
                                    // mailBoxRequestCount is updated only after the loop; its
                                    // 3-second repeat picks up the new count.
                                    CheckGiftsRequest();  //checks which tab is selected bew,gift and update correctly
                                }
                            }
                            else if ((string)mail["data"] == rewardLifeID || (string)mail["data"] == rewardDiamondID)
                            {
                                if (!rewardIdsList.Contains((string)mail["id"]))
                                {
                                    rewardIdsList.Add((string)mail["id"]);



                                    if (!CheckforMailRewardsList((string)mail["id"]))  //gift part one
                                    {
                                        Debug.Log("Data=" + inFBAPIResult.RawResult.ToString());
                                        Dictionary<string, string> mailRrewardDataList = new Dictionary<string, string>();
                                        mailRrewardDataList["fromName"] = (string)fromTag["name"];
                                        mailRrewardDataList["fromID"] = (string)fromTag["id"];
                                        mailRrewardDataList["message"] = (string)mail["message"];
                                        mailRrewardDataList["requestId"] = (string)mail["id"];
                                        mailRrewardDataList["data"] = (string)mail["data"];  //which gift type to see
                                        mailRewardsList.Add(mailRrewardDataList);

                                        //calling the gift message instantly on gift received 
                                        AchievmentManager.instance.ReceivedGift();

                                        // Gift rows mirror request rows, using prefabsList[0]
                                        // under the gift content.
                                        GameObject rewardRow = Instantiate(prefabsList[0], Vector2.one, Quaternion.identity);
                                        rewardRow.transform.parent = scrollContentsList[0].transform;  //in index 0 so gift tab
                                        rewardRow.transform.localScale = new Vector3(1, 1, 1);
                                        rewardRow.transform.localRotation = Quaternion.identity;

                                        if (currentTab == CurrentTab.Gift)
                                        {
                                            currentItemsList.Clear();
                                            GetCurrentTabFields(0);  //where gift tab is selcted(index 0)
                                            Invoke("LoadFieldFBImg", 1f);
                                        }
                                        rewardRow.GetComponent<MailBoxFieldNew>().InitialSetUp(TypeOfMailBoxField.reciveField, mailRrewardDataList);
                                    }
                                    CheckGiftsRequest();
                                }
                            }
                        }
                    }
                }
            }
        }
        // Counts are refreshed only while logged in.
        if (FB.IsLoggedIn)
        {
            int totalRequestsCount = mailRequestList.Count + mailRewardsList.Count;
            mailBoxGiftCount = mailRewardsList.Count;  //this count is the count of gifts received
            mailBoxRequestCount = mailRequestList.Count;   //count of reuqfes

            mailNotificationImg.SetActive(false);
            if (totalRequestsCount > 0)
            {
                mailNotificationImg.SetActive(true);
            }
        }
        Invoke("CheckFBMessage", 5f);

    }
    /// <summary>
    /// Matches the id against every value of each stored entry, not only requestId, and returns on
    /// the first match; an empty list gives false.
    /// </summary>
    private bool CheckforMailRequestList(string request_id)
    {
        bool exists = false;
        foreach (Dictionary<string, string> user in mailRequestList)
        {
            if (user.ContainsValue(request_id))
            {
                return exists = true;
            }
        }
        return exists = false;
    }
    /// <summary>
    /// Same check over mailRewardsList.
    /// </summary>
    private bool CheckforMailRewardsList(string reward_id)
    {
        bool exists = false;
        foreach (Dictionary<string, string> user in mailRewardsList)
        {
            if (user.ContainsValue(reward_id))
            {
                return exists = true;
            }
        }
        return exists = false;
    }
}
