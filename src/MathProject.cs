using System;
using UnityEngine;

/// <summary>
/// Float helpers in the manner of Mathf, usable as static methods or as extension methods on float
/// (e.g. t.Clamp01(), a.Approximately(b), t.Repeat(length)).
/// </summary>
public static class MathProject
{
	/// <summary>
	/// True when a and b are equal within a small relative tolerance (Mathf.Approximately).
	/// </summary>
	public static bool Approximately(this float a, float b)
	{
		return Mathf.Approximately(a, b);
	}

	/// <summary>
	/// The value limited to 0..1.
	/// </summary>
	public static float Clamp01(this float value)
	{
		return Mathf.Clamp01(value);
	}

	/// <summary>
	/// Loops t so that it stays within 0..length (as Mathf.Repeat), e.g. 5.5 with length 2 gives 1.5.
	/// </summary>
	public static float Repeat(this float t, float length)
	{
		float result = t - (float)Math.Floor(t / length) * length;
		if (result < 0f) { return 0f; }
		if (result > length) { return length; }
		return result;
	}
}
