/// <summary>
/// Тип всплывающего сообщения.
/// </summary>
public enum TypePopup
{
	/// <summary>
	/// info is 0 and the default; yesNo is 1 and exit is 2.
	/// </summary>
	info,
	yesNo,

	/// Показана при попытке закрыть приложение на телефоне
	exit,
}
