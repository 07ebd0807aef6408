/*
 * Runs the in-game tutorials. After a one-frame wait it takes the table of completed tutorial
 * kinds from DataManager; CheckForTutorial then searches SessionAssistant's available moves for
 * one suited to the first untaught kind in a fixed order, records that kind as done, shows its
 * instruction and loops a hand sprite between the move's two slots. Subscribers to tutorialAction
 * hear when tutorial mode turns on or off, and Reset hides everything and allows the next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the methods below reach this object through it.
	/// </summary>
	public static TutorialManager instance;
	public delegate void TutorialMode(bool val);
	/// <summary>
	/// Raised directly by DoTutorialAction and Reset, so a subscriber must be attached before
	/// either runs; invoking an event with no handlers throws NullReferenceException.
	/// </summary>
	public static event TutorialMode tutorialAction;


	public GameObject handObj, tutorialInstrObj, disableFieldTopBar;
	/// <summary>
	/// Move being shown; Swipe_Animation reads it to pick the swipe direction, and it is set to
	/// null for the bomb-match tutorial.
	/// </summary>
	public SessionAssistant.Move move_Best;

	public Text tutorialInstrTxt;

	/// <summary>
	/// isTutorialOnProgress stays true from the start of a tutorial until Reset, blocking further
	/// checks.
	/// </summary>
	public bool isItTutorialMode, canCallTutorialMode, IsTutorialAvailable, isTutorialOnProgress;

	[HideInInspector]
	public string TUTORIAL_COMPLETED_STATUS = "TUTORIAL_COMPLETED";


	/// <summary>
	/// CheckForTutorial sets the COMBO_3, COMBO_4, COMBO_WITHBOMB, BOMBS_COMBO and JELLIES flags
	/// when those tutorials start; Reset leaves them as they are.
	/// </summary>
	public bool TBOMBbool = false, CBOMBbool = false, COMBO_3bool = false, COMBO_4bool = false, POWERUPbool = false, JELLIESbool = false, COMBO_WITHBOMBbool = false, BOMBS_COMBOBbool = false;


	[HideInInspector]
	public string	COMBO_3 = "COMBO_3",
					COMBO_4 = "COMBO_4",
					COMBO_5 = "COMBO_5",
					POWERUP = "POWERUP",
					JELLIES = "JELLIES",
					COMBO_WITHBOMB = "COMBO_WITHBOMB",
					BOMBS_COMBO = "BOMBS_COMBO";

	/// <summary>
	/// Keys are tutorial kinds with TUTORIAL_COMPLETED_STATUS as value; a kind counts as done as
	/// soon as its key exists.
	/// </summary>
	public Dictionary<string,string> completedTutorials_Dict = new Dictionary<string,string>();

	/// <summary>
	/// Slot coordinates of the move being shown; Reset sets all four to 0.
	/// </summary>
	public int fromX,fromY,toX,toY;

	private GameObject fromObj, toObj;
	private GameObject handClone;

    void Awake(){
		instance = this;	
	}


	// Use this for initialization
	void Start () {
		StartCoroutine ("DelayForLoad");
	}

	/// <summary>
	/// Waits one frame, so that every Start (DataManager's loads the saves) has run, then takes the
	/// completed-tutorial table and leaves tutorial mode when every kind is done.
	/// </summary>
	IEnumerator DelayForLoad(){
		yield return null;

		completedTutorials_Dict = DataManager.instance.Tutorial_Main;
		if (IsTutorialFinished ()) {
			isItTutorialMode = false;
		}
	}

	public void DoTutorialAction(bool val){
		// Handlers run before the mode flag changes and before the hand animation starts.
		tutorialAction (val);

		isItTutorialMode = val;
		Swipe_Animation ();
	}

	public void Reset(){
		// Called with true here, while starting a tutorial calls it with false.
		SessionAssistant.main.RestartHintAndShuffle (true);


		isTutorialOnProgress = false;
		EnableTutorialInstr (false);
		IsTutorialAvailable = false;
        tutorialAction(false);
        canCallTutorialMode = true;

		StopAnimation ();

		fromX = 0;
		fromY = 0;
		toX = 0;
		toY = 0;

		// When every kind is done, this overrides the canCallTutorialMode set above, so the mode
		// stays off.
		if (IsTutorialFinished ()) {
			canCallTutorialMode = false;
			isItTutorialMode = false;
			IsTutorialAvailable = false;
		}



	}

	/// <summary>
	/// Needs six keys: every kind key except POWERUP.
	/// </summary>
	bool IsTutorialFinished(){
		if (completedTutorials_Dict.ContainsKey (COMBO_5) && 
			completedTutorials_Dict.ContainsKey (COMBO_4) && 
			completedTutorials_Dict.ContainsKey (COMBO_3) &&
			completedTutorials_Dict.ContainsKey (JELLIES) &&
			completedTutorials_Dict.ContainsKey (COMBO_WITHBOMB) &&
			completedTutorials_Dict.ContainsKey (BOMBS_COMBO) 
			) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Walks the cells of the match line on each flagged axis, skipping the pivot cell, and finds
	/// slots by the name Slot_{x}x{y}. For a horizontal solution at x 4, y 3 with negH 1 and posH
	/// 2, it checks Slot_3x3, Slot_5x3 and Slot_6x3; any Jelly child makes it true.
	/// </summary>
	private bool isJellyAvailable(SessionAssistant.Move bestMove){

		if (bestMove.solution == null) {
			return false;
		}

		//Check Horizontal
		bool retVal = false;
		if (bestMove.solution.h) {
			for (int x = bestMove.solution.x-bestMove.solution.negH; x <= bestMove.solution.x+bestMove.solution.posH; x++) {
				if (x != bestMove.solution.x) {
					GameObject o = GameObject.Find ("Slot_" + x + "x" + bestMove.solution.y);
					if (o != null && o.GetComponentInChildren<Jelly>() != null) {
						retVal = true;
					}
				}
			}
		}

		//Check Vertical
		if (bestMove.solution.v) {
			for (int y = bestMove.solution.y-bestMove.solution.negV; y <= bestMove.solution.y+bestMove.solution.posV; y++) {
				if (y != bestMove.solution.y) {
					GameObject o = GameObject.Find ("Slot_" + bestMove.solution.x + "x" + y);
					if (o != null && o.GetComponentInChildren<Jelly>() != null) {
						retVal = true;
					}
				}
			}	
		}

		return retVal;
	}

	/// <summary>
	/// Picks one move from FindMoves by Type; an empty list or an unknown Type gives null.
	/// NormalMatch takes the first move whose solution count equals count, then the last one whose
	/// potencial also equals count. NormalMatch_WithBomb takes the highest potencial among such
	/// moves, keeping the earlier on ties, and drops it below 8. BombMatch takes the highest
	/// potencial among moves without a solution and JellyMatch the first move touching a jelly;
	/// both ignore count.
	/// </summary>
	private SessionAssistant.Move GetBestMove(int count, string Type){

		List<SessionAssistant.Move> moves = SessionAssistant.main.FindMoves();
		SessionAssistant.Move bestMove = null;
		bool firstItr = true;

		switch (Type) {

		case "NormalMatch":

			if (moves.Count > 0) {
				foreach (var m in moves) {
					if (m.solution != null && m.solution.count == count) {
						if (firstItr) {
							bestMove = m;
							firstItr = false;
						}
						// Example with count 3: moves of potencial 4, 3 and 3 give the third one,
						// since each later equal potencial replaces the pick.
						if (m.potencial == count) {
							bestMove = m;
						}
					}
				}
			}

			break;

		case "NormalMatch_WithBomb":

			if (moves.Count > 0) {
				foreach (var m in moves) {
					if (m.solution != null && m.solution.count == count) {
						if (firstItr) {
							bestMove = m;
							firstItr = false;
						}
						if (m.potencial > bestMove.potencial) {
							bestMove = m;
						}
					}
				}
				if (bestMove != null && bestMove.potencial < 8) {
					bestMove = null;
				}
			}
			break;

		case "BombMatch":

			if (moves.Count > 0) {
				foreach (var m in moves) {
					if (m.solution == null) {
						if (firstItr) {
							bestMove = m;
							firstItr = false;
						}
						if (m.potencial > bestMove.potencial) {
							bestMove = m;
						}
					}
				}
			}

			break;

		case "JellyMatch":

			if (moves.Count > 0) {
				foreach (var m in moves) {
					if (isJellyAvailable (m)) {
						bestMove = m;
						break;
					}
				}
			}
			break;
		}
		return bestMove;
	}

	IEnumerator Delay(){
		yield return new WaitForSeconds (1f);
	}

	public void CheckForTutorial(){

		// Kinds are tried in this order: COMBO_3, COMBO_WITHBOMB with counts 5, then 4, then 3,
		// BOMBS_COMBO, COMBO_4, JELLIES, COMBO_5; the first hit returns. Each hit stores the move,
		// saves the kind as done at once, before the player makes the move, shows its text, raises
		// tutorialAction and starts the hand.
		SessionAssistant.Move move = null;

		// No new tutorial while one is showing, outside tutorial mode or outside a game.
		if (isTutorialOnProgress || !isItTutorialMode || !isInGame) {
			return;
		}

		// Goes on only when at least one of the three SessionAssistant checks is true.
		if (!(SessionAssistant.main.CanIGravity () ||
			SessionAssistant.main.CanIMatch () ||
			SessionAssistant.main.CanIAnimate ())) {
			return;
		}

		//Convert and convert w/ new, and others
		if (!IsCompletedTutorial (COMBO_3)) {
			move = null;
			move = GetBestMove (3,"NormalMatch");
			if (move != null) {

				isTutorialOnProgress = true;
				move_Best = move;
				TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
				TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

				IsTutorialAvailable = true;
				EnableTutorialInstr (true, COMBO_3);
				AddToDict (COMBO_3);
				TutorialManager.instance.DoTutorialAction (true);
				COMBO_3bool = true;
				SessionAssistant.main.RestartHintAndShuffle (false);
				return;
			}
		}
		
		//Combo With bomb
		if (!IsCompletedTutorial (COMBO_WITHBOMB) && move == null) {
			move = null;
			move = GetBestMove (5,"NormalMatch_WithBomb");
			if (move != null) {

				isTutorialOnProgress = true;
				move_Best = move;
				TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
				TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

				IsTutorialAvailable = true;
				EnableTutorialInstr (true, COMBO_WITHBOMB);
				AddToDict (COMBO_WITHBOMB);
				TutorialManager.instance.DoTutorialAction (true);
				COMBO_WITHBOMBbool = true;
				SessionAssistant.main.RestartHintAndShuffle (false);
				return;

			}
			else {
				move = null;
				move = GetBestMove (4,"NormalMatch_WithBomb");
				if (move != null) {

					isTutorialOnProgress = true;
					move_Best = move;
					TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
					TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

					IsTutorialAvailable = true;
					EnableTutorialInstr (true, COMBO_WITHBOMB);
					AddToDict (COMBO_WITHBOMB);
					TutorialManager.instance.DoTutorialAction (true);
					COMBO_WITHBOMBbool = true;
					SessionAssistant.main.RestartHintAndShuffle (false);
					return;

				} else {
					move = null;
					move = GetBestMove (3,"NormalMatch_WithBomb");
					if (move != null) {

						isTutorialOnProgress = true;
						move_Best = move;
						TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
						TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

						IsTutorialAvailable = true;
						EnableTutorialInstr (true, COMBO_WITHBOMB);
						AddToDict (COMBO_WITHBOMB);
						TutorialManager.instance.DoTutorialAction (true);
						COMBO_WITHBOMBbool = true;
						SessionAssistant.main.RestartHintAndShuffle (false);
						return;

					}
				}
					
				
			}
		}

		//Convert and combine w/ bombs
		if (!IsCompletedTutorial (BOMBS_COMBO) && move == null) {
			move = null;
			move = GetBestMove (5,"BombMatch");
			if (move != null) {

				isTutorialOnProgress = true;
				// Bomb moves have no solution, so move_Best stays null and the hand goes from the
				// from slot to the to slot as given.
				move_Best = null;
				TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
				TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

				IsTutorialAvailable = true;
				EnableTutorialInstr (true, BOMBS_COMBO);
				AddToDict (BOMBS_COMBO);
				TutorialManager.instance.DoTutorialAction (true);
				BOMBS_COMBOBbool = true;
				SessionAssistant.main.RestartHintAndShuffle (false);
				return;
			}
		}


		//Convert and convert w/ new, and others
		if (!IsCompletedTutorial (COMBO_4) && move == null) {
			move = null;
			move = GetBestMove (4,"NormalMatch");
			if (move != null) {

				isTutorialOnProgress = true;
				move_Best = move;
				TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
				TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

				IsTutorialAvailable = true;
				EnableTutorialInstr (true, COMBO_4);
				AddToDict (COMBO_4);
				TutorialManager.instance.DoTutorialAction (true);
				COMBO_4bool = true;
				SessionAssistant.main.RestartHintAndShuffle (false);
				return;

			}
		}
	


		//Combine w/ jelly
		if (!IsCompletedTutorial (JELLIES) && move == null) {
			move = null;
			// isJellyAvailable returns false for moves without a solution, so move.solution is set
			// below; the filter then keeps only solutions lying along a single axis.
			move = GetBestMove (5,"JellyMatch");
			if (move != null) {
				//Filtering solution...
				if ((!move.solution.v && move.solution.h) || (move.solution.v && !move.solution.h)) {
					isTutorialOnProgress = true;
					move_Best = move;
					TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
					TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

					IsTutorialAvailable = true;
					EnableTutorialInstr (true, JELLIES);
					AddToDict (JELLIES);
					TutorialManager.instance.DoTutorialAction (true);
					JELLIESbool = true;
					SessionAssistant.main.RestartHintAndShuffle (false);
					return;
				} 
			}
		}

		//Convert and create w/ new, and others
		if (!IsCompletedTutorial (COMBO_5)) {
			move = null;
			move = GetBestMove (5,"NormalMatch");
			if (move != null) {
				//Filtering solution...
				if ((!move.solution.v && move.solution.h) || (move.solution.v && !move.solution.h)) {
					isTutorialOnProgress = true;
					move_Best = move;
					TutorialManager.instance.fromX = move.fromX;	TutorialManager.instance.fromY = move.fromY;
					TutorialManager.instance.toX = move.toX; TutorialManager.instance.toY = move.toY;

					IsTutorialAvailable = true;
					EnableTutorialInstr (true, COMBO_5);
					AddToDict (COMBO_5);
					UnityEngine.Debug.Log ("5 Solution available");
					TutorialManager.instance.DoTutorialAction (true);
					SessionAssistant.main.RestartHintAndShuffle (false);
					return;
				} 
			}
		}

	}

	/// <summary>
	/// The hand is created before the slots are checked; if Slots or either slot is missing it
	/// stays unparented and still, and StopAnimation removes it later. With move_Best set, the hand
	/// runs from the non-pivot cell onto the solution pivot: pivot (2,3), from (2,3), to (2,4)
	/// swaps to run (2,4) to (2,3); when neither cell is the pivot, the second test wins and also
	/// swaps.
	/// </summary>
	public void Swipe_Animation(){
		handClone = Instantiate (handObj, Vector2.one,Quaternion.identity);
		GameObject slots = GameObject.Find ("Slots");

		fromObj = GameObject.Find ("Slot_" + instance.fromX + "x" + instance.fromY);
		toObj = GameObject.Find ("Slot_" + instance.toX + "x" + instance.toY);

		if (move_Best != null) {
			
			if (move_Best.fromX != move_Best.solution.x || move_Best.fromY != move_Best.solution.y) {
				fromObj = GameObject.Find ("Slot_" + instance.fromX + "x" + instance.fromY);
				toObj = GameObject.Find ("Slot_" + instance.toX + "x" + instance.toY);
			} 
			if (move_Best.toX != move_Best.solution.x || move_Best.toY != move_Best.solution.y) {
				fromObj = GameObject.Find ("Slot_" + instance.toX + "x" + instance.toY);
				toObj = GameObject.Find ("Slot_" + instance.fromX + "x" + instance.fromY);
			}
		} else {
			fromObj = GameObject.Find ("Slot_" + instance.fromX + "x" + instance.fromY);
			toObj = GameObject.Find ("Slot_" + instance.toX + "x" + instance.toY);
		}

		if (slots != null && fromObj != null && toObj != null) {
			// Assigning transform.parent keeps the world position; the 0.3 scale is then set
			// relative to Slots.
			handClone.transform.parent = slots.transform;
			handClone.transform.localScale = new Vector3 (0.3f, 0.3f, 0.3f);
			SwipeAnim ();
		}
	}

	void SwipeAnim(){
		handClone.transform.position = new Vector3 (fromObj.transform.position.x, fromObj.transform.position.y, fromObj.transform.position.z);
		Vector3 targetPos = new Vector3(toObj.transform.position.x, toObj.transform.position.y, toObj.transform.position.z);
		// Each run lasts 1 second and, on completion, calls SwipeAnim again, which snaps the hand
		// back to the start, so the swipe loops until StopAnimation.
		LeanTween.moveLocal(handClone, targetPos, 1).setEase(LeanTweenType.easeInOutSine).setOnComplete(SwipeAnim);
	}

	public void StopAnimation(){
		if (handClone != null) {
			// Cancelling first ends the looping tween before the clone is destroyed.
			LeanTween.cancel (handClone);
			Destroy (handClone);
		}

	}

	/// <summary>
	/// Duplicate keys are skipped without saving; a new key is saved to DataManager's tutorial data
	/// at once.
	/// </summary>
	void AddToDict(string Key){
		if (!completedTutorials_Dict.ContainsKey (Key)) {
			completedTutorials_Dict.Add (Key, TUTORIAL_COMPLETED_STATUS);
			DataManager.instance.SaveData (DataManager.TypeOfData.TutorialData);
		}
	}

	bool IsCompletedTutorial(string Key){
		if (completedTutorials_Dict.ContainsKey (Key)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// CheckForTutorial does nothing while this is false.
	/// </summary>
	public bool isInGame = true;
	public void EnablePowerUpTutorial(){
		SessionAssistant.main.IscontrollerEnabled = false;
	}

	void EnableTutorialInstr(bool val, string type){

		tutorialInstrTxt.text = GetTutorialInstrText (type);
		tutorialInstrObj.SetActive (val);
		disableFieldTopBar.SetActive (val);

	}

	/// <summary>
	/// Hides the instruction and the top-bar cover without changing the text; Reset uses this form.
	/// </summary>
	void EnableTutorialInstr(bool val){
		tutorialInstrObj.SetActive (val);
		disableFieldTopBar.SetActive (val);
	}

	/// <summary>
	/// Unknown kinds give null; CBOMB has text but is not among the kind keys above.
	/// </summary>
	string GetTutorialInstrText(string type){
		
		switch (type) {

		case "COMBO_3":
			return "Swipe this candy to match 3 of the same!";

		case "COMBO_4":
			return "Match 4 candies to get a special candy!";

		case "COMBO_5":
			return "Match 5 candies to get a special candy!";

		case "CBOMB":
			return "Match 5 candies to get a Color Bomb!";

		case "JELLIES":
			return "Swipe candy to make a match and break the jelly in it!";

		case "COMBO_WITHBOMB":
			return "Swipe candy bomb to match it with its representing color candies to make it explode!";

		case "BOMBS_COMBO":
			return "Match the bombs to make a crazy blast!";

		default :
			return null;
		}
	}

}
