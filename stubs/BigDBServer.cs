// Stand-in for the BigDB database service, which can't be had here: it keeps records in
// memory, by table and key, each with its properties and a version. It gives out and takes in
// deep copies, never the caller's own objects.
using System.Collections.Generic;
using PlayerIO.GameLibrary.Internal;

namespace PlayerIO.GameLibrary
{
	internal class BigDBServer
	{
		class Record
		{
			public readonly ObjectDBCoreObject Core = new ObjectDBCoreObject();
			public string Version;
		}

		readonly Dictionary<(string, string), Record> records = new Dictionary<(string, string), Record>();
		int lastVersion;

		/// <summary>
		/// A copy of the record's properties, or null when there is no such record.
		/// </summary>
		public DBCoreObject<string> Load(string table, string key, out string version)
		{
			Record record;
			records.TryGetValue((table, key), out record);
			version = record?.Version;
			return record == null ? null : copy(record.Core, new ObjectDBCoreObject());
		}

		/// <summary>
		/// Writes the object's properties and gives the record's new version. Without
		/// fullOverwrite only the keys changed since the last save, and every object and array,
		/// are written; the rest of the record stays.
		/// </summary>
		public string Save(string table, string key, string version, DBCoreObject<string> core, bool useOptimisticLock, bool fullOverwrite, bool createIfMissing)
		{
			Record record;
			if (!records.TryGetValue((table, key), out record))
			{
				if (!createIfMissing)
					throw new PlayerIOError(ErrorCode.ObjectNotFound, "No record " + key + " in table " + table);
				records[(table, key)] = record = new Record();
			}
			else if (useOptimisticLock && record.Version != version)
				throw new PlayerIOError(ErrorCode.StaleVersion, "Record " + key + " in table " + table + " has been changed since it was loaded");
			if (fullOverwrite)
				record.Core.ValuesDict.Clear();
			foreach (var property in core.ValuesDict)
				if (fullOverwrite || core.Changed.Contains(property.Key) || property.Value.Type == DbValueType.Obj || property.Value.Type == DbValueType.Array)
					record.Core.ValuesDict[property.Key] = copy(property.Value);
			foreach (string removed in core.Changed)
				if (!core.ValuesDict.ContainsKey(removed))
					record.Core.ValuesDict.Remove(removed);
			return record.Version = (++lastVersion).ToString();
		}

		static DBCoreObject<T> copy<T>(DBCoreObject<T> from, DBCoreObject<T> to)
		{
			foreach (var property in from.ValuesDict)
				to.ValuesDict[property.Key] = copy(property.Value);
			return to;
		}

		static BigDBValue copy(BigDBValue value)
		{
			switch (value.Type)
			{
				case DbValueType.Obj:
					var obj = new DatabaseObject();
					copy(value.GetObject().Core, obj.Core);
					return new BigDBValue.Object(obj);
				case DbValueType.Array:
					var array = new DatabaseArray();
					copy(value.GetArray().Core, array.Core);
					return new BigDBValue.Array(array);
				case DbValueType.ByteArray:
					return new BigDBValue.ByteArray((byte[])value.GetBytes()?.Clone());
				default:
					return value;
			}
		}
	}
}
