using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption helpers: names that are safe in a file name and a URL, and the chains that prove a
/// world was unlocked on one device.
/// </summary>
public class EncDec
{
	/// <summary>
	/// AES of the text under a key made from the given one, in lowercase hex: the same text and key
	/// always give the same string.
	/// </summary>
	public static string CleanEncrypt(string text, string key)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
			return Convert.ToHexString(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7)).ToLowerInvariant();
		}
	}
	
	public static string getWorldChain(int world, string salt, string deviceId)
	{
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(salt)))
			return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes("World" + world + "|" + deviceId)));
	}
	
	public static bool isWorldChainCorrect(string chain, int world, string salt, string deviceId)
	{
		if (string.IsNullOrEmpty(chain)) return false;
		return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(chain), Encoding.UTF8.GetBytes(getWorldChain(world, salt, deviceId)));
	}
}
