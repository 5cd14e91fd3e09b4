/*
 * Checks BigDB round trips: saved records load back as separate copies with matching versions,
 * locked saves of a stale copy fail, saving a record that was never created fails, and a save
 * without full overwrite writes only its changed keys. The load and withPlayer helpers rely on
 * BigDB calling each callback before Load or LoadOrCreate returns.
 */
using PlayerIO.GameLibrary;
using PlayerIO.GameLibrary.Internal;
using Xunit;

public class BigDBTests
{
	static DatabaseObject load(BigDB db, string key)
	{
		DatabaseObject loaded = null;
		db.Load("Players", key, o => loaded = o);
		return loaded;
	}

	static BigDB withPlayer()
	{
		var db = new BigDB();
		db.LoadOrCreate("Players", "ann", o => o.Set("name", "Ann").Set("wins", 1).Save());
		return db;
	}

	[Fact]
	public void SavedRecordLoadsBack()
	{
		var db = new BigDB();
		DatabaseObject record = null;
		db.LoadOrCreate("Players", "ann", o => record = o);
		// A record created for a missing key has no version until its first save.
		Assert.Null(record.Version);
		bool saved = false;
		record.Set("name", "Ann").Set("stats.wins", 3).Save(() => saved = true);

		var loaded = load(db, "ann");
		Assert.True(saved);
		Assert.NotNull(loaded.Version);
		Assert.Equal(record.Version, loaded.Version);
		Assert.Equal("{name:Ann,stats:{wins:3}}", loaded.ToString());
		Assert.NotSame(record.GetObject("stats"), loaded.GetObject("stats"));
		Assert.Null(load(db, "bob"));
		// Each BigDB keeps its own server, so a fresh one has no ann.
		Assert.Null(load(new BigDB(), "ann"));
	}

	[Fact]
	public void StaleSaveWithOptimisticLockFails()
	{
		var db = withPlayer();
		var first = load(db, "ann");
		var second = load(db, "ann");
		first.Set("wins", 2).Save(true);

		PlayerIOError error = null;
		second.Set("wins", 5).Save(true, () => Assert.Fail("saved"), e => error = e);
		Assert.Equal(ErrorCode.StaleVersion, error.ErrorCode);
		Assert.Equal(ErrorCode.StaleVersion, Assert.Throws<PlayerIOError>(() => second.Save(true)).ErrorCode);
		// The failed save left the record as first wrote it.
		Assert.Equal(2, load(db, "ann").GetInt("wins"));
	}

	class Record : DatabaseObject
	{
		/// <summary>
		/// Passes createIfMissing as false for a key never stored, so the save throws
		/// ObjectNotFound.
		/// </summary>
		public Record(BigDB owner, string key) : base(owner, "Players", key, null, new ObjectDBCoreObject(), false) { }
	}

	[Fact]
	public void SaveOfMissingRecordFails()
	{
		var db = new BigDB();
		PlayerIOError error = null;
		new Record(db, "bob").Set("wins", 1).Save(null, e => error = e);
		Assert.Equal(ErrorCode.ObjectNotFound, error.ErrorCode);
		Assert.Null(load(db, "bob"));
	}

	[Fact]
	public void SavesWriteOnlyTheirChangesUnlessFullOverwrite()
	{
		var db = withPlayer();
		var first = load(db, "ann");
		var second = load(db, "ann");
		first.Set("wins", 2).Save();
		second.Remove("name").Set("losses", 4).Save();
		// first writes only wins; second writes its removal of name and losses, but not its
		// unchanged wins:1, so wins stays 2.
		Assert.Equal("{wins:2,losses:4}", load(db, "ann").ToString());

		first.Set("title", "Hero").Save(false, true);
		// A full overwrite clears the record and writes first's whole copy, which still has name
		// from its load, so losses is gone.
		Assert.Equal("{name:Ann,wins:2,title:Hero}", load(db, "ann").ToString());
	}

	[Fact]
	public void ObjectWithoutOwnerCannotBeSaved()
	{
		var error = Assert.Throws<PlayerIOError>(() => new DatabaseObject().Set("wins", 1).Save());
		Assert.Equal(ErrorCode.GeneralError, error.ErrorCode);
	}
}
