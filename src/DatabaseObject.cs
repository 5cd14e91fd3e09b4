using System;
using System.Collections;
using System.Collections.Generic;
using PlayerIO.GameLibrary.Interfaces;
using PlayerIO.GameLibrary.Internal;

namespace PlayerIO.GameLibrary
{
	/// <summary>
	/// A record's properties, held in Core. Only objects built with an owning BigDB can be saved.
	/// One created with new starts empty and detached, and can still be stored inside another
	/// object through Set.
	/// </summary>
	public class DatabaseObject : IEnumerable<KeyValuePair<string, object>>
	{
		/// <summary>
		/// Null for objects built with new. ExistsInDatabase and assertAllowSave both depend on
		/// this.
		/// </summary>
		readonly BigDB owner;
		/// <summary>
		/// Fixed at construction and passed unchanged to every save of this object.
		/// </summary>
		readonly bool createIfMissingSave;

		internal DBCoreObject<string> Core;

		public readonly string Table, Key;
		internal string Version;

		/// <summary>
		/// Reports only whether an owner was supplied, not whether the server still holds the
		/// record.
		/// </summary>
		public bool ExistsInDatabase { get { return owner != null; } }

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		public void Save()
		{
			// Every Save overload forwards to the four-argument form. Omitted options default to
			// no lock, no full overwrite and no callbacks.
			Save(false, false, null, null);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="useOptimisticLock">Throw an error instead of saving if the object has been updated</param>
		public void Save(bool useOptimisticLock)
		{
			Save(useOptimisticLock, false, null, null);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="useOptimisticLock">Throw an error instead of saving if the object has been updated</param>
		/// <param name="fullOverwrite">Always replace the saved version of this object with this version</param>
		public void Save(bool useOptimisticLock, bool fullOverwrite)
		{
			Save(useOptimisticLock, fullOverwrite, null, null);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="successCallback">Invoked when the save process is complete</param>
		public void Save(Callback successCallback)
		{
			Save(false, false, successCallback, null);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="successCallback">Invoked when the save process is complete</param>
		/// <param name="errorCallback">Invoked if there is an error in the save process </param>
		public void Save(Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			Save(false, false, successCallback, errorCallback);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="useOptimisticLock">Throw an error instead of saving if the object has been updated</param>
		/// <param name="successCallback">Invoked when the save process is complete</param>
		public void Save(bool useOptimisticLock, Callback successCallback)
		{
			Save(useOptimisticLock, false, successCallback, null);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="useOptimisticLock">Throw an error instead of saving if the object has been updated</param>
		/// <param name="successCallback">Invoked when the save process is complete</param>
		/// <param name="errorCallback">Invoked if there is an error in the save process </param>
		public void Save(bool useOptimisticLock, Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			Save(useOptimisticLock, false, successCallback, errorCallback);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="useOptimisticLock">Throw an error instead of saving if the object has been updated</param>
		/// <param name="fullOverwrite">Always replace the saved version of this object with this version</param>
		/// <param name="successCallback">Invoked when the save process is complete</param>
		public void Save(bool useOptimisticLock, bool fullOverwrite, Callback successCallback)
		{
			Save(useOptimisticLock, fullOverwrite, successCallback, null);
		}

		/// <summary>
		/// Save this object in the database
		/// Changes made to sub-objects and arrays will also be saved
		/// </summary>
		/// <param name="useOptimisticLock">Throw an error instead of saving if the object has been updated</param>
		/// <param name="fullOverwrite">Always replace the saved version of this object with this version</param>
		/// <param name="successCallback">Invoked when the save process is complete</param>
		/// <param name="errorCallback">Invoked if there is an error in the save process </param>
		public void Save(bool useOptimisticLock, bool fullOverwrite, Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			// Must run before the call below, because a null owner would otherwise fail with a
			// NullReferenceException instead of a clear error.
			assertAllowSave(fullOverwrite);
			// The save goes through the owner as a batch holding just this one object.
			owner.InternalDoSaveChanges(useOptimisticLock, fullOverwrite, createIfMissingSave, new[] { this }, successCallback, errorCallback);
		}

		/// <summary>
		/// Throws for any object without an owner, such as a nested or newly constructed one.
		/// </summary>
		private void assertAllowSave(bool fullOverwrite)
		{
			if (owner == null)
				throw new PlayerIOError(ErrorCode.GeneralError, "Can only save database objects that are root objects in BigDB");
		}

		public DatabaseObject()
		{
			Core = new ObjectDBCoreObject();
		}

		/// <summary>
		/// Passing a non-null owner here is the only way to make an object saveable.
		/// </summary>
		protected internal DatabaseObject(BigDB owner, string table, string key, string version, DBCoreObject<string> core, bool createIfMissingSave)
		{
			this.owner = owner;
			Table = table;
			Key = key;
			Version = version;
			Core = core;
			this.createIfMissingSave = createIfMissingSave;
		}

		public override string ToString()
		{
			return Core.ToString();
		}

		/// <summary>
		/// Counts top-level properties only, not nested ones.
		/// </summary>
		public int Count { get { return Core.ValuesDict.Count; } }

		/// <summary>
		/// Yields the same string/object pairs as the generic enumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets the <see cref="System.Object"/> bound to the specified property expression.
		/// </summary>
		public object this[string propertyExpression]
		{
			// Read-only. A missing property gives null, as with GetValue.
			get
			{
				return GetValue(propertyExpression);
			}
		}

		/// <summary>
		/// Top-level keys read directly from Core.
		/// </summary>
		public ICollection<string> Properties { get { return Core.ValuesDict.Keys; } }

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			foreach (KeyValuePair<string, BigDBValue> keyValuePair in Core.ValuesDict)
				yield return new KeyValuePair<string, object>(keyValuePair.Key, keyValuePair.Value.GetAsObject());
		}

		public void Clear()
		{
			// The keys are copied first so that removing entries does not change the collection
			// while it is being enumerated.
			var propertyExpressions = new string[Core.ValuesDict.Keys.Count];
			Core.ValuesDict.Keys.CopyTo(propertyExpressions, 0);
			Array.ForEach(propertyExpressions, k => Remove(k));
		}

		public DatabaseObject Remove(string propertyExpression)
		{
			Core.PerformDeepAction(propertyExpression, DeepAction.Remove, null);
			return this;
		}

		/// <summary>
		/// True only when the lookup returns a non-null value.
		/// </summary>
		public bool Contains(string propertyExpression)
		{
			return Core.PerformDeepAction(propertyExpression, DeepAction.Get, null) != null;
		}

		public bool TryGetValue(string propertyExpression, out object value)
		{
			BigDBValue bigDBValue = Core.PerformDeepAction(propertyExpression, DeepAction.Get, null);
			if (bigDBValue != null)
			{
				value = bigDBValue.GetAsObject();
				return true;
			}
			value = null;
			return false;
		}

		public object GetValue(string propertyExpression)
		{
			// Passing false here and in the defaulted overloads means a missing property comes
			// back as null.
			var dbValue = Core.DeepGet(propertyExpression, false);
			return dbValue == null ? null : dbValue.GetAsObject();
		}

		/// <summary>
		/// Overloads without a default pass true and call the getter on the result directly, so
		/// they never return a fallback.
		/// </summary>
		public string GetString(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetString();
		}

		public string GetString(string propertyExpression, string defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetString() : defaultValue;
		}

		public int GetInt(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetInt();
		}

		public int GetInt(string propertyExpression, int defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetInt() : defaultValue;
		}

		public uint GetUInt(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetUInt();
		}

		public uint GetUInt(string propertyExpression, uint defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetUInt() : defaultValue;
		}

		public long GetLong(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetLong();
		}

		public long GetLong(string propertyExpression, long defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetLong() : defaultValue;
		}

		public bool GetBool(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetBool();
		}

		public bool GetBool(string propertyExpression, bool defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetBool() : defaultValue;
		}

		public float GetFloat(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetFloat();
		}

		public float GetFloat(string propertyExpression, float defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetFloat() : defaultValue;
		}

		public double GetDouble(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetDouble();
		}

		public double GetDouble(string propertyExpression, double defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetDouble() : defaultValue;
		}

		/// <summary>
		/// Unlike the other typed getters without a default, this returns null when the property is
		/// missing.
		/// </summary>
		public byte[] GetBytes(string propertyExpression)
		{
			var dbValue = Core.DeepGet(propertyExpression, false);
			return dbValue == null ? null : dbValue.GetBytes();
		}

		public byte[] GetBytes(string propertyExpression, byte[] defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetBytes() : defaultValue;
		}

		public DateTime GetDateTime(string propertyExpression)
		{
			return Core.DeepGet(propertyExpression, true).GetDateTime();
		}

		public DateTime GetDateTime(string propertyExpression, DateTime defaultValue)
		{
			BigDBValue value = Core.DeepGet(propertyExpression, false);
			return value != null ? value.GetDateTime() : defaultValue;
		}

		/// <summary>
		/// GetObject and GetArray also return null for a missing property.
		/// </summary>
		public DatabaseObject GetObject(string propertyExpression)
		{
			var dbValue = Core.DeepGet(propertyExpression, false);
			return dbValue == null ? null : dbValue.GetObject();
		}

		public DatabaseArray GetArray(string propertyExpression)
		{
			var dbValue = Core.DeepGet(propertyExpression, false);
			return dbValue == null ? null : dbValue.GetArray();
		}

		/// <summary>
		/// All Set overloads wrap the value in the matching BigDBValue kind, write it through
		/// DeepSet, and return this for chaining.
		/// </summary>
		public DatabaseObject Set(string propertyExpression, string value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.String(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, int value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.Int(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, uint value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.UInt(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, long value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.Long(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, bool value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.Bool(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, float value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.Float(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, double value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.Double(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, byte[] value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.ByteArray(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, DateTime value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.DateTime(value));
			return this;
		}

		/// <summary>
		/// The nested object is stored as a value. Saving happens only through the root object.
		/// </summary>
		public DatabaseObject Set(string propertyExpression, DatabaseObject value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.Object(value));
			return this;
		}

		public DatabaseObject Set(string propertyExpression, DatabaseArray value)
		{
			Core.DeepSet(propertyExpression, new BigDBValue.Array(value));
			return this;
		}
	}
}
