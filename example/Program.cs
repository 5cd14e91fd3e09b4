/*
 * Builds a player record through LoadOrCreate with values of several kinds, a nested object and an
 * array element, reads them back and saves it. It then loads the record twice and saves both
 * copies, so the older copy's locked save fails. Last, it sends a built message through a
 * connection that prints it.
 */
using System;
using PlayerIO.GameLibrary;
using PlayerIO.GameLibrary.Interfaces;

class PrintingConnection : IConnection
{
	public void Send(Message message)
	{
		Console.Write("sent " + message.Type + ":");
		for (int i = 0; i < message.Count; i++)
			Console.Write(" " + message[i]);
		Console.WriteLine();
	}
}

static class Program
{
	static void Main()
	{
		var db = new BigDB();
		db.LoadOrCreate("Players", "ann", record =>
		{
			record.Set("name", "Ann").Set("level", 7).Set("admin", false).Set("joined", new DateTime(2026, 1, 2))
				.Set("stats", new DatabaseObject().Set("wins", 3)).Set("bag", new DatabaseArray()).Set("bag.0", "sword");
			Console.WriteLine("record: " + record);
			Console.WriteLine("level " + record.GetInt("level") + ", wins " + record.GetInt("stats.wins") + ", bag.0 " + record.GetString("bag.0") + ", gold " + record.GetInt("gold", 0));
			record.Save(() => Console.WriteLine("saved"));
		});

		db.Load("Players", "ann", loaded =>
		{
			Console.WriteLine("loaded: " + loaded);
			db.Load("Players", "ann", other => other.Set("level", 8).Save());
			// The save inside the load just above gives the record a new version, so loaded still
			// carries the old one and the locked save reports StaleVersion through the error
			// callback.
			loaded.Set("level", 9).Save(true, null, error => Console.WriteLine("stale save: " + error.ErrorCode + ": " + error.Message));
		});

		CreateMessage create = Message.Create;
		new PrintingConnection().Send(create("levelUp", new object[] { "Ann", 8 }));
	}
}
