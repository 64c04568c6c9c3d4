/// <summary>
/// Тип завершения игры.
/// </summary>
public enum TypeGameOver
{
    /// <summary>
    /// Закончилось время.
    /// </summary>
    endOfTime,

    /// <summary>
    /// Нет инструментов.
    /// </summary>
    badTool,

    /// <summary>
    /// Игрок проиграл.
    /// </summary>
    defeated,

    /// <summary>
    /// по нажатию ЕСЕ
    /// </summary>
    pressEsc,

    /// <summary>
    /// игрок вышел
    /// </summary>
    playerLeft,
}
