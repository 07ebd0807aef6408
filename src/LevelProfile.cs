using System;
using System.Collections;

/// <summary>
/// The design of one level, read from an entry of Resources/LevelDetails.json. main is the level
/// being shown or played.
/// </summary>
[Serializable]
public class LevelProfile
{
	public static LevelProfile main;

	public int level;
	public FieldTarget target = FieldTarget.Score;
	public int width = 7;
	public int height = 7;
	public int chipCount = 4;
	/// <summary>
	/// Moves of a Score, JellyMove or ColorMove level.
	/// </summary>
	public int moveCount;
	/// <summary>
	/// Seconds of a ScoreTimer, JellyTimer or ColorTimer level.
	/// </summary>
	public int timeLimit;
	public int firstStarScore;
	public int secondStarScore;
	public int thirdStarScore;
	/// <summary>
	/// One flag a slot, index x + y * width.
	/// </summary>
	public bool[] jellies = new bool[0];
	/// <summary>
	/// One flag a slot, index x + y * width: a block stands there instead of a chip.
	/// </summary>
	public bool[] blocks = new bool[0];
	/// <summary>
	/// Chip ids of the candy goals, -1 when unused, and how many of each to collect.
	/// </summary>
	public int candy1ID = -1;
	public int candy2ID = -1;
	public int candy3ID = -1;
	public int candy1Count;
	public int candy2Count;
	public int candy3Count;

	public int GetCandy1ID ()
	{
		return candy1ID;
	}

	public int GetCandy2ID ()
	{
		return candy2ID;
	}

	public int GetCandy3ID ()
	{
		return candy3ID;
	}

	public bool IsTimerLevel ()
	{
		return target == FieldTarget.ScoreTimer || target == FieldTarget.JellyTimer || target == FieldTarget.ColorTimer;
	}

	public bool GetJelly (int x, int y)
	{
		int i = x + y * width;
		return i >= 0 && i < jellies.Length && jellies [i];
	}

	/// <summary>
	/// True where a block stands at the start.
	/// </summary>
	public bool GetBlock (int x, int y)
	{
		int i = x + y * width;
		return i >= 0 && i < blocks.Length && blocks [i];
	}

	/// <summary>
	/// Builds a profile from one entry of JsonManager.instance.levelList. "jellies" lists the rows
	/// top row first, '1' where a jelly lies; the optional "blocks" likewise, '1' where a block stands.
	/// </summary>
	public static LevelProfile FromData (IDictionary entry)
	{
		LevelProfile p = new LevelProfile ();
		p.level = Convert.ToInt32 (entry ["level"]);
		p.target = (FieldTarget)Enum.Parse (typeof(FieldTarget), entry ["target"].ToString ());
		p.width = Convert.ToInt32 (entry ["width"]);
		p.height = Convert.ToInt32 (entry ["height"]);
		p.chipCount = Convert.ToInt32 (entry ["chipCount"]);
		p.moveCount = Convert.ToInt32 (entry ["moveCount"]);
		p.timeLimit = Convert.ToInt32 (entry ["timeLimit"]);
		p.firstStarScore = Convert.ToInt32 (entry ["firstStarScore"]);
		p.secondStarScore = Convert.ToInt32 (entry ["secondStarScore"]);
		p.thirdStarScore = Convert.ToInt32 (entry ["thirdStarScore"]);
		p.candy1ID = Convert.ToInt32 (entry ["candy1ID"]);
		p.candy2ID = Convert.ToInt32 (entry ["candy2ID"]);
		p.candy3ID = Convert.ToInt32 (entry ["candy3ID"]);
		p.candy1Count = Convert.ToInt32 (entry ["candy1Count"]);
		p.candy2Count = Convert.ToInt32 (entry ["candy2Count"]);
		p.candy3Count = Convert.ToInt32 (entry ["candy3Count"]);

		p.jellies = p.Flags (entry ["jellies"] as IList);
		p.blocks = p.Flags (entry ["blocks"] as IList);
		return p;
	}

	/// <summary>
	/// One flag a slot from rows listed top row first, '1' where the flag is set; none without rows.
	/// </summary>
	bool[] Flags (IList rows)
	{
		bool[] flags = new bool[width * height];
		if (rows != null) {
			for (int r = 0; r < rows.Count && r < height; r++) {
				string row = rows [r].ToString ();
				int y = height - 1 - r;
				for (int x = 0; x < row.Length && x < width; x++)
					flags [x + y * width] = row [x] == '1';
			}
		}
		return flags;
	}
}
