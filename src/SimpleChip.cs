/*
 * When cleared, the chip raises the shared matching count, leaves its slot, lowers any candy goal
 * counters its id matches, shrinks to nothing over 0.2 seconds and destroys itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A plain coloured chip. Cleared, it counts toward the level's candy goals, shrinks away and is
/// destroyed.
/// </summary>
[RequireComponent(typeof(Chip))]
public class SimpleChip : MonoBehaviour
{
	Chip chip;
	bool mMatching;

	/// <summary>
	/// Keeps SessionAssistant.main.matching raised once while the chip is being cleared.
	/// </summary>
	bool matching
	{
		get {
			return mMatching;
		}
		set {
			// Repeated sets are ignored, so each clear moves the shared counter by exactly one.
			if (value == mMatching)
				return;
			mMatching = value;
			if (mMatching)
				SessionAssistant.main.matching++;
			else
				SessionAssistant.main.matching--;
		}
	}

	void Awake ()
	{
		chip = GetComponent<Chip> ();
		chip.chipType = "SimpleChip";
	}

	void OnDestroy ()
	{
		// Releases the count if the object is destroyed mid-shrink.
		matching = false;
	}

	IEnumerator DestroyChipFunction ()
	{
		matching = true;
		chip.ParentRemove ();
		CountCandy ();

		ParticleEffects pfx = ParticleEffects.instance;
		if (pfx != null && chip.id < pfx.simpleChipParticleFX.Count)
			pfx.StartSimplePfx (transform.position, chip.id);
		AudioAssistant.Shot ("ChipCrush");

		float t = 0;
		while (t < 0.2f) {
			t += Time.deltaTime;
			// At t = 0.1 the scale is 0.5; Max keeps the last frame's overshoot at 0.
			transform.localScale = Vector3.one * Mathf.Max (0f, 1f - t / 0.2f);
			yield return 0;
		}

		matching = false;
		Destroy (gameObject);
	}

	void CountCandy ()
	{
		SessionAssistant session = SessionAssistant.main;
		LevelProfile profile = LevelProfile.main;
		if (session.isGameEnded || profile == null)
			return;
		// An id matching several goals lowers each, and no counter drops below zero.
		if (chip.id == profile.candy1ID && session._candy1Count > 0)
			session._candy1Count--;
		if (chip.id == profile.candy2ID && session._candy2Count > 0)
			session._candy2Count--;
		if (chip.id == profile.candy3ID && session._candy3Count > 0)
			session._candy3Count--;
	}
}
