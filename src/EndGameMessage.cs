/*
 * Carries a winner's Steam ID and points; the reader constructor must read the 8-byte ID, then the
 * 2-byte points, in the order Write emits them.
 */
using System.IO;

public class EndGameMessage : BaseServerMessage {

	public ulong winnerSteamID;
	public short points;

	public EndGameMessage(ulong steamId, short points) : base(GameNetworkMessage.EndGame){
		this.winnerSteamID = steamId;
		this.points = points;
	}
	public EndGameMessage(BinaryReader reader) : base(reader) {
		winnerSteamID = reader.ReadUInt64();
		points = reader.ReadInt16();
	}
	public override void Write(BinaryWriter writer){
		base.Write (writer);
		writer.Write(winnerSteamID);
		writer.Write(points);
	}
}
