/// <summary>
/// Character identifiers, numbered from BlackSmith at 0 through GabenSmith at 12.
/// </summary>
public enum Characters
{
    BlackSmith,
    GhostSmith,
    JohnSmith,
    RobotSmith,
    BarbarianSmith,
    DoctorSmith,
    OgreSmith,
    OldSchoolSmith,
    PirateSmith,
    SailorSmith,
    SumoSmith,
    FootballSmith, 
    GabenSmith
};
