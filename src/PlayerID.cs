/// <summary>
/// Identifies four player slots, One through Four, valued 0 to 3.
/// </summary>
public enum PlayerID
{
    One,
    Two,
    Three,
    Four
}
