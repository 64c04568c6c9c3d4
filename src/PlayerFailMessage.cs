/*
 * Carries a fail-type byte, points and a flag; after the type byte they are written as a byte,
 * 16-bit points, then a one-byte boolean, and read back in that same order.
 */
using System.IO;

public class PlayerFailMessage : BaseServerMessage {

	public byte typeOver;
	public short points;
	public bool isRed;

	public PlayerFailMessage(byte typeOver, short points, bool isRed) : base(GameNetworkMessage.PlayerFail){
		this.typeOver = typeOver;
		this.points = points;
		this.isRed = isRed;
	}
	public PlayerFailMessage(BinaryReader reader) : base(reader) {
		typeOver = reader.ReadByte();
		points = reader.ReadInt16();
		isRed = reader.ReadBoolean();
	}
	public override void Write(BinaryWriter writer){
		base.Write (writer);
		writer.Write(typeOver);
		writer.Write(points);
		writer.Write(isRed);
	}
}
