// Stand-in for Java's java.util.HashMap, holding the string properties the game hands to Java.
using System.Collections.Generic;

namespace java.util
{
	public class HashMap : Dictionary<string, string>
	{
		/// <summary>
		/// Returns the value the key had before, or null.
		/// </summary>
		public object put(object key, object value)
		{
			string old;
			TryGetValue(key.ToString(), out old);
			this[key.ToString()] = value == null ? null : value.ToString();
			return old;
		}
	}
}
