/*
 * Shares two reward slots through static fields: Awake allocates them, callers fill in names and
 * quantities, and GetCount and Reset read and clear the names.
 */
using UnityEngine;

public class PopupsManager : MonoBehaviour
{
    public static string[] rewardNames;
    public static int[] rewardQty;
    public static int levelNumber;

    public static int _case = 0;

    private void Awake()
    {
        rewardNames = new string[2];
        rewardQty = new int[2];
    }

    public void SetCase(int caseNum)
    {
        _case = caseNum;
    }

    /// <summary>
    /// Counts the non-empty names, so it returns 0 after Reset; Awake must have run first.
    /// </summary>
    public static int GetCount()
    {
        int count = 0;
        for (int i = 0; i < 2; i++)
        {
            if (!string.IsNullOrEmpty(rewardNames[i]))
            {
                count += 1;
            }
        }
        return count;
    }

    public void Reset()
    {
        // Only the names are cleared, so quantities keep their old values but no longer count.
        for (int i = 0; i < 2; i++)
        {
            rewardNames[i] = string.Empty;
        }
    }
}
