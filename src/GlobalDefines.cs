using System;
using System.Globalization;
using UnityEngine;

namespace GameDefines
{
	/// <summary>
	/// Game-wide helpers: number formatting for the UI (currency amounts with K/M/B... suffixes wrapped
	/// in a TextMesh Pro colour tag, percentages, hours) and small comparisons.
	/// </summary>
	public static class GlobalDefines
	{
		private const string DEBUG_LOG_PREFIX = "[GlobalDefines] ";

		#region Cheats
		/// <summary>
		/// Debug cheat: when set, every level holds a single fruit (ControllerWaves reads it).
		/// </summary>
		public static bool _cheatSmallLevels = false;
		#endregion

		#region Private_Variables
		// One suffix per power of 1000: 1K = 10^3, 1M = 10^6 ... 1Dc = 10^33.
		private static readonly string[] NUMBER_SUFFIXES = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };
		#endregion

		#region Public_Methods
		/// <summary>
		/// Formats an amount for display and wraps it in a TMP colour tag, e.g. 1234567 with white gives
		/// "&lt;#FFFFFFFF&gt;1.23M&lt;/color&gt;". Below 1000 the amount is shown as it is (one decimal at most);
		/// above, it is truncated (never rounded up) to three significant digits with the suffix of its
		/// power of 1000. Past the last suffix it is shown in scientific notation.
		/// </summary>
		public static string DoubleToFormattedString(this double value, Color colour)
		{
			return "<#" + ColorUtility.ToHtmlStringRGBA(colour) + ">" + DoubleToFormattedString(value) + "</color>";
		}

		/// <summary>
		/// A percentage (20 = 20 percent) as text, e.g. 20 -> "20%", 12.5 -> "12.5%".
		/// </summary>
		public static string PercentageToFormattedString(double percentage)
		{
			return TrimmedNumber(percentage) + "%";
		}

		/// <summary>
		/// A number of hours as text, without a unit (the caller adds it), e.g. 2 -> "2", 1.5 -> "1.5".
		/// </summary>
		public static string HoursToFormattedString(double hours)
		{
			return TrimmedNumber(hours);
		}

		/// <summary>
		/// True when a and b differ by no more than the tolerance.
		/// </summary>
		public static bool IsApproximately(float a, float b, float tolerance)
		{
			return Math.Abs(a - b) <= tolerance;
		}
		#endregion

		#region Private_Methods
		private static string DoubleToFormattedString(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				Debug.LogWarning(DEBUG_LOG_PREFIX + "cannot format " + value);
				return "0";
			}

			string sign = value < 0 ? "-" : "";
			double abs = Math.Abs(value);

			if (abs < 1000.0)
			{
				return sign + TrimmedNumber(Math.Floor(abs * 10.0) / 10.0);
			}

			int tier = (int)Math.Floor(Math.Log10(abs) / 3.0);
			if (tier >= NUMBER_SUFFIXES.Length)
			{
				return sign + abs.ToString("0.00e0", CultureInfo.InvariantCulture);
			}

			double scaled = abs / Math.Pow(1000.0, tier);
			// Log10 can land just under a power of 1000 (e.g. 999999.9999), keep the mantissa below 1000.
			if (scaled >= 1000.0 && tier + 1 < NUMBER_SUFFIXES.Length)
			{
				tier++;
				scaled /= 1000.0;
			}

			string number;
			if (scaled < 10.0)
			{
				number = (Math.Floor(scaled * 100.0) / 100.0).ToString("0.##", CultureInfo.InvariantCulture);
			}
			else if (scaled < 100.0)
			{
				number = (Math.Floor(scaled * 10.0) / 10.0).ToString("0.#", CultureInfo.InvariantCulture);
			}
			else
			{
				number = Math.Floor(scaled).ToString("0", CultureInfo.InvariantCulture);
			}

			return sign + number + NUMBER_SUFFIXES[tier];
		}

		private static string TrimmedNumber(double value)
		{
			return value.ToString("0.#", CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
