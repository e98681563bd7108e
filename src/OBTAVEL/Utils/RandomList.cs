using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// List that hands out its items at random
	/// </summary>
	public class RandomList<T>
	{
		private readonly List<T> items;

		public RandomList(List<T> items)
		{
			this.items = items;
		}

		/// <summary> A random item of the list </summary>
		public T Get()
		{
			return items[Random.Range(0, items.Count)];
		}
	}
}
