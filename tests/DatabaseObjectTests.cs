/*
 * Checks that every value kind reads back through its typed getter, and that a missing property
 * gives the passed default, null for reference kinds, or a PlayerIOError. It also checks that
 * wrong-kind reads throw and that dot-separated expressions reach into nested objects and arrays.
 * Last, it checks that a message built through the CreateMessage delegate reaches a recording
 * connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayerIO.GameLibrary;
using PlayerIO.GameLibrary.Interfaces;
using Xunit;

public class DatabaseObjectTests
{
	static readonly DateTime When = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);

	[Fact]
	public void EveryKindReadsBack()
	{
		var record = new DatabaseObject().Set("name", "Ann").Set("level", 7).Set("coins", 5u).Set("xp", 1L << 40)
			.Set("admin", true).Set("speed", 1.5f).Set("ratio", 0.25).Set("data", new byte[] { 1, 2 }).Set("born", When);

		Assert.Equal("Ann", record.GetString("name"));
		Assert.Equal(7, record.GetInt("level"));
		Assert.Equal(5u, record.GetUInt("coins", 0));
		Assert.Equal(1L << 40, record.GetLong("xp"));
		Assert.True(record.GetBool("admin"));
		Assert.Equal(1.5f, record.GetFloat("speed"));
		Assert.Equal(0.25, record.GetDouble("ratio", 9));
		Assert.Equal(new byte[] { 1, 2 }, record.GetBytes("data"));
		Assert.Equal(When, record.GetDateTime("born"));
		// GetValue and the indexer give the raw value, whatever its kind.
		Assert.Equal(7, record.GetValue("level"));
		Assert.Equal("Ann", record["name"]);
		object value;
		Assert.True(record.TryGetValue("admin", out value));
		Assert.Equal(true, value);
		// One entry for each of the nine Set calls above.
		Assert.Equal(9, record.Count);
		Assert.Contains("born", record.Properties);
		Assert.Equal(1.5f, record.Single(p => p.Key == "speed").Value);
		// The non-generic enumeration gives the same nine pairs, as KeyValuePair<string, object>.
		Assert.Equal(9, ((IEnumerable)record).Cast<object>().Count());
		foreach (KeyValuePair<string, object> pair in (IEnumerable)record)
			Assert.Equal(record[pair.Key], pair.Value);
		Assert.StartsWith("{name:Ann,level:7,", record.ToString());

		record.Remove("name");
		Assert.False(record.Contains("name"));
		record.Clear();
		Assert.Equal(0, record.Count);
	}

	[Fact]
	public void MissingPropertiesGiveDefaultNullOrThrow()
	{
		var record = new DatabaseObject();
		Assert.Equal(3, record.GetInt("wins", 3));
		// stats is missing, so the expression finds nothing and the default is returned.
		Assert.Equal("none", record.GetString("stats.name", "none"));
		Assert.Null(record.GetValue("wins"));
		Assert.Null(record["wins"]);
		// Getters of reference kinds give null for a missing property even without a default.
		Assert.Null(record.GetBytes("data"));
		Assert.Null(record.GetObject("stats"));
		Assert.Null(record.GetArray("bag"));
		object value;
		Assert.False(record.TryGetValue("wins", out value));
		// Value-kind getters with no default throw, and the message names the whole expression.
		Assert.Contains("stats.wins", Assert.Throws<PlayerIOError>(() => record.GetInt("stats.wins")).Message);
		Assert.Throws<PlayerIOError>(() => record.GetDateTime("born"));
	}

	[Fact]
	public void GetterOfTheWrongKindThrows()
	{
		var record = new DatabaseObject().Set("level", 7);
		// A default covers only a missing property: level holds an Int, so this throws, and the
		// message names both kinds.
		var error = Assert.Throws<PlayerIOError>(() => record.GetString("level", "x"));
		Assert.Contains("Int", error.Message);
		Assert.Contains("String", error.Message);
		// An Int is not widened to a Long.
		Assert.Throws<PlayerIOError>(() => record.GetLong("level"));
	}

	[Fact]
	public void NestedObjectsAndArraysThroughExpressions()
	{
		var bag = new DatabaseArray();
		var record = new DatabaseObject().Set("name", "Ann").Set("stats", new DatabaseObject().Set("wins", 2)).Set("bag", bag);
		// bag.1 is set before bag.0, yet ToString orders the array by index. bag.2.name creates a
		// new object at index 2, because Set makes missing objects on the way.
		record.Set("stats.wins", 3).Set("bag.1", "shield").Set("bag.0", "sword").Set("bag.2.name", "map");

		Assert.Equal(3, record.GetObject("stats").GetInt("wins"));
		// The array is held by reference, so edits made through expressions show on bag itself.
		Assert.Same(bag, record.GetArray("bag"));
		Assert.Equal("sword", record.GetString("bag.0"));
		Assert.Equal("map", record.GetString("bag.2.name"));
		Assert.Equal("{name:Ann,stats:{wins:3},bag:[sword,shield,{name:map}]}", record.ToString());

		// home did not exist, so Set creates it as a new object.
		record.Set("home.town", "Oslo");
		Assert.Equal("Oslo", record.GetObject("home").GetString("town"));
		Assert.True(record.Contains("bag.1"));
		// Removing a missing element or a path through missing objects does nothing.
		record.Remove("bag.1").Remove("stats.losses").Remove("nothing.here");
		Assert.False(record.Contains("bag.1"));
		// name holds a string, so a read through it gives nothing, while the Set in BadStepsThrow
		// throws.
		Assert.False(record.Contains("name.first"));
		record.GetObject("stats").Clear();
		Assert.False(record.Contains("stats.wins"));
	}

	[Fact]
	public void BadStepsThrow()
	{
		var record = new DatabaseObject().Set("bag", new DatabaseArray()).Set("name", "Ann");
		// Array steps go through int.Parse, so "first" throws FormatException on Set and on Get,
		// even with a default.
		Assert.Throws<FormatException>(() => record.Set("bag.first", 1));
		Assert.Throws<FormatException>(() => record.GetInt("bag.first", 0));
		Assert.Throws<PlayerIOError>(() => record.Set("name.first", "A"));
	}

	class Connection : IConnection
	{
		public readonly List<Message> Sent = new List<Message>();
		public void Send(Message message) { Sent.Add(message); }
	}

	[Fact]
	public void MessageReachesConnection()
	{
		CreateMessage create = Message.Create;
		var connection = new Connection();
		// The object[] fills the params array, so the message holds two values: 3 and "north".
		connection.Send(create("move", new object[] { 3, "north" }));

		var message = connection.Sent.Single();
		Assert.Equal("move", message.Type);
		Assert.Equal(2, message.Count);
		Assert.Equal(3, message[0]);
		Assert.Equal("north", message[1]);
	}
}
