/*
 * Drives a vertical line bomb on a Chip. On creation it tags the chip and records the session
 * event count; DestroyChipFunction later clears the bomb's column. While it works, it raises
 * SessionAssistant's matching counter. The counter changes through a property that adds or removes
 * one only on a real flag change, and OnDestroy lowers it, keeping the count balanced.
 */
using UnityEngine;
using System.Collections;

public class VertBomb : MonoBehaviour
{
    private Chip chip;
    private int birth;
    private bool mMatching;

    private bool matching
    {
        get
        {
            return mMatching;
        }
        set
        {
            if (value == mMatching)
            {
                return;
            }
            mMatching = value;

            if (mMatching)
            {
                SessionAssistant.main.matching++;
            }
            else
            {
                SessionAssistant.main.matching--;
            }
        }
    }

    void OnDestroy()
    {
        matching = false;
    }

    void Awake()
    {
        chip = GetComponent<Chip>();
        chip.chipType = "VertBomb";
        birth = SessionAssistant.main.eventCount;

        AudioAssistant.Shot("CreateCrossBomb");
    }

    IEnumerator DestroyChipFunction()
    {
        // A bomb asked to explode in the same event it was created in declines: destroing is reset
        // and the coroutine ends, leaving the chip in place.
        if (birth == SessionAssistant.main.eventCount)
        {
            chip.destroing = false;
            yield break;
        }

        matching = true;

        ParticleEffects.instance.StartHorVertPFX(transform.position, chip.id);
        GetComponent<Animation>().Play("CrossBump");
        AudioAssistant.Shot("VertAndHor");
        int sx = chip.parentSlot.slot.x;
        int sy = chip.parentSlot.slot.y;

        chip.ParentRemove();
        yield return new WaitForSeconds(0.3f);

        int fieldHeight = FieldAssistant.main.field.height;

        // Destroying the jelly on the current slot
        FieldAssistant.main.JellyCrush(sx, sy);

        // Destroying the slots in the bomb's column

        for (int j = 0; j < fieldHeight; j++ )
        {
            // The bomb's own slot is skipped in this loop. It only got the jelly crush above, not
            // a block crush or a chip destroy.
            if (j == sy)
            {
                continue;
            }

            Slot s = FieldAssistant.main.GetSlot(sx, j);

            FieldAssistant.main.BlockCrush(sx, j);
            FieldAssistant.main.JellyCrush(sx, j);

            // Blocks and jelly are crushed even where no slot or chip exists. Only chips that are
            // present get half score and are destroyed.
            if (s && s.GetChip())
            {
                s.GetChip().SetScore(0.5f);
                s.GetChip().DestroyChip();
            }
        }


        yield return new WaitForSeconds(0.1f);
        matching = false;

        while (GetComponent<Animation>().isPlaying)
        {
            yield return 0;
        }

        // The detonation is reported only while the game runs and only when the achievement
        // manager's isFromCombineBomb flag is not set.
        if(!SessionAssistant.main.isGameEnded && !AchievmentManager.instance.isFromCombineBomb)
        AchievmentManager.instance.DetonatedBomb();


        Destroy(this.gameObject);
    }
}
