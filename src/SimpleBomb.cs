using UnityEngine;
using System.Collections;

/// <summary>
/// Bomb made by a match of five or by the Magic Finger: clears the eight slots around it and
/// crushes the jellies under them and under itself.
/// </summary>
public class SimpleBomb : MonoBehaviour
{
	private Chip chip;
	private int birth;
	private bool mMatching;

	/// <summary>
	/// Keeps SessionAssistant.main.matching counted once per bomb, as VertBomb does.
	/// </summary>
	private bool matching
	{
		get {
			return mMatching;
		}
		set {
			if (value == mMatching)
				return;
			mMatching = value;
			if (mMatching)
				SessionAssistant.main.matching++;
			else
				SessionAssistant.main.matching--;
		}
	}

	void OnDestroy ()
	{
		matching = false;
	}

	void Awake ()
	{
		chip = GetComponent<Chip> ();
		chip.chipType = "SimpleBomb";
		birth = SessionAssistant.main.eventCount;

		AudioAssistant.Shot ("CreateBomb");
	}

	IEnumerator DestroyChipFunction ()
	{
		// Like VertBomb, a bomb asked to go off in the event that made it stays on the board.
		if (birth == SessionAssistant.main.eventCount) {
			chip.destroing = false;
			yield break;
		}

		matching = true;

		ParticleEffects.instance.StartSimpleBombPFX (transform.position, chip.id);
		GetComponent<Animation> ().Play ("BombBump");
		AudioAssistant.Shot ("Bomb");
		int sx = chip.parentSlot.slot.x;
		int sy = chip.parentSlot.slot.y;

		chip.ParentRemove ();
		yield return new WaitForSeconds (0.3f);

		FieldAssistant.main.JellyCrush (sx, sy);

		for (int x = sx - 1; x <= sx + 1; x++) {
			for (int y = sy - 1; y <= sy + 1; y++) {
				if (x == sx && y == sy)
					continue;
				Slot s = FieldAssistant.main.GetSlot (x, y);
				if (!s)
					continue;
				FieldAssistant.main.BlockCrush (x, y);
				FieldAssistant.main.JellyCrush (x, y);
				if (s.GetChip ()) {
					s.GetChip ().SetScore (0.5f);
					s.GetChip ().DestroyChip ();
				}
			}
		}

		yield return new WaitForSeconds (0.1f);
		matching = false;

		while (GetComponent<Animation> ().isPlaying)
			yield return 0;

		if (!SessionAssistant.main.isGameEnded && !AchievmentManager.instance.isFromCombineBomb)
			AchievmentManager.instance.DetonatedBomb ();

		Destroy (gameObject);
	}
}
