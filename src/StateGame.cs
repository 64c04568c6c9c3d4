/// <summary>
/// Состояния игры.
/// </summary>
public enum StateGame
{
        /// <summary>
        /// В главном меню.
        /// </summary>
		inMenu,

        /// <summary>
        /// В обучении.
        /// </summary>
		inGameTutorial,

        /// <summary>
        /// В интровведении в игру.
        /// </summary>
		inGameIntro,

		/// <summary>
		/// Implicit numbering gives inMenu 0 through inGameOver 6, with inGameGamer at 3. isPause
		/// is fixed at 10 and isLock at 15, which leaves 7 to 9 and 11 to 14 unused, so the values
		/// are not contiguous.
		/// </summary>
		inGameGamer,

        /// <summary>
        /// В активной игре.
        /// </summary>
		inGame,

        /// <summary>
        /// В конце игры.
        /// </summary>
		inGameEndLevel,

        /// <summary>
        /// В концовке.
        /// </summary>
		inGameOver,

        /// <summary>
        /// На паузе.
        /// </summary>
		isPause = 10,

		/// <summary>
		/// Попап висит
		/// </summary>
		isLock = 15,

		isNoInputFromUser
}
