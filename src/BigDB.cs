using PlayerIO.GameLibrary.Internal;

namespace PlayerIO.GameLibrary
{
	/// <summary>
	/// Loads records from the database and saves them back. Each BigDB keeps its own server.
	/// </summary>
	public class BigDB
	{
		readonly BigDBServer server = new BigDBServer();

		/// <summary>
		/// Gives the stored record, or null when there is none.
		/// </summary>
		public void Load(string table, string key, Callback<DatabaseObject> successCallback)
		{
			successCallback(load(table, key, false));
		}

		/// <summary>
		/// Gives the stored record, or an empty one that the first save creates.
		/// </summary>
		public void LoadOrCreate(string table, string key, Callback<DatabaseObject> successCallback)
		{
			successCallback(load(table, key, true));
		}

		DatabaseObject load(string table, string key, bool createIfMissing)
		{
			string version;
			DBCoreObject<string> core = server.Load(table, key, out version);
			if (core == null && !createIfMissing)
				return null;
			return new DatabaseObject(this, table, key, version, core ?? new ObjectDBCoreObject(), createIfMissing);
		}

		/// <summary>
		/// Saves each object in turn. A PlayerIOError goes to errorCallback, or is thrown where
		/// there is none.
		/// </summary>
		internal void InternalDoSaveChanges(bool useOptimisticLock, bool fullOverwrite, bool createIfMissing, DatabaseObject[] objects, Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			try
			{
				foreach (DatabaseObject obj in objects)
				{
					obj.Version = server.Save(obj.Table, obj.Key, obj.Version, obj.Core, useOptimisticLock, fullOverwrite, createIfMissing);
					obj.Core.Changed.Clear();
				}
			}
			catch (PlayerIOError error)
			{
				if (errorCallback == null)
					throw;
				errorCallback(error);
				return;
			}
			if (successCallback != null)
				successCallback();
		}
	}
}
