using UnityEngine;
using System;
using System.Globalization;

//! Small helpers: time and vector texts, random strings, name checks.
public static class Utils
{
	private const string randomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	//! Seconds as "m:ss".
	public static string ToTimeStr(float seconds)
	{
		int total = Mathf.FloorToInt(seconds);
		return (total / 60) + ":" + (total % 60).ToString("00");
	}

	//! A vector as "x,y,z" (invariant culture, full precision, no ';' or ':').
	public static string VectorToStr(Vector3 v)
	{
		return v.x.ToString("R", CultureInfo.InvariantCulture) + "," +
			v.y.ToString("R", CultureInfo.InvariantCulture) + "," +
			v.z.ToString("R", CultureInfo.InvariantCulture);
	}

	public static Vector3 StrToVector(string s)
	{
		string[] parts = s.Split(',');
		return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture),
			float.Parse(parts[1], CultureInfo.InvariantCulture),
			float.Parse(parts[2], CultureInfo.InvariantCulture));
	}

	//! A random string of letters and digits (UnityEngine.Random, so runs repeat).
	public static string RandomString(int length)
	{
		string s = "";
		for (int i = 0; i < length; i++)
			s += randomChars[UnityEngine.Random.Range(0, randomChars.Length)];
		return s;
	}

	//! Index of the first character of the name that is not allowed (letters, digits, space, '_', '-', '.'); -1 when the name is valid.
	public static int IsNameValid(string name)
	{
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (!(char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || c == '.'))
				return i;
		}
		return -1;
	}

	public static int StringIndexInArray(string[] array, string s)
	{
		return Array.IndexOf(array, s);
	}
}
