/*
 * Holds one lobby player's Steam ID, player number, stats, chosen character, display name and
 * ready flag. The second constructor builds a field-by-field duplicate of another member.
 */
using Steamworks;

public class LobbyMember {
    public CSteamID steamID;
    public int playerId;
    public int skill;
    public int rank;				// players rank
    public int best;				// players best
    public int wins;				// # of wins

    /// <summary>
    /// Stays -1 until a character is assigned.
    /// </summary>
    public int charId = -1;
    public string name = "unknown";
    public bool ready;
    public bool isValid = true;

    public LobbyMember() {
        isValid = true;
    }

    /// <summary>
    /// Copies every field except ready, so the copy always starts not ready.
    /// </summary>
    public LobbyMember(LobbyMember source) {
        this.playerId = source.playerId;
        this.steamID = source.steamID; 
        this.charId = source.charId;
        this.name = source.name;
        this.skill = source.skill;
        this.rank = source.rank;
        this.wins = source.wins;
        this.best = source.best;
        this.isValid = source.isValid;
    }
}
