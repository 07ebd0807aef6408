/*
 * Drives one row of the mail box: InitialSetUp reads the "data", "fromID", "fromName" and
 * "requestId" entries, maps the data id to a diamond or life family, and sets the row's icon and
 * message. While enabled, the row listens to MailBoxManagerNew's OnClicked and loadFBImg events,
 * so one broadcast from the manager makes every active row act at once. On OnClicked, a row whose
 * toggle is on either claims a received reward or records the sender in a sent list. It then
 * deletes the request and removes its dictionary from the manager's list before destroying itself.
 * InitialSetUp must run before either event, because the handlers read the type and ids it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Facebook.Unity;
using System;
using MiniJSON;
using System.Collections.Generic;


public class MailBoxFieldNew : MonoBehaviour
{
		/// <summary>
		/// Found in Awake; its isOn state decides whether this row acts when OnClicked fires.
		/// </summary>
		private Toggle currentToggler;
		public Text msg;

		public Image itemImg, fbImg;
		/// <summary>
		/// Parsed from "fromID"; used in the picture URL and as the entry added to the manager's
		/// sent lists.
		/// </summary>
		private long myFBID;
		private string reqID;
		/// <summary>
		/// Set once the picture loads, so later loadFBImg broadcasts don't start the download
		/// again.
		/// </summary>
		private bool IsFbImgUpdated;
	
		private TypeOfMailBoxField typeOfMailBoxField;

		/// <summary>
		/// Holds the manager's rewardDiamondID or rewardLifeID, whichever family the data id
		/// belongs to; stays null if it matches neither.
		/// </summary>
		private string itemTypeStr;

		private Dictionary<string,string> fieldDetailsDict=new Dictionary<string, string>();

		void Awake ()
		{
				currentToggler = gameObject.GetComponentInChildren<Toggle> ();
		}

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable keeps hidden or destroyed rows from
		/// receiving the manager's broadcasts.
		/// </summary>
		void OnEnable ()
		{
				MailBoxManagerNew.OnClicked += AcceptReqBtn;
				MailBoxManagerNew.loadFBImg+=LoadFBImg;
		}

		void OnDisable ()
		{
				MailBoxManagerNew.OnClicked -= AcceptReqBtn;
				MailBoxManagerNew.loadFBImg-=LoadFBImg;
		}

		public void InitialSetUp (TypeOfMailBoxField _typeOfMailBoxField, Dictionary<string,string> _fieldDetailsDict)
		{
				fieldDetailsDict = _fieldDetailsDict;
				typeOfMailBoxField = _typeOfMailBoxField;


				// Must run before SetTheMgs, which reads itemTypeStr.
				FieldItemType (_fieldDetailsDict ["data"]);

				SetItemImg (_fieldDetailsDict ["data"]);
	
				myFBID = Convert.ToInt64 (_fieldDetailsDict ["fromID"]);
				SetTheMgs (_fieldDetailsDict ["fromName"]);
				reqID = _fieldDetailsDict ["requestId"];
		}

	private void LoadFBImg(){
		
		if (!IsFbImgUpdated) {
			StartCoroutine (LoadFBImage (myFBID, fbImg));	
		}
	}

		public void AcceptReqBtn ()
		{
				// Runs for every subscribed row on each click, clearing the select-all toggle.
				MailBoxManagerNew.instance.selectallBtntoggle.isOn = false;


				if (currentToggler.isOn) {
						if (typeOfMailBoxField == TypeOfMailBoxField.reciveField) {
								if (itemTypeStr.Equals (MailBoxManagerNew.instance.rewardDiamondID)) {
										DeleteRequest (reqID);
										StoreManager.instance.AddDiamonds (1);
										StoreManager.instance.printDiamonds ();
										// Received rows are taken out of selectedItemsList here,
										// while RemoveMe also clears currentItemsList.
										MailBoxManagerNew.instance.selectedItemsList.Remove (this.gameObject);
										Destroy (this.gameObject);
								} else if (itemTypeStr.Equals (MailBoxManagerNew.instance.rewardLifeID)) {
									// The life is claimed only below maxLife; otherwise the row
									// stays and can be accepted later.
									if(LifeManager.Instance.GetLifeCount() != LifeManager.Instance.maxLife)
									{
											DeleteRequest (reqID);
											LifeManager.Instance.AddLife ();
											MailBoxManagerNew.instance.selectedItemsList.Remove (this.gameObject);
											Destroy (this.gameObject);
								
									}
									else
									{
										UIServer.main.DisplaySmallPopup("LifeFull", 0, string.Empty, 0);
									}
								}
						} else if (typeOfMailBoxField == TypeOfMailBoxField.RequestField) {
								if (itemTypeStr.Equals (MailBoxManagerNew.instance.rewardDiamondID)) {
										// Request rows grant nothing locally; the sender id is
										// queued in the manager's sent list for that item.
										MailBoxManagerNew.instance.sentRewardDiamondList.Add (myFBID.ToString ());
										RemoveMe ();
								} else if (itemTypeStr.Equals (MailBoxManagerNew.instance.rewardLifeID)) {
										MailBoxManagerNew.instance.sentRewardLifeList.Add (myFBID.ToString ());
										RemoveMe ();
								}
						}
				}
		}

		protected void RemoveMe ()
		{
				DeleteRequest (reqID);
				MailBoxManagerNew.instance.selectedItemsList.Remove (this.gameObject);
				MailBoxManagerNew.instance.currentItemsList.Remove (this.gameObject);
				Destroy (this.gameObject);
		}

		private void DeleteRequest (string requestID)
		{
				// The callback is empty, so the Graph result isn't checked and the local list
				// entry is removed straight away.
				FB.API ("/" + requestID + "?method=delete", HttpMethod.GET, DeleteReqCallback);

				if (typeOfMailBoxField == TypeOfMailBoxField.reciveField) {
						// Removal is by reference, matching the dictionary instance passed to
						// InitialSetUp.
						MailBoxManagerNew.instance.mailRewardsList.Remove (fieldDetailsDict);
				} else if (typeOfMailBoxField == TypeOfMailBoxField.RequestField) {
						MailBoxManagerNew.instance.mailRequestList.Remove (fieldDetailsDict);
				}
		}

		private void DeleteReqCallback (IGraphResult inFBAPIResult)
		{
		}

		public void SelectItem ()
		{
				if (currentToggler.isOn) {
						MailBoxManagerNew.instance.selectedItemsList.Add (this.gameObject);
				} else {
						MailBoxManagerNew.instance.selectedItemsList.Remove (this.gameObject);
				}
		}

		private IEnumerator LoadFBImage (long userFbID, Image myDP)
		{
		
				// The requested picture size follows the current sprite's rect, e.g. a 100x100
				// sprite asks for a 100x100 image.
				int width = (int)myDP.sprite.rect.width;
				int height = (int)myDP.sprite.rect.height;
		
				// With redirect=0 the Graph API answers with JSON holding data.url instead of
				// image bytes, which is parsed below.
				string url = "https://graph.facebook.com/" + userFbID + "/picture?redirect=0&height=" + height + "&width=" + width + "&type=normal";
		
				WWW www = new WWW (url);
		
				yield return www;
		
				if (www.error == null) {
						string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			
						IDictionary resultDict = (IDictionary)Json.Deserialize (serverResponseUnEsc);
			
						IDictionary dataDIct = (IDictionary)resultDict ["data"];
			
						string urlStr = (string)dataDIct ["url"];
			
						WWW urlToGetPic = new WWW (urlStr);
			
						Texture2D texture = new Texture2D (width, height, TextureFormat.DXT1, false);
			
						yield return urlToGetPic;
			
	
						myDP.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
						urlToGetPic.LoadImageIntoTexture (texture);
			
						IsFbImgUpdated = true;
			
				} else {
						// IsFbImgUpdated stays false, so a later loadFBImg broadcast retries.
						print ("Error");
				}
		}
		private void SetTheMgs (string fromName)
		{
				string itemType;
				string requestType=string.Empty;

				// Any value other than the literal "rewardLife" shows "Gold".
				if (itemTypeStr == "rewardLife")
						itemType = "Life";
				else
						itemType = "Gold";

				if (typeOfMailBoxField == TypeOfMailBoxField.reciveField)
						requestType = "sent";
				else if(typeOfMailBoxField == TypeOfMailBoxField.RequestField)
						requestType = "requested";
				// E.g. a received life row gives "<fromName> has sent you a Life".
				msg.text = fromName + " has " + requestType +" you a " + itemType;
		}

		private void SetItemImg (string _id)
		{
			
			// Index 0 is the diamond icon and 1 the life icon; an unmatched id leaves the prefab's
			// sprite.
			if (_id.Equals (MailBoxManagerNew.instance.askForDiamondsID1) || _id.Equals (MailBoxManagerNew.instance.rewardDiamondID)) {
				itemImg.sprite = MailBoxManagerNew.instance.LifediamondsImagesList [0];
			} else if (_id.Equals (MailBoxManagerNew.instance.askForLifeID1) || _id.Equals (MailBoxManagerNew.instance.rewardLifeID)) {
				itemImg.sprite = MailBoxManagerNew.instance.LifediamondsImagesList [1];
			}
		}
		private void FieldItemType (string _id)
		{
				// Ask and reward ids of one family collapse to the reward id, so AcceptReqBtn
				// compares only against reward ids.
				if (_id.Equals (MailBoxManagerNew.instance.askForDiamondsID1) || _id.Equals (MailBoxManagerNew.instance.rewardDiamondID)) {
						itemTypeStr = MailBoxManagerNew.instance.rewardDiamondID;
				} else if (_id.Equals (MailBoxManagerNew.instance.askForLifeID1) || _id.Equals (MailBoxManagerNew.instance.rewardLifeID)) {
						itemTypeStr = MailBoxManagerNew.instance.rewardLifeID;
				}
		
		
		}

}
