/*
 * Create keeps the params array as given, so an object[] argument becomes the values itself. Count
 * and the indexer read that array, and an index outside 0..Count-1 throws.
 */
namespace PlayerIO.GameLibrary
{
	/// <summary>
	/// The type and values of one message.
	/// </summary>
	public class Message
	{
		public readonly string Type;
		readonly object[] values;

		Message(string type, object[] values)
		{
			Type = type;
			this.values = values;
		}

		public static Message Create(string type, params object[] parameters)
		{
			return new Message(type, parameters);
		}

		public int Count { get { return values.Length; } }

		public object this[int index] { get { return values[index]; } }
	}
}
