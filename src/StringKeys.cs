/// СТРОКОВЫЕ КЛЮЧИ ДЛЯ SAVE_LOAD

public enum StringKeys
{
	/// <summary>
	/// The only key, valued 0; new string keys go after it.
	/// </summary>
	DefaultString,
}
