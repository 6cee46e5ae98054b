using UnityEngine;
using System;
using System.Globalization;

//! Small helpers: time and vector texts, random strings, name checks.
public static class Utils
{
	private const string randomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	//! Seconds as "m:ss" (negative times count as 0).
	public static string ToTimeStr(float seconds)
	{
		int total = Mathf.FloorToInt(seconds);
		if (total < 0)
			total = 0;
		return (total / 60) + ":" + (total % 60).ToString("00", CultureInfo.InvariantCulture);
	}

	//! A vector as "x,y,z" (invariant culture, full precision, no ';' or ':').
	public static string VectorToStr(Vector3 v)
	{
		return v.x.ToString("R", CultureInfo.InvariantCulture) + "," +
			v.y.ToString("R", CultureInfo.InvariantCulture) + "," +
			v.z.ToString("R", CultureInfo.InvariantCulture);
	}

	//! The vector of a text written by VectorToStr (parentheses and spaces are ignored).
	public static Vector3 StrToVector(string s)
	{
		string[] parts = s.Trim().Trim('(', ')').Split(',');
		Vector3 v = Vector3.zero;
		if (parts.Length > 0)
			v.x = float.Parse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		if (parts.Length > 1)
			v.y = float.Parse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		if (parts.Length > 2)
			v.z = float.Parse(parts[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		return v;
	}

	//! A random string of letters and digits (UnityEngine.Random, so runs repeat).
	public static string RandomString(int length)
	{
		char[] chars = new char[Mathf.Max(length, 0)];
		for (int i = 0; i < chars.Length; i++)
			chars[i] = randomChars[UnityEngine.Random.Range(0, randomChars.Length)];
		return new string(chars);
	}

	//! Index of the first character of the name that is not allowed (letters, digits, space, '_', '-', '.'); -1 when the name is valid.
	public static int IsNameValid(string name)
	{
		if (name == null)
			return -1;
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (!(char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || c == '.'))
				return i;
		}
		return -1;
	}

	//! Index of s in the array; -1 when it is not there.
	public static int StringIndexInArray(string[] array, string s)
	{
		if (array == null)
			return -1;
		for (int i = 0; i < array.Length; i++)
			if (string.Equals(array[i], s))
				return i;
		return -1;
	}
}
