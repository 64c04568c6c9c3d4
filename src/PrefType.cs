/// <summary>
/// Тип параметра для PlayerPrefsExs
/// </summary>

public enum PrefType
{
	/// <summary>
	/// Selects among four stored value types: int, ulong, float and string.
	/// </summary>
	Int,
	Ulong,
	Float,
	String
}
