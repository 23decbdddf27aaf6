using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace EvdaFen.Common.Encryption
{
	/// <summary>
	/// Simple Rijndael encryption and decryption class
	/// </summary>
	public class RijndaelSimple
	{
		const int InitVectorLength = 16;

		/// <summary>
		/// Encrypt to return a base64 encoded encrypted string
		/// </summary>
		/// <param name="plainText">Plain text to encrypt</param>
		/// <param name="passPhrase">Pass phrase to use to generate symmetric key</param>
		/// <param name="saltValue">Salt value to use for slow hashing</param>
		/// <param name="keySize">Key size to use</param>
		/// <returns>Base64 encoded encrypted value</returns>
		public static string Encrypt(string plainText, string passPhrase, string saltValue, int keySize)
		{
			var saltByte = Encoding.UTF8.GetBytes(saltValue);
			return Convert.ToBase64String(Encrypt(plainText, passPhrase, saltByte, keySize));
		}

		/// <summary>
		/// Encrypt to return an encrypted byte array
		/// </summary>
		/// <param name="plainText">Plain text to encrypt</param>
		/// <param name="passPhrase">Pass phrase to use to generate symmetric key</param>
		/// <param name="saltValue">Salt byte array to use for slow hashing</param>
		/// <param name="keySize">Key size to use</param>
		/// <returns>Encrypted value</returns>
		public static byte[] Encrypt(string plainText, string passPhrase, byte[] saltValue, int keySize)
		{
			var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
#pragma warning disable CA5379 // This method uses an insecure cryptographic hashing function for backward compatibility.
			var pwdGen = new Rfc2898DeriveBytes(passPhrase, saltValue);
#pragma warning restore CA5379
			var symmetricKey = pwdGen.GetBytes(keySize/8);
			var initVector = pwdGen.GetBytes(InitVectorLength);
			byte[] cipherTextBytes;
			RijndaelManaged symmetricProvider = null;
            try
			{
				symmetricProvider = new RijndaelManaged
				{
					Mode = CipherMode.CBC
				};
				var encryptor = symmetricProvider.CreateEncryptor(symmetricKey, initVector);
				using (var memStream = new MemoryStream())
				{
					using (var cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
					{
						cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
						cryptoStream.FlushFinalBlock();

						cipherTextBytes = memStream.ToArray();

						cryptoStream.Close();
					}
					memStream.Close();
				}
			}
			finally
			{
				symmetricProvider?.Clear();
			}
			return cipherTextBytes;
		}

		/// <summary>
		/// Decrypt a base64 encoded encrypted value
		/// </summary>
		/// <param name="cipherText">Encrypted value to decrypt</param>
		/// <param name="passPhrase">Pass phrase to use to generate symmetric key</param>
		/// <param name="saltValue">Salt value to use for slow hashing</param>
		/// <param name="keySize">Key size to use</param>
		/// <returns>Decrypted string</returns>
		public static string Decrypt(string cipherText, string passPhrase, string saltValue, int keySize)
		{
			var saltbyte = Encoding.UTF8.GetBytes(saltValue);
			return Decrypt(Convert.FromBase64String(cipherText), passPhrase, saltbyte, keySize);
		}

		/// <summary>
		/// Decrypt an encrypted byte array
		/// </summary>
		/// <param name="cipherText">Encrypted value to decrypt</param>
		/// <param name="passPhrase">Pass phrase to use to generate symmetric key</param>
		/// <param name="saltValue">Salt byte array to use for slow hashing</param>
		/// <param name="keySize">Key size to use</param>
		/// <returns>Decrypted string</returns>
		public static string Decrypt(byte[] cipherText, string passPhrase, byte[] saltValue, int keySize)
		{
#pragma warning disable CA5379 // This method uses an insecure cryptographic hashing function for backward compatibility.
			var pwdGen = new Rfc2898DeriveBytes(passPhrase, saltValue);
#pragma warning restore CA5379
			var symmetricKey = pwdGen.GetBytes(keySize/8);
			var initVector = pwdGen.GetBytes(InitVectorLength);
			byte[] plainTextBytes;
			int decryptedByteCount;
			RijndaelManaged symmetricProvider = null;

			try
			{
				symmetricProvider = new RijndaelManaged
				{
					Mode = CipherMode.CBC
				};
				var decryptor = symmetricProvider.CreateDecryptor(symmetricKey, initVector);
				using (var memStream = new MemoryStream(cipherText))
				{
					using (var cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
					{
						plainTextBytes = new byte[cipherText.Length];
						// One Read may stop short of the last block, so read until the stream ends.
						decryptedByteCount = cryptoStream.ReadAtLeast(plainTextBytes, plainTextBytes.Length, throwOnEndOfStream: false);
						cryptoStream.Close();
					}
					memStream.Close();
				}
			}
			finally
			{
				symmetricProvider?.Clear();
			}
			return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
		}

		/// <summary>
		/// Encrypt to return a base64 encoded encrypted string
		/// </summary>
		/// <param name="plainText">Plain text to encrypt</param>
		/// <param name="passPhrase">Pass phrase to use to generate symmetric key</param>
		/// <param name="saltValue">Salt value to use for slow hashing</param>
		/// <param name="hashAlgorithm">Hash algorithm to use</param>
		/// <param name="passwordIterations">Number of iterations to use</param>
		/// <param name="initVector">Initialisation vector</param>
		/// <param name="keySize">Key size to use</param>
		/// <returns>Base64 encoded encrypted value</returns>
		[Obsolete("This method uses an obsolete key derivation method but is retained for compatibility. Use Encrypt overload without specifying hashAlgorithm, passwordIterations or initVector in new implementations.")]
		public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
		{
			var initVectorBytes = Encoding.UTF8.GetBytes(initVector);
			var saltValueBytes = Encoding.UTF8.GetBytes(saltValue);
			var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
#pragma warning disable CA5379 // This method uses an insecure cryptographic hashing function for backward compatibility.
            var pwdGen = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
#pragma warning restore CA5379
            var symmetricKey = pwdGen.GetBytes(keySize/8);
			byte[] cipherTextBytes;
			RijndaelManaged symmetricProvider = null;
			try
			{
				symmetricProvider = new RijndaelManaged
				{
					Mode = CipherMode.CBC
				};
				var encryptor = symmetricProvider.CreateEncryptor(symmetricKey, initVectorBytes);
				using (var memStream = new MemoryStream())
				{
					using (var cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
					{
						cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
						cryptoStream.FlushFinalBlock();

						cipherTextBytes = memStream.ToArray();

						cryptoStream.Close();
					}
					memStream.Close();
				}
			}
			finally
			{
				symmetricProvider?.Clear();
			}
			return Convert.ToBase64String(cipherTextBytes);
		}

		/// <summary>
		/// Decrypt a base64 encoded encrypted value
		/// </summary>
		/// <param name="cipherText">Encrypted value to decrypt</param>
		/// <param name="passPhrase">Pass phrase to use to generate symmetric key</param>
		/// <param name="saltValue">Salt value to use for slow hashing</param>
		/// <param name="hashAlgorithm">Hash algorithm to use</param>
		/// <param name="passwordIterations">Number of iterations to use</param>
		/// <param name="initVector">Initialisation vector</param>
		/// <param name="keySize">Key size to use</param>
		/// <returns>Decrypted string</returns>
		[Obsolete("This method uses an obsolete key derivation method but is retained for compatibility. Use Decrypt overload without specifying hashAlgorithm, passwordIterations or initVector in new implementations.")]
		public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
		{
			var initVectorBytes = Encoding.UTF8.GetBytes(initVector);
			var saltValueBytes = Encoding.UTF8.GetBytes(saltValue);
			var cipherTextBytes = Convert.FromBase64String(cipherText);
#pragma warning disable CA5379 // This method uses an insecure cryptographic hashing function for backward compatibility.
            var pwdGen = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
#pragma warning restore CA5379
			var symmetricKey = pwdGen.GetBytes(keySize/8);
			byte[] plainTextBytes;
			int decryptedByteCount;
			RijndaelManaged symmetricProvider = null;
			try
			{
				symmetricProvider = new RijndaelManaged
				{
					Mode = CipherMode.CBC
				};
				var decryptor = symmetricProvider.CreateDecryptor(symmetricKey, initVectorBytes);
				using (var memStream = new MemoryStream(cipherTextBytes))
				{
					using (var cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
					{
						plainTextBytes = new byte[cipherTextBytes.Length];
						// One Read may stop short of the last block, so read until the stream ends.
						decryptedByteCount = cryptoStream.ReadAtLeast(plainTextBytes, plainTextBytes.Length, throwOnEndOfStream: false);
						cryptoStream.Close();
					}
					memStream.Close();
				}
			}
			finally
			{
				symmetricProvider?.Clear();
			}
			return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
		}
	}
}
