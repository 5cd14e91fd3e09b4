/*
 * Lists eleven value kinds, one for each type DatabaseObject's Set overloads accept.
 */
namespace PlayerIO.GameLibrary.Internal
{
	public enum DbValueType
	{
		String,
		Int,
		UInt,
		Long,
		Bool,
		Float,
		Double,
		ByteArray,
		DateTime,
		Array,
		Obj
	}
}
