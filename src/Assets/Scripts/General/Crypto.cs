using System;
using System.Security.Cryptography;
using System.Text;

//! Hashes for the server requests.
public static class Crypto
{
	//! MD5 of the UTF-8 bytes of the text, as lowercase hex.
	public static string Md5(string text)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}
}
