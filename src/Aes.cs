using System;
using System.Text;

/// <summary>
/// Encryption for FileUtility's save files: AES-256 (CBC, PKCS7) with a fixed key. The string pair
/// works per line, so EncryptString gives one Base64 line.
/// </summary>
public static class Aes
{
	private static readonly byte[] KEY = Encoding.UTF8.GetBytes("Project-SaveData-AES-Key-32bytes");
	private static readonly byte[] IV = Encoding.UTF8.GetBytes("SaveData-AES-IV!");

	public static byte[] EncryptByte(byte[] src)
	{
		using (System.Security.Cryptography.Aes aes = Create()) {
			return aes.EncryptCbc(src, IV);
		}
	}

	public static byte[] DecryptByte(byte[] src)
	{
		using (System.Security.Cryptography.Aes aes = Create()) {
			return aes.DecryptCbc(src, IV);
		}
	}

	public static string EncryptString(string src)
	{
		return Convert.ToBase64String(EncryptByte(Encoding.UTF8.GetBytes(src)));
	}

	public static string DecryptString(string src)
	{
		return Encoding.UTF8.GetString(DecryptByte(Convert.FromBase64String(src)));
	}

	private static System.Security.Cryptography.Aes Create()
	{
		System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
		aes.Key = KEY;
		return aes;
	}
}
