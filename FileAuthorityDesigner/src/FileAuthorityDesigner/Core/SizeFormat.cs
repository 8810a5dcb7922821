/*
 * Divides by 1024 until the value is under 1024 or TB is reached, so 1536 gives "1.5 KB" and plain
 * bytes show no decimal.
 */
using System;

namespace FileAuthorityDesigner.Core
{
	/// <summary>
	/// バイト数を表示用の文字列にする
	/// </summary>
	internal static class SizeFormat
	{
		public static string Text(long bytes)
		{
			string[] units = new string[] { "B", "KB", "MB", "GB", "TB" };
			double   value = bytes;
			int      unit = 0;
			while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
			{
				value /= 1024;
				unit++;
			}
			return value.ToString(unit == 0 ? "0" : "0.0") + " " + units[unit];
		}
	}
}
