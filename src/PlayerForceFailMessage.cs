/*
 * Names a player by 64-bit ID, with points; the reader constructor must read the ID, then the
 * 16-bit points, in the order Write emits them.
 */
using System.IO;

public class PlayerForceFailMessage : BaseServerMessage {

	public ulong deadPlayerID;
	public short points;

	public PlayerForceFailMessage(ulong deadPlayerID, short points) : base(GameNetworkMessage.PlayerForceFail) {
		this.deadPlayerID = deadPlayerID;
		this.points = points;
	}
	public PlayerForceFailMessage(BinaryReader reader) : base(reader) {
		deadPlayerID = reader.ReadUInt64();
		points = reader.ReadInt16();
	}
	public override void Write(BinaryWriter writer){
		base.Write (writer);
		writer.Write(deadPlayerID);
		writer.Write(points);
	}
}
