/// <summary>
/// Three star tiers in ascending order, First as 0 through Third as 2.
/// </summary>
public enum StarType
{
	First,
	Second,
	Third
}
