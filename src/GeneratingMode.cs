/// <summary>
/// Three generation modes, normal, hitHit and forcedFive, numbered 0 to 2.
/// </summary>
public enum GeneratingMode
{
    normal,
    hitHit,
    forcedFive
}
