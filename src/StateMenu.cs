/// <summary>
/// Состояния меню.
/// </summary>
public enum StateMenu
{
        /// <summary>
        /// В главном.
        /// </summary>
	inMain,

        /// <summary>
        /// В настройках.
        /// </summary>
	inSettings,

        /// <summary>
        /// В магазине.
        /// </summary>
	inShop,
	
        /// <summary>
        /// В магазине. Покупка зв.
        /// </summary>
	inBuy,
	
	/// <summary>
	/// All members use implicit numbering: inMain 0, inSettings 1, inShop 2, inBuy 3, inDailyBonus
	/// 4, inShopFromGameOver 5, inSplitscreen 6, inOnlineLobby 7, inStatusBar 8. Inserting a member
	/// shifts every later value, which matters wherever values are stored as numbers.
	/// </summary>
	inDailyBonus,

        /// <summary>
        /// В магазине из гейм овера.
        /// </summary>
	inShopFromGameOver,

        /// <summary>
        /// На выборе экрана.
        /// </summary>
	inSplitscreen,

        /// <summary>
        /// В мультиплеере.
        /// </summary>
        inOnlineLobby,

        /// <summary>
        /// Верхняя строка с монетками
        /// </summary>
	inStatusBar,
}
