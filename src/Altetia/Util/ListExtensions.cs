using System;
using System.Collections.Generic;

namespace Altetia.Util
{
	public static class ListExtensions
	{
		private static Random sz_Random = new Random();

		/// <summary>
		/// Fisher-Yates shuffle in place, for lists and arrays.
		/// </summary>
		public static void Shuffle<T>(this IList<T> _list)
		{
			for (int i = _list.Count - 1; i > 0; i--)
			{
				int j = sz_Random.Next(i + 1);
				T swap = _list[i];
				_list[i] = _list[j];
				_list[j] = swap;
			}
		}
	}
}
