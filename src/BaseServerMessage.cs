/*
 * Serializes network messages as a leading message-type byte plus fields that subclasses append in
 * Write; ToBytes runs Write into a buffer, and ReadMessage builds T through its BinaryReader
 * constructor, which reads that type byte first.
 */
using System;
using System.IO;

public class BaseServerMessage {

	protected GameNetworkMessage message;
	public BaseServerMessage(GameNetworkMessage msg){
		message = msg;
	}
	public BaseServerMessage(BinaryReader reader){
		message = (GameNetworkMessage)reader.ReadByte ();
	}
	public GameNetworkMessage GetMessageType(){
		return message;
	}
	public virtual void Write(BinaryWriter writer){
		writer.Write((byte)message);
	}
	public byte[] ToBytes(){
		byte[] buffer=null;
		using (MemoryStream ms = new MemoryStream()) {
			using (BinaryWriter writer = new BinaryWriter(ms)) {
				Write (writer);
			}
			buffer = ms.ToArray ();
		}
		return buffer;
	}
	public static T ReadMessage<T>(byte[] buffer) where T : BaseServerMessage{
		T msg = null;
		using (BinaryReader reader = new BinaryReader (new MemoryStream(buffer))) {
			// T needs a public constructor taking a BinaryReader.
			msg = (T)Activator.CreateInstance (typeof(T), new Object[] {reader});
		}
		return msg;
	}
}
