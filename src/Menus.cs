//енум Menu. используется для определения имени анимации

public enum Menus
{
	/// <summary>
	/// Main is 0 and the default; Multi is 1.
	/// </summary>
	Main,
	Multi,
}
