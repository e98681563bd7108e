using System.Collections.Generic;

namespace OBTAVEL
{
	/// <summary>
	/// Values handed from one scene to another; they last while the game runs
	/// </summary>
	public static class BufferManager
	{
		private static readonly Dictionary<BufferManagerVars, object> vars = new Dictionary<BufferManagerVars, object>();

		public static void SetVar<T>(BufferManagerVars key, T value)
		{
			vars[key] = value;
		}

		/// <summary> The stored value, or the type's default while none is set </summary>
		public static T GetVar<T>(BufferManagerVars key)
		{
			object value;
			return vars.TryGetValue(key, out value) ? (T)value : default(T);
		}
	}
}
