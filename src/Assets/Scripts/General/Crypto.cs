using System.Security.Cryptography;
using System.Text;

//! Hashes for the server requests.
public static class Crypto
{
	//! MD5 of the UTF-8 bytes of the text, as lowercase hex.
	public static string Md5(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
			sb.Append(hash[i].ToString("x2"));
		return sb.ToString();
	}
}
