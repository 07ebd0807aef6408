/// <summary>
/// Bombs that can stand on a slot: SimpleBomb clears the eight slots around it, VertBomb its
/// column.
/// </summary>
public enum Powerup
{
	SimpleBomb,
	VertBomb
}
