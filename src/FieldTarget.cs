/// <summary>
/// The goal of a level: a score, every jelly broken or the candy goals collected, each within a
/// number of moves or against the clock.
/// </summary>
public enum FieldTarget
{
	Score,
	ScoreTimer,
	JellyMove,
	JellyTimer,
	ColorMove,
	ColorTimer
}
