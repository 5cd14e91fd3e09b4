/*
 * Pairs one stored value with a DbValueType tag that is fixed by the nested subclass that created
 * it, so tag and object always match. Every typed getter goes through get<T>, which compares tags
 * before casting, so a wrong-kind read becomes a PlayerIOError rather than an invalid cast.
 */
namespace PlayerIO.GameLibrary.Internal
{
	/// <summary>
	/// One stored value and its kind. The typed getters give it only when the kind matches.
	/// </summary>
	public abstract class BigDBValue
	{
		public readonly DbValueType Type;
		readonly object value;

		/// <summary>
		/// Being private, this constructor lets only the nested classes below derive, each passing
		/// its own fixed tag.
		/// </summary>
		BigDBValue(DbValueType type, object value)
		{
			Type = type;
			this.value = value;
		}

		/// <summary>
		/// Gives the raw value with no tag check, which is what the cores' ToString prints.
		/// </summary>
		public object GetAsObject()
		{
			return value;
		}

		/// <summary>
		/// Example: an Int holding 7 read through GetString throws "The value is a Int, not a
		/// String".
		/// </summary>
		T get<T>(DbValueType type)
		{
			if (Type != type)
				throw new PlayerIOError(ErrorCode.GeneralError, "The value is a " + Type + ", not a " + type);
			return (T)value;
		}

		public string GetString() { return get<string>(DbValueType.String); }
		public int GetInt() { return get<int>(DbValueType.Int); }
		public uint GetUInt() { return get<uint>(DbValueType.UInt); }
		public long GetLong() { return get<long>(DbValueType.Long); }
		public bool GetBool() { return get<bool>(DbValueType.Bool); }
		public float GetFloat() { return get<float>(DbValueType.Float); }
		public double GetDouble() { return get<double>(DbValueType.Double); }
		public byte[] GetBytes() { return get<byte[]>(DbValueType.ByteArray); }
		/// <summary>
		/// Written as System.DateTime because the nested DateTime class below hides the system type
		/// inside this class.
		/// </summary>
		public System.DateTime GetDateTime() { return get<System.DateTime>(DbValueType.DateTime); }
		public DatabaseObject GetObject() { return get<DatabaseObject>(DbValueType.Obj); }
		public DatabaseArray GetArray() { return get<DatabaseArray>(DbValueType.Array); }

		public class String : BigDBValue { public String(string value) : base(DbValueType.String, value) { } }
		public class Int : BigDBValue { public Int(int value) : base(DbValueType.Int, value) { } }
		public class UInt : BigDBValue { public UInt(uint value) : base(DbValueType.UInt, value) { } }
		public class Long : BigDBValue { public Long(long value) : base(DbValueType.Long, value) { } }
		public class Bool : BigDBValue { public Bool(bool value) : base(DbValueType.Bool, value) { } }
		public class Float : BigDBValue { public Float(float value) : base(DbValueType.Float, value) { } }
		public class Double : BigDBValue { public Double(double value) : base(DbValueType.Double, value) { } }
		public class ByteArray : BigDBValue { public ByteArray(byte[] value) : base(DbValueType.ByteArray, value) { } }
		public class DateTime : BigDBValue { public DateTime(System.DateTime value) : base(DbValueType.DateTime, value) { } }
		public class Object : BigDBValue { public Object(DatabaseObject value) : base(DbValueType.Obj, value) { } }
		public class Array : BigDBValue { public Array(DatabaseArray value) : base(DbValueType.Array, value) { } }
	}
}
