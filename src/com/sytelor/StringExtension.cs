/*
 * Turns a numeric string, or the second overload's float, into a rounded percent such as "26%".
 */
using UnityEngine;

namespace com.sytelor
{
	public static class StringExtension
	{
		public static string ToPercent(this string str)
		{
			return Mathf.RoundToInt(float.Parse(str) * 100f) + "%";
		}

		public static string ToPercent(this string str, float value)
		{
			return Mathf.RoundToInt(value * 100f) + "%";
		}
	}
}
