using UnityEngine;

/// <summary>
/// Builds and keeps the board of LevelProfile.main: an object named Slots holding Slot_(x)x(y)
/// objects at (x, y), each with a chip, or a block where the level has one, and a jelly where the
/// level has one. Chips are made in code.
/// </summary>
public class FieldAssistant : MonoBehaviour
{
	public static FieldAssistant main;

	/// <summary>
	/// The profile of the board on screen (width, height).
	/// </summary>
	[HideInInspector]
	public LevelProfile field;

	/// <summary>
	/// Sprites by chip id; the scene may leave them empty.
	/// </summary>
	public Sprite[] chipSprites = new Sprite[0];
	public Sprite vertBombSprite;
	public Sprite simpleBombSprite;
	public Sprite jellySprite;
	public Sprite blockSprite;

	GameObject slotsRoot;
	Slot[,] slots;

	void Awake ()
	{
		main = this;
	}

	/// <summary>
	/// Replaces any board by a new one for LevelProfile.main, with no line on it and at least one
	/// move.
	/// </summary>
	public void CreateField ()
	{
		RemoveField ();
		field = LevelProfile.main;

		slotsRoot = new GameObject ("Slots");
		slotsRoot.transform.position = Vector3.zero;
		slots = new Slot[field.width, field.height];

		for (int x = 0; x < field.width; x++) {
			for (int y = 0; y < field.height; y++) {
				GameObject o = new GameObject ("Slot_" + x + "x" + y);
				o.transform.parent = slotsRoot.transform;
				o.transform.position = new Vector3 (x, y, 0);
				Slot s = o.AddComponent<Slot> ();
				s.x = x;
				s.y = y;
				SlotForChip sc = o.AddComponent<SlotForChip> ();
				sc.slot = s;
				slots [x, y] = s;

				if (field.GetJelly (x, y))
					NewSlotPart<Jelly> (o, jellySprite);
				if (field.GetBlock (x, y))
					NewSlotPart<Block> (o, blockSprite);
			}
		}

		int[,] ids = SessionAssistant.main.NewBoardIds (field.width, field.height, field.chipCount);
		for (int x = 0; x < field.width; x++)
			for (int y = 0; y < field.height; y++)
				if (ids [x, y] >= 0)
					GetNewSimpleChip (x, y, slots [x, y].transform.position, ids [x, y]);
	}

	/// <summary>
	/// A jelly or a block on the slot: a child named after its kind, drawn with sprite.
	/// </summary>
	void NewSlotPart<T> (GameObject slot, Sprite sprite) where T : MonoBehaviour
	{
		GameObject o = new GameObject (typeof(T).Name);
		o.transform.parent = slot.transform;
		o.transform.position = slot.transform.position;
		o.AddComponent<SpriteRenderer> ().sprite = sprite;
		o.AddComponent<T> ();
	}

	/// <summary>
	/// Removes the board and everything on it. Safe to call when there is none.
	/// </summary>
	public void RemoveField ()
	{
		if (AnimationAssistant.main != null)
			AnimationAssistant.main.StopAllCoroutines ();
		// No board, no session: a level left midway (quit, skip) ends here.
		SessionAssistant.main.isGameEnded = true;
		SessionAssistant.main.isPlaying = false;
		if (slotsRoot == null)
			return;
		// Deactivated at once so GameObject.Find no longer sees the old slots this frame.
		slotsRoot.SetActive (false);
		Destroy (slotsRoot);
		slotsRoot = null;
		slots = null;
	}

	public Slot GetSlot (int x, int y)
	{
		if (slots == null || x < 0 || y < 0 || x >= slots.GetLength (0) || y >= slots.GetLength (1))
			return null;
		return slots [x, y];
	}

	/// <summary>
	/// The block standing on slot (x, y), or null.
	/// </summary>
	public Block GetBlock (int x, int y)
	{
		Slot s = GetSlot (x, y);
		return s ? s.GetComponentInChildren<Block> () : null;
	}

	/// <summary>
	/// Crushes the block on slot (x, y), if any, and with radius those on the four slots beside it.
	/// The slot is left empty for gravity to fill.
	/// </summary>
	public void BlockCrush (int x, int y, bool radius = false)
	{
		if (radius) {
			BlockCrush (x - 1, y);
			BlockCrush (x + 1, y);
			BlockCrush (x, y - 1);
			BlockCrush (x, y + 1);
		}
		Block block = GetBlock (x, y);
		if (block == null)
			return;
		// Deactivated at once, so gravity and counts made before the end of the frame no longer see it.
		block.gameObject.SetActive (false);
		Destroy (block.gameObject);
		AchievmentManager.instance.CountBlock ();
		AudioAssistant.Shot ("BlockCrush");
	}

	/// <summary>
	/// Breaks the jelly under slot (x, y), if any.
	/// </summary>
	public void JellyCrush (int x, int y)
	{
		Slot s = GetSlot (x, y);
		if (!s)
			return;
		Jelly jelly = s.GetComponentInChildren<Jelly> ();
		if (jelly == null)
			return;
		// Deactivated at once, so counts made before the end of the frame no longer see it.
		jelly.gameObject.SetActive (false);
		Destroy (jelly.gameObject);
		AudioAssistant.Shot ("JellyCrush");
	}

	/// <summary>
	/// Puts a new SimpleChip of colour id on slot (x, y), starting at position. The chip that stood
	/// there is no longer the slot's; its owner destroys it.
	/// </summary>
	public Chip GetNewSimpleChip (int x, int y, Vector3 position, int id)
	{
		GameObject o = NewChipObject ("SimpleChip", position, id < chipSprites.Length ? chipSprites [id] : null);
		Chip chip = o.AddComponent<Chip> ();
		chip.id = id;
		o.AddComponent<SimpleChip> ();
		chip.SetSlot (GetSlot (x, y).GetComponent<SlotForChip> ());
		return chip;
	}

	/// <summary>
	/// Replaces the chip of slot (x, y) by a bomb of the same colour.
	/// </summary>
	public void AddPowerup (int x, int y, Powerup powerup)
	{
		Slot s = GetSlot (x, y);
		if (!s)
			return;
		Chip old = s.GetChip ();
		int id = old != null ? old.id : Random.Range (0, field.chipCount);
		Vector3 position = old != null ? old.transform.position : s.transform.position;
		if (old != null) {
			old.ParentRemove ();
			Destroy (old.gameObject);
		}

		GameObject o = NewChipObject (powerup.ToString (), position, powerup == Powerup.VertBomb ? vertBombSprite : simpleBombSprite);
		Chip chip = o.AddComponent<Chip> ();
		chip.id = id;
		chip.birth = SessionAssistant.main.eventCount;
		// The bomb behaviour sets chipType in its Awake.
		if (powerup == Powerup.VertBomb)
			o.AddComponent<VertBomb> ();
		else
			o.AddComponent<SimpleBomb> ();
		chip.SetSlot (s.GetComponent<SlotForChip> ());
	}

	GameObject NewChipObject (string name, Vector3 position, Sprite sprite)
	{
		GameObject o = new GameObject (name);
		o.transform.position = position;
		o.AddComponent<SpriteRenderer> ().sprite = sprite;
		o.AddComponent<BoxCollider2D> ();
		o.AddComponent<Animation> ();
		o.AddComponent<ManageTouchOnChip> ();
		return o;
	}
}
