using UnityEngine;
using System.Collections;

/// <summary>
/// Animates the player's swaps. A swap that makes no line swaps back and costs nothing, unless
/// forceSwap is set (the Switch booster).
/// </summary>
public class AnimationAssistant : MonoBehaviour
{
	public static AnimationAssistant main;

	public bool forceSwap = false;

	void Awake ()
	{
		main = this;
	}

	/// <summary>
	/// Swaps the chips of two neighbour slots. A swap that goes through costs a move and counts
	/// as an event; two bombs swapped go off together.
	/// </summary>
	public IEnumerator SwapTwoItem (Slot a, Slot b)
	{
		SessionAssistant session = SessionAssistant.main;
		Chip chipA = a.GetChip ();
		Chip chipB = b.GetChip ();
		if (chipA == null || chipB == null)
			yield break;

		session.animate++;
		AudioAssistant.Shot ("Swap");
		chipA.SetSlot (b.GetComponent<SlotForChip> ());
		chipB.SetSlot (a.GetComponent<SlotForChip> ());
		while (chipA.move || chipB.move)
			yield return 0;

		bool bombs = chipA.GetComponent<SimpleChip> () == null && chipB.GetComponent<SimpleChip> () == null;
		if (bombs || forceSwap || session.HasMatch ()) {
			session.MatchingCounter ();
			session.eventCount++;
			session.movesCount--;
			session.lastSwapA = a;
			session.lastSwapB = b;
			AchievmentManager.instance.isFromCombineBomb = bombs;
			if (bombs) {
				chipA.DestroyChip ();
				chipB.DestroyChip ();
			}
			if (TutorialManager.instance != null && TutorialManager.instance.isTutorialOnProgress)
				TutorialManager.instance.Reset ();
		} else {
			AudioAssistant.Shot ("SwapFailed");
			chipA.SetSlot (a.GetComponent<SlotForChip> ());
			chipB.SetSlot (b.GetComponent<SlotForChip> ());
			while (chipA.move || chipB.move)
				yield return 0;
		}
		session.animate--;
	}
}
