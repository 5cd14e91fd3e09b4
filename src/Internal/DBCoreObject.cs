using System.Collections.Generic;
using System.Linq;

namespace PlayerIO.GameLibrary.Internal
{
	/// <summary>
	/// The values of an object or array, reached through dot-separated property expressions
	/// such as "stats.wins" or "bag.0.name".
	/// </summary>
	public abstract class DBCoreObject<T>
	{
		public readonly Dictionary<T, BigDBValue> ValuesDict = new Dictionary<T, BigDBValue>();
		/// <summary>
		/// Keys set or removed here since the last successful save.
		/// </summary>
		internal readonly HashSet<T> Changed = new HashSet<T>();

		/// <summary>
		/// Turns one step of an expression into a key.
		/// </summary>
		protected abstract T ToKey(string step);

		/// <summary>
		/// Get gives null when a step is missing or holds no object or array. Set creates missing
		/// objects on the way. Remove does nothing when the last step is missing.
		/// </summary>
		internal BigDBValue PerformDeepAction(string propertyExpression, DeepAction action, BigDBValue value)
		{
			int dot = propertyExpression.IndexOf('.');
			T key = ToKey(dot < 0 ? propertyExpression : propertyExpression.Substring(0, dot));
			BigDBValue found;
			ValuesDict.TryGetValue(key, out found);
			if (dot >= 0)
			{
				string rest = propertyExpression.Substring(dot + 1);
				if (found == null && action == DeepAction.Set)
					found = ValuesDict[key] = new BigDBValue.Object(new DatabaseObject());
				if (found == null)
					return null;
				if (found.Type == DbValueType.Obj)
					return found.GetObject().Core.PerformDeepAction(rest, action, value);
				if (found.Type == DbValueType.Array)
					return found.GetArray().Core.PerformDeepAction(rest, action, value);
				if (action == DeepAction.Set)
					throw new PlayerIOError(ErrorCode.GeneralError, "Cannot set " + rest + " in " + key + ", which holds a " + found.Type);
				return null;
			}
			if (action == DeepAction.Get)
				return found;
			Changed.Add(key);
			if (action == DeepAction.Set)
				ValuesDict[key] = value;
			else
				ValuesDict.Remove(key);
			return value;
		}

		public BigDBValue DeepGet(string propertyExpression, bool throwIfMissing)
		{
			BigDBValue value = PerformDeepAction(propertyExpression, DeepAction.Get, null);
			if (value == null && throwIfMissing)
				throw new PlayerIOError(ErrorCode.GeneralError, "Missing property: " + propertyExpression);
			return value;
		}

		public void DeepSet(string propertyExpression, BigDBValue value)
		{
			PerformDeepAction(propertyExpression, DeepAction.Set, value);
		}
	}

	/// <summary>
	/// The string-keyed values of a DatabaseObject.
	/// </summary>
	public class ObjectDBCoreObject : DBCoreObject<string>
	{
		protected override string ToKey(string step)
		{
			return step;
		}

		public override string ToString()
		{
			return "{" + string.Join(",", ValuesDict.Select(p => p.Key + ":" + p.Value.GetAsObject())) + "}";
		}
	}

	/// <summary>
	/// The index-keyed values of a DatabaseArray.
	/// </summary>
	public class ArrayDBCoreObject : DBCoreObject<int>
	{
		/// <summary>
		/// Throws FormatException for a step that is not a number.
		/// </summary>
		protected override int ToKey(string step)
		{
			return int.Parse(step);
		}

		public override string ToString()
		{
			return "[" + string.Join(",", ValuesDict.OrderBy(p => p.Key).Select(p => p.Value.GetAsObject())) + "]";
		}
	}
}
