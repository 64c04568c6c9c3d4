/// <summary>
/// Identifiers for unlockable achievements. Count follows the last real entry, so its value is the
/// number of achievements, sixteen.
/// </summary>
public enum AchievementID
{
    BarbarianSmith = 0,
    OgreSmith,
    SailorSmith,
    DoubleHIT,
    LoyalSmith,
    TripleHit,
    MultiAnvil,
    ShowRealBlackSmith, //Defeat 5 different Blacksmiths in Multiplayer
    PreciseSmith,
    RepeatableSmith,
    RelaxedSmith,
    PioneerSmith,
    OldSchoolSmith,
    SteamerSmith,
    IcebreakerSmith,
    BlackCharacterSmith,

    Count,
}
