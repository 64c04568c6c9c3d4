/*
 * Carries a direction byte and points; after the type byte the wire holds the direction, then a
 * 16-bit points value, and the reader takes them back in that order.
 */
using System.IO;

public class PlayerActionMessage : BaseServerMessage {

	public byte direction;
	public short points;

	public PlayerActionMessage(byte direction, short points) : base(GameNetworkMessage.PlayerAction){
		this.direction = direction;
		this.points = points;
	}

	public PlayerActionMessage(BinaryReader reader) : base(reader) {
		direction = reader.ReadByte();
		points = reader.ReadInt16();
	}

	public override void Write(BinaryWriter writer){
		base.Write (writer);
		writer.Write(direction);
		writer.Write(points);
	}
}
