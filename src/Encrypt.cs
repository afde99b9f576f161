using System;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex
{
	/// <summary>
	/// Encrypts the save texts with AES-GCM under a key hashed from the given string. The output is
	/// base64 of nonce, tag and cipher text; text that does not decrypt gives an empty string.
	/// </summary>
	public static class Encrypt
	{
		const int NonceSize = 12;
		const int TagSize = 16;

		public static ObscuredString EncryptString(ObscuredString text, ObscuredString key)
		{
			byte[] plain = Encoding.UTF8.GetBytes((string)text);
			byte[] output = new byte[NonceSize + TagSize + plain.Length];
			RandomNumberGenerator.Fill(new Span<byte>(output, 0, NonceSize));
			using (AesGcm aes = new AesGcm(GetKey(key), TagSize))
			{
				aes.Encrypt(new ReadOnlySpan<byte>(output, 0, NonceSize), plain,
					new Span<byte>(output, NonceSize + TagSize, plain.Length),
					new Span<byte>(output, NonceSize, TagSize));
			}
			return Convert.ToBase64String(output);
		}

		public static ObscuredString DecryptString(ObscuredString text, ObscuredString key)
		{
			try
			{
				byte[] input = Convert.FromBase64String(((string)text).Trim());
				if (input.Length < NonceSize + TagSize)
				{
					return string.Empty;
				}
				byte[] plain = new byte[input.Length - NonceSize - TagSize];
				using (AesGcm aes = new AesGcm(GetKey(key), TagSize))
				{
					aes.Decrypt(new ReadOnlySpan<byte>(input, 0, NonceSize),
						new ReadOnlySpan<byte>(input, NonceSize + TagSize, plain.Length),
						new ReadOnlySpan<byte>(input, NonceSize, TagSize), plain);
				}
				return Encoding.UTF8.GetString(plain);
			}
			catch (FormatException)
			{
				return string.Empty;
			}
			catch (CryptographicException)
			{
				return string.Empty;
			}
		}

		static byte[] GetKey(ObscuredString key)
		{
			return SHA256.HashData(Encoding.UTF8.GetBytes((string)key));
		}
	}
}
