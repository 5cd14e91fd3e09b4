using PlayerIO.GameLibrary.Internal;

namespace PlayerIO.GameLibrary
{
	/// <summary>
	/// An array of values, set and read through the owning object's property expressions.
	/// </summary>
	public class DatabaseArray
	{
		internal DBCoreObject<int> Core = new ArrayDBCoreObject();

		public override string ToString()
		{
			return Core.ToString();
		}
	}
}
