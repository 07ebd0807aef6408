using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The session of one level: runs matching, gravity and refill until the board is still, keeps
/// score, moves and time, ends the level as won or lost, shuffles a board without moves and shows
/// the idle hint.
/// </summary>
public class SessionAssistant : MonoBehaviour
{
	public static SessionAssistant main;

	/// <summary>
	/// A swap of two neighbour chips that makes a line; fromX/fromY moves to toX/toY. A swap of two
	/// bombs has no solution.
	/// </summary>
	public class Move
	{
		public int fromX;
		public int fromY;
		public int toX;
		public int toY;
		public Solution solution;
		/// <summary>
		/// How many chips the move would clear, bombs' blasts included.
		/// </summary>
		public int potencial;
	}

	/// <summary>
	/// A line made on slot (x, y): negH/posH/negV/posV same-colour chips left, right, below and
	/// above; h/v when the row/column line is three or longer; count the chips it clears.
	/// </summary>
	public class Solution
	{
		public int x;
		public int y;
		public bool h;
		public bool v;
		public int count;
		public int negH;
		public int posH;
		public int negV;
		public int posV;
	}

	public int score;
	public int movesCount;
	public float timeLeft;
	/// <summary>
	/// Counts the swaps made; a bomb made during the current one does not go off in it.
	/// </summary>
	public int eventCount;
	/// <summary>
	/// Running swaps and booster animations, chips being cleared, chips travelling to their slot.
	/// </summary>
	public int animate;
	public int matching;
	public int gravity;

	public bool isPlaying;
	public bool isPaused;
	public bool isGameEnded = true;
	public bool IscontrollerEnabled = true;
	public FieldTarget currentType;

	public bool canShowRevive;
	public int reviveGoldCounter = 10;
	public bool isInReviveMode;
	public bool isPlayerFromRevive;
	public bool fromRevive;
	public bool fromPause;
	public bool fromLevelDis;

	public bool updateJellyCount;
	/// <summary>
	/// Candies still to collect of each goal.
	/// </summary>
	public int _candy1Count;
	public int _candy2Count;
	public int _candy3Count;

	/// <summary>
	/// Seconds of stillness before the hint shows.
	/// </summary>
	public float hintDelay = 5f;

	/// <summary>
	/// The two slots of the last swap: a bomb made by it appears on one of them.
	/// </summary>
	[HideInInspector]
	public Slot lastSwapA, lastSwapB;

	int reviveGoldPrice;
	/// <summary>
	/// Matching rounds since the last move: a chip scores this many times its score.
	/// </summary>
	int combo;
	/// <summary>
	/// The board changed since it was last found without lines and holes.
	/// </summary>
	bool dirty;
	bool hintAndShuffle = true;
	bool idleSeen;
	float idleTime;
	bool hinted;
	bool noMoves;
	bool buildingShown;
	bool unlockPending;

	void Awake ()
	{
		main = this;
		reviveGoldPrice = reviveGoldCounter;
	}

	void Update ()
	{
		// The clock runs while playing, not paused by the pause popup.
		if (isPlaying && !isGameEnded && IsTimer (currentType) && !isPaused) {
			timeLeft = Mathf.Max (0f, timeLeft - Time.deltaTime);
		}
	}

	#region Start and state

	/// <summary>
	/// Starts playing the board FieldAssistant has just built for profile.
	/// </summary>
	public void StartSession (LevelProfile profile)
	{
		StopAllCoroutines ();
		currentType = profile.target;
		score = 0;
		eventCount = 0;
		combo = 0;
		movesCount = IsTimer (profile.target) ? 0 : profile.moveCount;
		timeLeft = IsTimer (profile.target) ? profile.timeLimit : 0;
		_candy1Count = profile.candy1ID == -1 ? 0 : profile.candy1Count;
		_candy2Count = profile.candy2ID == -1 ? 0 : profile.candy2Count;
		_candy3Count = profile.candy3ID == -1 ? 0 : profile.candy3Count;
		updateJellyCount = profile.target == FieldTarget.JellyMove || profile.target == FieldTarget.JellyTimer;
		isGameEnded = false;
		isPlaying = false;
		isPaused = false;
		canShowRevive = false;
		isInReviveMode = false;
		isPlayerFromRevive = false;
		reviveGoldCounter = reviveGoldPrice;
		hintAndShuffle = true;
		dirty = true;
		lastSwapA = null;
		lastSwapB = null;
		// A level left midway (quit, skip) leaves its tutorial step open; it ends on the new board.
		EndTutorialStep ();

		// Per-level achievement state; the flags are set once a level is counted and start over
		// with each level.
		AchievmentManager am = AchievmentManager.instance;
		am.ResetPowerUpLevelsAndBomb ();
		am.ResetTempJellyBlockCount ();
		// The level's jellies: a win adds them all to the jellies destroyed, a loss those that
		// are no longer left (AddLoseMatchJellyBlock).
		for (int i = FindObjectsOfType (typeof(Jelly)).Length; i > 0; i--)
			am.CountJelly ();
		am.isFromReviveGame = false;
		am.isFromCombineBomb = false;
		am.isPlayedAlready = false;
		am.isWinning = true;
		am.isDifferntlevel = true;

		BoosterManager.instance.SetPowerupButtons ();
		AnalyticsEvents.instance.LevelAEvents (profile.level);

		StartCoroutine (Session (true));
	}

	/// <summary>
	/// Play goes on: swaps allowed and the board still.
	/// </summary>
	public bool CanIWait ()
	{
		return isPlaying && animate == 0 && matching == 0 && gravity == 0 && !dirty;
	}

	public bool CanIGravity ()
	{
		return isPlaying && animate == 0 && matching == 0;
	}

	public bool CanIMatch ()
	{
		return isPlaying && animate == 0 && matching == 0 && gravity == 0;
	}

	public bool CanIAnimate ()
	{
		return animate == 0 && matching == 0 && gravity == 0;
	}

	/// <summary>
	/// A new action on the board (a swap or a booster): matches made from here score from the
	/// first combo step again, and the idle hint waits anew.
	/// </summary>
	public void MatchingCounter ()
	{
		combo = 0;
		dirty = true;
		idleSeen = false;
	}

	/// <summary>
	/// Score multiplier of the current matching round.
	/// </summary>
	public int GetCombo ()
	{
		return Mathf.Max (1, combo);
	}

	/// <summary>
	/// Moves left on a move level, seconds left on a timer level.
	/// </summary>
	public bool HasLimitLeft ()
	{
		return IsTimer (currentType) ? timeLeft > 0 : movesCount > 0;
	}

	/// <summary>
	/// false pauses the idle hint and the automatic shuffle of a board without moves, true resumes
	/// them.
	/// </summary>
	public void RestartHintAndShuffle (bool on)
	{
		hintAndShuffle = on;
		idleSeen = false;
	}

	static bool IsTimer (FieldTarget target)
	{
		return target == FieldTarget.ScoreTimer || target == FieldTarget.JellyTimer || target == FieldTarget.ColorTimer;
	}

	#endregion

	#region Session loop

	IEnumerator Session (bool fresh)
	{
		if (fresh) {
			yield return 0;
			// The chips of a board removed last frame are gone now, and their counts with them.
			animate = 0;
			matching = 0;
			gravity = 0;
		}
		isPlaying = true;
		idleSeen = false;

		while (!isGameEnded) {
			if (CanIMatch () && Matching ()) {
				dirty = true;
				idleSeen = false;
				yield return 0;
				continue;
			}
			if (CanIGravity () && Gravity ()) {
				dirty = true;
				idleSeen = false;
				yield return 0;
				continue;
			}
			if (CanIMatch ())
				dirty = false;
			if (CanIWait ()) {
				if (IsGoalReached ()) {
					StartCoroutine (Win ());
					yield break;
				}
				if (!HasLimitLeft ()) {
					if ((currentType == FieldTarget.Score || currentType == FieldTarget.ScoreTimer) && score >= LevelProfile.main.firstStarScore)
						StartCoroutine (Win ());
					else
						StartCoroutine (Lose ());
					yield break;
				}
				if (!idleSeen) {
					idleSeen = true;
					idleTime = 0;
					hinted = false;
					noMoves = FindMoves ().Count == 0;
					if (TutorialManager.instance != null)
						TutorialManager.instance.CheckForTutorial ();
				}
				if (hintAndShuffle) {
					if (noMoves) {
						yield return StartCoroutine (Shuffle (false));
						idleSeen = false;
						continue;
					}
					idleTime += Time.deltaTime;
					if (!hinted && idleTime > hintDelay) {
						hinted = true;
						ShowHint ();
					}
				}
			} else {
				idleSeen = false;
			}
			yield return 0;
		}
	}

	bool IsGoalReached ()
	{
		switch (currentType) {
		case FieldTarget.JellyMove:
		case FieldTarget.JellyTimer:
			return FindObjectsOfType (typeof(Jelly)).Length == 0;
		case FieldTarget.ColorMove:
		case FieldTarget.ColorTimer:
			return _candy1Count <= 0 && _candy2Count <= 0 && _candy3Count <= 0;
		}
		return false;
	}

	/// <summary>
	/// Clears every line of three or more on the board and crushes the blocks beside it. A group of
	/// four leaves a VertBomb, of five or more a SimpleBomb, on the swapped slot when it is in the
	/// group, else on a plain chip of the group from its middle on.
	/// </summary>
	bool Matching ()
	{
		int[,] ids;
		int[,] kinds;
		Snapshot (out ids, out kinds);
		int w = ids.GetLength (0);
		List<List<int>> groups = FindGroups (ids);
		// A bomb made in this event refuses to go off, so a line of nothing but such bombs stays
		// until the next swap; it would otherwise be matched again every frame.
		groups.RemoveAll (g => g.TrueForAll (c => kinds [c % w, c / w] != 0 &&
			FieldAssistant.main.GetSlot (c % w, c / w).GetChip ().birth == eventCount));
		if (groups.Count == 0)
			return false;

		combo++;
		AudioAssistant.Shot ("Match");
		foreach (List<int> group in groups) {
			int bombCell = -1;
			if (group.Count >= 4) {
				foreach (Slot s in new Slot[] { lastSwapA, lastSwapB }) {
					if (s != null && group.Contains (s.x + s.y * w) && kinds [s.x, s.y] == 0) {
						bombCell = s.x + s.y * w;
						break;
					}
				}
				for (int i = 0; bombCell < 0 && i < group.Count; i++) {
					int c = group [(i + group.Count / 2) % group.Count];
					if (kinds [c % w, c / w] == 0)
						bombCell = c;
				}
			}

			foreach (int c in group) {
				int x = c % w;
				int y = c / w;
				Chip chip = FieldAssistant.main.GetSlot (x, y).GetChip ();
				FieldAssistant.main.BlockCrush (x, y, true);
				FieldAssistant.main.JellyCrush (x, y);
				chip.SetScore (1f);
				if (c != bombCell)
					chip.DestroyChip ();
			}

			if (bombCell >= 0) {
				Powerup powerup = group.Count >= 5 ? Powerup.SimpleBomb : Powerup.VertBomb;
				FieldAssistant.main.AddPowerup (bombCell % w, bombCell / w, powerup);
				AchievmentManager.instance.CheckForBombSpawn (powerup.ToString ());
			}
		}
		return true;
	}

	/// <summary>
	/// Chips fall into the empty slots below them, never through a block, and new chips drop into
	/// the empty top of each run of slots (under the top edge or under a block) from just above it.
	/// </summary>
	bool Gravity ()
	{
		LevelProfile field = FieldAssistant.main.field;
		if (field == null || FieldAssistant.main.GetSlot (0, 0) == null)
			return false;
		bool moved = false;

		for (int x = 0; x < field.width; x++) {
			for (int y = 0; y < field.height; y++) {
				Slot slot = FieldAssistant.main.GetSlot (x, y);
				if (slot.GetChip () != null || FieldAssistant.main.GetBlock (x, y))
					continue;
				int y2 = y + 1;
				while (y2 < field.height && !FieldAssistant.main.GetBlock (x, y2) && FieldAssistant.main.GetSlot (x, y2).GetChip () == null)
					y2++;
				Chip above = y2 < field.height ? FieldAssistant.main.GetSlot (x, y2).GetChip () : null;
				if (above != null)
					above.SetSlot (slot.GetComponent<SlotForChip> ());
				// Nothing left above up to a block or the top edge: new chips fill y to y2 - 1 from just above.
				for (int n = y; above == null && n < y2; n++)
					FieldAssistant.main.GetNewSimpleChip (x, n, new Vector3 (x, n + y2 - y, 0), Random.Range (0, field.chipCount));
				moved = true;
			}
		}
		return moved;
	}

	void ShowHint ()
	{
		List<Move> moves = FindMoves ();
		if (moves.Count == 0)
			return;
		Move move = moves [Random.Range (0, moves.Count)];
		foreach (Slot s in new Slot[] { FieldAssistant.main.GetSlot (move.fromX, move.fromY), FieldAssistant.main.GetSlot (move.toX, move.toY) }) {
			if (s != null && s.GetChip () != null)
				s.GetChip ().GetComponent<Animation> ().Play ("ChipHint");
		}
	}

	#endregion

	#region Board analysis

	/// <summary>
	/// Colour ids of the board (-1 where no chip stands) and kinds (0 SimpleChip, 1 VertBomb,
	/// 2 SimpleBomb).
	/// </summary>
	void Snapshot (out int[,] ids, out int[,] kinds)
	{
		LevelProfile field = FieldAssistant.main.field;
		int w = field != null ? field.width : 0;
		int h = field != null ? field.height : 0;
		ids = new int[w, h];
		kinds = new int[w, h];
		for (int x = 0; x < w; x++) {
			for (int y = 0; y < h; y++) {
				Slot s = FieldAssistant.main.GetSlot (x, y);
				Chip chip = s != null ? s.GetChip () : null;
				ids [x, y] = chip != null ? chip.id : -1;
				kinds [x, y] = chip == null ? 0 : chip.chipType == "VertBomb" ? 1 : chip.chipType == "SimpleBomb" ? 2 : 0;
			}
		}
	}

	/// <summary>
	/// Lines of three or more, joined where a row line and a column line share a chip. Each group
	/// holds cell indexes x + y * width.
	/// </summary>
	static List<List<int>> FindGroups (int[,] ids)
	{
		int w = ids.GetLength (0);
		int h = ids.GetLength (1);
		List<List<int>> runs = new List<List<int>> ();
		int[] hRun = new int[w * h];
		int[] vRun = new int[w * h];
		for (int i = 0; i < w * h; i++) {
			hRun [i] = -1;
			vRun [i] = -1;
		}

		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w;) {
				int e = x;
				while (ids [x, y] >= 0 && e + 1 < w && ids [e + 1, y] == ids [x, y])
					e++;
				if (ids [x, y] >= 0 && e - x >= 2) {
					List<int> run = new List<int> ();
					for (int i = x; i <= e; i++) {
						run.Add (i + y * w);
						hRun [i + y * w] = runs.Count;
					}
					runs.Add (run);
				}
				x = e + 1;
			}
		}
		for (int x = 0; x < w; x++) {
			for (int y = 0; y < h;) {
				int e = y;
				while (ids [x, y] >= 0 && e + 1 < h && ids [x, e + 1] == ids [x, y])
					e++;
				if (ids [x, y] >= 0 && e - y >= 2) {
					List<int> run = new List<int> ();
					for (int i = y; i <= e; i++) {
						run.Add (x + i * w);
						vRun [x + i * w] = runs.Count;
					}
					runs.Add (run);
				}
				y = e + 1;
			}
		}

		// Joins crossing runs (L and T shapes) into one group.
		int[] root = new int[runs.Count];
		for (int i = 0; i < root.Length; i++)
			root [i] = i;
		for (int c = 0; c < w * h; c++) {
			if (hRun [c] >= 0 && vRun [c] >= 0)
				root [Root (root, vRun [c])] = Root (root, hRun [c]);
		}

		Dictionary<int, List<int>> byRoot = new Dictionary<int, List<int>> ();
		List<List<int>> groups = new List<List<int>> ();
		for (int i = 0; i < runs.Count; i++) {
			int r = Root (root, i);
			if (!byRoot.ContainsKey (r)) {
				byRoot [r] = new List<int> ();
				groups.Add (byRoot [r]);
			}
			foreach (int c in runs[i])
				if (!byRoot [r].Contains (c))
					byRoot [r].Add (c);
		}
		return groups;
	}

	static int Root (int[] root, int i)
	{
		while (root [i] != i)
			i = root [i];
		return i;
	}

	/// <summary>
	/// True when a line of three or more stands on the board.
	/// </summary>
	public bool HasMatch ()
	{
		int[,] ids;
		int[,] kinds;
		Snapshot (out ids, out kinds);
		return FindGroups (ids).Count > 0;
	}

	/// <summary>
	/// Every swap on the board that makes a line, and every swap of two bombs.
	/// </summary>
	public List<Move> FindMoves ()
	{
		int[,] ids;
		int[,] kinds;
		Snapshot (out ids, out kinds);
		return FindMoves (ids, kinds);
	}

	static List<Move> FindMoves (int[,] ids, int[,] kinds)
	{
		List<Move> moves = new List<Move> ();
		int w = ids.GetLength (0);
		int h = ids.GetLength (1);
		for (int x = 0; x < w; x++) {
			for (int y = 0; y < h; y++) {
				for (int d = 0; d < 2; d++) {
					int x2 = x + (d == 0 ? 1 : 0);
					int y2 = y + (d == 1 ? 1 : 0);
					if (x2 >= w || y2 >= h || ids [x, y] < 0 || ids [x2, y2] < 0)
						continue;

					Move move = null;
					if (kinds [x, y] > 0 && kinds [x2, y2] > 0) {
						move = new Move ();
						move.potencial = Blast (kinds [x, y], x2, y2, w, h) + Blast (kinds [x2, y2], x, y, w, h);
					} else {
						Swap (ids, kinds, x, y, x2, y2);
						Solution to = GetSolution (ids, x2, y2);
						Solution from = GetSolution (ids, x, y);
						int pTo = Potencial (to, kinds, w, h);
						int pFrom = Potencial (from, kinds, w, h);
						Swap (ids, kinds, x, y, x2, y2);
						if (to != null || from != null) {
							move = new Move ();
							move.solution = pTo >= pFrom ? to : from;
							move.potencial = pTo + pFrom;
						}
					}
					if (move != null) {
						move.fromX = x;
						move.fromY = y;
						move.toX = x2;
						move.toY = y2;
						moves.Add (move);
					}
				}
			}
		}
		return moves;
	}

	static void Swap (int[,] ids, int[,] kinds, int x, int y, int x2, int y2)
	{
		int t = ids [x, y];
		ids [x, y] = ids [x2, y2];
		ids [x2, y2] = t;
		t = kinds [x, y];
		kinds [x, y] = kinds [x2, y2];
		kinds [x2, y2] = t;
	}

	static Solution GetSolution (int[,] ids, int x, int y)
	{
		int w = ids.GetLength (0);
		int h = ids.GetLength (1);
		int id = ids [x, y];
		if (id < 0)
			return null;
		Solution s = new Solution ();
		s.x = x;
		s.y = y;
		while (x - s.negH - 1 >= 0 && ids [x - s.negH - 1, y] == id)
			s.negH++;
		while (x + s.posH + 1 < w && ids [x + s.posH + 1, y] == id)
			s.posH++;
		while (y - s.negV - 1 >= 0 && ids [x, y - s.negV - 1] == id)
			s.negV++;
		while (y + s.posV + 1 < h && ids [x, y + s.posV + 1] == id)
			s.posV++;
		s.h = s.negH + s.posH >= 2;
		s.v = s.negV + s.posV >= 2;
		if (!s.h && !s.v)
			return null;
		s.count = 1 + (s.h ? s.negH + s.posH : 0) + (s.v ? s.negV + s.posV : 0);
		return s;
	}

	/// <summary>
	/// Chips the solution clears: its line and the blast of every bomb in it.
	/// </summary>
	static int Potencial (Solution s, int[,] kinds, int w, int h)
	{
		if (s == null)
			return 0;
		int p = s.count + Blast (kinds [s.x, s.y], s.x, s.y, w, h);
		if (s.h)
			for (int x = s.x - s.negH; x <= s.x + s.posH; x++)
				if (x != s.x)
					p += Blast (kinds [x, s.y], x, s.y, w, h);
		if (s.v)
			for (int y = s.y - s.negV; y <= s.y + s.posV; y++)
				if (y != s.y)
					p += Blast (kinds [s.x, y], s.x, y, w, h);
		return p;
	}

	static int Blast (int kind, int x, int y, int w, int h)
	{
		if (kind == 1)
			return h - 1;
		if (kind == 2)
			return (Mathf.Min (x + 1, w - 1) - Mathf.Max (x - 1, 0) + 1) * (Mathf.Min (y + 1, h - 1) - Mathf.Max (y - 1, 0) + 1) - 1;
		return 0;
	}

	/// <summary>
	/// Colour ids for a new board: no line of three, at least one move; -1 where a block stands.
	/// </summary>
	public int[,] NewBoardIds (int w, int h, int chipCount)
	{
		int[,] ids = new int[w, h];
		int[,] kinds = new int[w, h];
		for (int attempt = 0; attempt < 100; attempt++) {
			for (int x = 0; x < w; x++) {
				for (int y = 0; y < h; y++) {
					if (FieldAssistant.main.GetBlock (x, y)) {
						ids [x, y] = -1;
						continue;
					}
					int id;
					do {
						id = Random.Range (0, chipCount);
					} while ((x >= 2 && ids [x - 1, y] == id && ids [x - 2, y] == id) || (y >= 2 && ids [x, y - 1] == id && ids [x, y - 2] == id));
					ids [x, y] = id;
				}
			}
			if (FindMoves (ids, kinds).Count > 0)
				break;
		}
		return ids;
	}

	#endregion

	#region Shuffle

	/// <summary>
	/// Moves the chips to other slots so that no line stands and a move is left. Without force
	/// it shuffles only a board with no move left.
	/// </summary>
	public IEnumerator Shuffle (bool force)
	{
		while (!CanIWait ())
			yield return 0;
		if (!force && FindMoves ().Count > 0)
			yield break;

		animate++;
		AudioAssistant.Shot ("Shuffle");

		LevelProfile field = FieldAssistant.main.field;
		int w = field.width;
		int h = field.height;
		List<Slot> slots = new List<Slot> ();
		List<Chip> chips = new List<Chip> ();
		for (int x = 0; x < w; x++) {
			for (int y = 0; y < h; y++) {
				Slot s = FieldAssistant.main.GetSlot (x, y);
				if (s.GetChip () != null) {
					slots.Add (s);
					chips.Add (s.GetChip ());
				}
			}
		}

		int[,] ids = new int[w, h];
		int[,] kinds = new int[w, h];
		bool found = false;
		for (int attempt = 0; attempt < 1000 && !found; attempt++) {
			for (int i = chips.Count - 1; i > 0; i--) {
				int j = Random.Range (0, i + 1);
				Chip t = chips [i];
				chips [i] = chips [j];
				chips [j] = t;
			}
			for (int x = 0; x < w; x++)
				for (int y = 0; y < h; y++)
					ids [x, y] = -1;
			for (int i = 0; i < chips.Count; i++) {
				ids [slots [i].x, slots [i].y] = chips [i].id;
				kinds [slots [i].x, slots [i].y] = chips [i].chipType == "VertBomb" ? 1 : chips [i].chipType == "SimpleBomb" ? 2 : 0;
			}
			found = FindGroups (ids).Count == 0 && FindMoves (ids, kinds).Count > 0;
		}

		for (int i = 0; i < chips.Count; i++)
			chips [i].SetSlot (slots [i].GetComponent<SlotForChip> ());

		if (!found) {
			// No order of these colours works: the plain chips get new colours.
			int[,] fresh = NewBoardIds (w, h, field.chipCount);
			for (int i = 0; i < chips.Count; i++) {
				if (chips [i].GetComponent<SimpleChip> () != null) {
					chips [i].id = fresh [slots [i].x, slots [i].y];
					Sprite[] sprites = FieldAssistant.main.chipSprites;
					chips [i].GetComponent<SpriteRenderer> ().sprite = chips [i].id < sprites.Length ? sprites [chips [i].id] : null;
				}
			}
		}

		while (gravity > 0)
			yield return 0;
		MatchingCounter ();
		animate--;
	}

	#endregion

	#region Level end

	IEnumerator Win ()
	{
		isGameEnded = true;
		isPlaying = false;
		EndTutorialStep ();
		AudioAssistant.Shot ("Win");
		yield return new WaitForSeconds (1f);

		int level = LevelProfile.main.level;
		bool firstWin = DataManager.instance.ReturnBool (DataManager.TypeOfCategory.LevelData, level);
		int stars = GetStars ();

		DataManager.instance.AddLevelCompleted (level);
		PlayerPrefs.SetInt ("Complete_" + level, 1);
		if (score > DataManager.instance.ReturnInt (DataManager.TypeOfData.LevelData, level))
			DataManager.instance.AddBestScore (level, score);
		BuildingManager.instance.SetStars (level, stars);

		AchievmentManager am = AchievmentManager.instance;
		if (stars == 3)
			am.PlayerWon3Stars ();
		am.PlayerWonWithOutLoosing ();
		// A win ends a run of losses.
		am.ResetLooseCount ();
		if ((currentType == FieldTarget.JellyMove || currentType == FieldTarget.ColorMove) && movesCount == 0)
			am.WonWithAllMove ();
		if ((currentType == FieldTarget.JellyTimer || currentType == FieldTarget.ColorTimer) && timeLeft <= 1f)
			am.WonWithTimeLeft ();
		am.AchievementCompleteLevel ();
		am.AddWonMatchJellyBlock ();

		AppsFlyierEvents.instance.AFLevelCompleteEvent ();
		AnalyticsEvents.instance.LevelSuccessAEvents (level);

		// A reward level shows the building popup, whose end calls WinPopupAlternate; a powerup
		// milestone shows its popup the first time the level is won; then the win popup.
		// PowerupUnlocked has a screen only for shake and freeBomb: for another name it would close
		// inside DisplayPowerupUnlocked, which then hides the win popup it has just opened.
		string booster = BoosterManager.instance.GetUnlockedBoosterName (level);
		unlockPending = firstWin && booster != null && (booster.Contains ("shake") || booster.Contains ("freeBomb"));
		buildingShown = false;
		BoosterManager.instance.RewardBooster (level);
		if (!buildingShown)
			WinPopupAlternate ();
	}

	int GetStars ()
	{
		LevelProfile profile = LevelProfile.main;
		if (score >= profile.thirdStarScore)
			return 3;
		if (score >= profile.secondStarScore)
			return 2;
		return 1;
	}

	IEnumerator Lose ()
	{
		isGameEnded = true;
		isPlaying = false;
		EndTutorialStep ();
		AudioAssistant.Shot ("Lose");
		yield return new WaitForSeconds (1f);

		int level = LevelProfile.main.level;
		LifeManager.Instance.LoseLife ();

		AchievmentManager am = AchievmentManager.instance;
		am.PlayerIsLoosing ();
		// AddLoseMatchJellyBlock adds the level's blocks less those left, as it does for jellies.
		// Blocks are counted as they break, so those left are counted here, once each: the total
		// grows by the blocks crushed.
		int blocks = FindObjectsOfType (typeof(Block)).Length;
		for (int i = blocks; i > 0; i--)
			am.CountBlock ();
		am.SetLoseJellyBlockCount (FindObjectsOfType (typeof(Jelly)).Length, blocks);
		am.AddLoseMatchJellyBlock ();
		// A lost life ends a run of wins without losing.
		am.ResetContinousWinWithoutLifeLost ();
		AnalyticsEvents.instance.LevelFailAEvents (level);

		UIServer.main.failMessage = IsTimer (currentType) ? "Time is up!" : "Out of moves!";
		canShowRevive = true;
		UIServer.main.DisplayLosePopup ();
	}

	void EndTutorialStep ()
	{
		if (TutorialManager.instance != null && TutorialManager.instance.isTutorialOnProgress)
			TutorialManager.instance.Reset ();
	}

	/// <summary>
	/// Play goes on after a revive. ReviveGoldRequired has set 5 moves and 10 seconds; the one of
	/// this target is the new limit.
	/// </summary>
	public void ReviveGameSettings (FieldTarget type)
	{
		currentType = type;
		if (IsTimer (type))
			movesCount = 0;
		else
			timeLeft = 0;
		canShowRevive = false;
		isInReviveMode = true;
		isGameEnded = false;
		isPaused = false;
		StopAllCoroutines ();
		StartCoroutine (Session (false));
		StartCoroutine (ControlAssistant.main.TurnController (true, 0f));
	}

	/// <summary>
	/// Shows the win popup with the best score and takes the board away. played is false for a
	/// skipped level, which is saved as passed here.
	/// </summary>
	public void ShowWinPopup (bool played)
	{
		int level = LevelProfile.main.level;
		if (!played) {
			StopAllCoroutines ();
			isGameEnded = true;
			isPlaying = false;
			DataManager.instance.AddLevelCompleted (level);
			PlayerPrefs.SetInt ("Complete_" + level, 1);
			UIServer.main.levelDescription.SetActive (false);
		}

		FieldAssistant.main.RemoveField ();
		StartCoroutine (FieldCamera.main.HideFieldRoutine ());

		UIServer.main.winBestScoreText.text = DataManager.instance.ReturnInt (DataManager.TypeOfData.LevelData, level).ToString ();
		// Levels of the second map have their own OK, back to that map.
		UIServer.main.DisplayLargePopup (level > 50 ? "LevelList1" : "win");
	}

	/// <summary>
	/// After the building popup: the powerup popup of a milestone level, else the win popup.
	/// </summary>
	public void WinPopupAlternate ()
	{
		if (unlockPending) {
			unlockPending = false;
			UIServer.main.DisplayPowerupUnlocked ();
		} else {
			ShowWinPopup (true);
		}
	}

	/// <summary>
	/// Called by BoosterManager.RewardBooster when the level gives a building part.
	/// </summary>
	public void ShowBuildingUnlockedPage ()
	{
		buildingShown = true;
		UIServer.main.DisplayBuildingUnlocked ();
	}

	#endregion
}
