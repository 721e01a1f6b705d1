/*
 * Builds credential strings and encrypts or decrypts license files with a key derived from a user
 * ID and a machine identifier. Credentials assembles its two strings from static fragments each
 * time a property is read. Crypt turns the ID and machine value into an 8-character password,
 * takes its UTF-16 bytes as both the Rijndael key and the IV, and exchanges Base64 text.
 * Decryption with a machine ID tries that key first and falls back to the legacy GUID-based key
 * when the result does not look like XML.
 */
using LicenseVerifierLibrary.Tools;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LicenseVerifierLibrary.Encryption
{
    public class Credentials
    {
		/// <summary>
		/// Fragments shared by both properties; changing any of them changes every string built
		/// from them.
		/// </summary>
		static string Company = "velranex";
		static string star = "*";
		static string S0 = "PASSWORD_PLACEHOLDER";
		static string S1 = "PLACE";
		static string S2 = "SERVICE";
		static string S3 = "USER";
		static string S4 = "HOLDER";
		static string S5 = "_";

		/// <summary>
		/// Concatenates star, Company, underscore, S2, S5, S3, then underscore, S1, S4 and a
		/// closing star.
		/// </summary>
		public static string _U
		{
			get
			{
				return string.Format("{0}{1}_{2}{3}{4}", star, Company, S2, S5, S3) + string.Format("_{0}{1}{2}", S1, S4, star);
			}
		}

		/// <summary>
		/// Separator read by _P as Credentials.s, because _P's local variable named s hides this
		/// field.
		/// </summary>
		static char s = '_';

		public static string _P
		{
			get
			{
                // Company, then S0 followed by two separators, then an underscore ahead of the
                // digits the loop appends.
                string s = string.Format("{0}{1}_{2}{3}{4}", star, Company, S0, Credentials.s, Credentials.s) + "_";
                 
				// Appends i for 1 through 4, so four digits in ascending order come before the
				// final star.
				for (int i = 1; i < 5; i++)
				{
					s += i.ToString();
				}

				return s + star;
            }
		}
	}

    /// <summary>
    /// Derives an 8-character password per call and uses it both as key and IV, so the same inputs
    /// must be supplied to decrypt what was encrypted.
    /// </summary>
    public class Crypt : global::LicenseVerifierLibrary.Interfaces.ICryptService
    {
		/// <summary>
		/// Legacy password generation
		/// Uses machine GUID + its checksum
		/// </summary>
		private string _P_Legacy(string Username)
		{
			string un = Username;
			string asciiToHex = "";
			CheckSum cs = new CheckSum();
			// The checksum covers the upper-cased GUID text, and the password input becomes
			// Username + GUID + "-" + checksum.
			cs.add(MachineID.mGetNewGUID().ToString().ToUpper());
			string _P = MachineID.mGetNewGUID().ToString().ToUpper() + "-" + cs.get().ToString();
			un += _P;

			// Each character becomes its numeric code in at least two lowercase hex digits, for
			// example 'A' (65) gives "41".
			foreach (int asciiCode in un)
			{
				asciiToHex += string.Format("{0:x2}", Convert.ToUInt32(asciiCode.ToString()));
			}

			un = asciiToHex;
			un = DTHasher.GetStringMD5Hash(un);

			// When the hash is shorter than 8 characters, pad it so it is not too short.
			if (un.Length > 8)
			{
				un = un.Substring(0, 8);
			}
			else if (un.Length < 8)
			{
				// Append additional chars to make it 8 digits.
				int length = 8 - un.Length;

				// Pads with the loop index as text, for example 5 characters become 5 + "012", so
				// the result is still 8 characters.
				for (int i = 0; i < length; i++)
				{
					un += i;
				}
			}

			return un;
		}

		/// <summary>
		/// Backend-compatible password generation
		/// Formula: CompanyId.ToLower() + MachineId.ToUpper() = md5(hex(chars)).substring(0,8)
		/// </summary>
		private string _P_Backend(string Username, string MachineId)
		{
			// Example: Username "Ab" and MachineId "x1" give "abX1", which the loop below turns
			// into "61625831" before hashing.
			string un = Username.ToLower();
			string mid = MachineId.ToUpper();
			un += mid;

			string asciiToHex = "";
			foreach (int asciiCode in un)
			{
				asciiToHex += string.Format("{0:x2}", Convert.ToUInt32(asciiCode.ToString()));
			}

			un = asciiToHex;
			un = DTHasher.GetStringMD5Hash(un);

			// Eight characters are kept because their UTF-16 bytes, 8 × 2 = 16, form the 128-bit
			// key and IV.
			if (un.Length > 8)
			{
				un = un.Substring(0, 8);
			}
			else if (un.Length < 8)
			{
				int length = 8 - un.Length;
				for (int i = 0; i < length; i++)
				{
					un += i;
				}
			}

			return un;
		}

		/// <summary>
		/// Reads the whole plain-text file, encrypts it with the legacy key and returns Base64
		/// text; any failure, including a missing file, yields an empty string.
		/// </summary>
		public string EnCrypt(string UserId, string FilePath)
		{
			try
			{
				string data = string.Empty;
				using (StreamReader theReader = new StreamReader(FilePath))
				{
					UnicodeEncoding UE = new UnicodeEncoding();
					byte[] key = UE.GetBytes(_P_Legacy(UserId));
					RijndaelManaged RMCrypto = new RijndaelManaged();
					// Key and IV are the same 16 bytes, so DeCrypt must rebuild the identical
					// password to reverse this.
					ICryptoTransform ict = RMCrypto.CreateEncryptor(key, key);
					using DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
					using (MemoryStream memory = new MemoryStream())
					{
						using (CryptoStream encStream = new CryptoStream(memory, ict, CryptoStreamMode.Write))
						{
							using (StreamWriter theWriter = new StreamWriter(encStream))
							{
								theWriter.Write(theReader.ReadToEnd());

								theWriter.Flush();

								// Writes the padded final block into memory before it is read;
								// without it the last block would be missing from the output.
								encStream.FlushFinalBlock();

								theWriter.Flush();
		
								// GetBuffer can be larger than the written data, so only
								// memory.Length bytes are encoded.
								data = Convert.ToBase64String(memory.GetBuffer(), 0, Convert.ToInt32(memory.Length.ToString()));
							}
						}
					}
				}
				return data;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Same as the two-argument EnCrypt, except that the key comes from _P_Backend(UserId,
		/// MachineId) instead of the machine GUID.
		/// </summary>
		public string EnCrypt(string UserId, string MachineId, string FilePath)
		{
			try
			{
				string data = string.Empty;
				using (StreamReader theReader = new StreamReader(FilePath))
				{
					UnicodeEncoding UE = new UnicodeEncoding();
					byte[] key = UE.GetBytes(_P_Backend(UserId, MachineId));
					RijndaelManaged RMCrypto = new RijndaelManaged();
					ICryptoTransform ict = RMCrypto.CreateEncryptor(key, key);
					using DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
					using (MemoryStream memory = new MemoryStream())
					{
						using (CryptoStream encStream = new CryptoStream(memory, ict, CryptoStreamMode.Write))
						{
							using (StreamWriter theWriter = new StreamWriter(encStream))
							{
								theWriter.Write(theReader.ReadToEnd());

								theWriter.Flush();

								encStream.FlushFinalBlock();

								theWriter.Flush();
		
								data = Convert.ToBase64String(memory.GetBuffer(), 0, Convert.ToInt32(memory.Length.ToString()));
							}
						}
					}
				}
				return data;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Expects the file to hold Base64 text produced by the legacy EnCrypt; a wrong key, bad
		/// Base64 or a missing file returns an empty string.
		/// </summary>
		public string DeCrypt(string UserId, string FilePath)
		{
			try
			{
				string txt;
				using (StreamReader theReader = new StreamReader(FilePath))
				{
					RijndaelManaged RMCrypto = new RijndaelManaged();
					UnicodeEncoding UE = new UnicodeEncoding();
					byte[] key = UE.GetBytes(_P_Legacy(UserId));
					ICryptoTransform ict = RMCrypto.CreateDecryptor(key, key);
					using DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
					using (MemoryStream memory = new MemoryStream(Convert.FromBase64String(theReader.ReadToEnd())))
					{
						using (CryptoStream encStream = new CryptoStream(memory, ict, CryptoStreamMode.Read))
						{
							using (StreamReader theWriter = new StreamReader(encStream))
							{
								txt = theWriter.ReadToEnd();
							}
						}
					}
				}
				return txt;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Decrypts with the machine-ID key and accepts the result only if, after leading
		/// whitespace, it starts with "&lt;"; otherwise, or on any exception, returns the legacy
		/// DeCrypt result.
		/// </summary>
		public string DeCrypt(string UserId, string MachineId, string FilePath)
		{
			// Try with machine-specific password first
			try
			{
				string encryptedData;
				using (StreamReader theReader = new StreamReader(FilePath))
				{
					encryptedData = theReader.ReadToEnd();
				}

				string result;
				// The file is read and closed first, so the fallback call can reopen the same
				// path.
				using (MemoryStream memory = new MemoryStream(Convert.FromBase64String(encryptedData)))
				{
					RijndaelManaged RMCrypto = new RijndaelManaged();
					UnicodeEncoding UE = new UnicodeEncoding();
					byte[] key = UE.GetBytes(_P_Backend(UserId, MachineId));
					ICryptoTransform ict = RMCrypto.CreateDecryptor(key, key);
					using DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
					using (CryptoStream encStream = new CryptoStream(memory, ict, CryptoStreamMode.Read))
					{
						using (StreamReader theWriter = new StreamReader(encStream))
						{
							result = theWriter.ReadToEnd();
						}
					}
				}
				// Check if decryption produced valid XML
				if (!string.IsNullOrEmpty(result) && (result.TrimStart().StartsWith("<?xml") || result.TrimStart().StartsWith("<")))
				{
					// A non-markup result is treated as a wrong-key decryption, so control falls
					// through to the legacy attempt below.
					return result;
				}
			}
			catch { }

			// Fall back to legacy password
			return DeCrypt(UserId, FilePath);
		}

		/// <summary>
		/// Trims surrounding whitespace first, so " abc " and "abc" hash the same; a null input
		/// throws.
		/// </summary>
		public string GetStringHash(string input)
		{
			return DTHasher.GetStringMD5Hash(input.Trim());
		}
	}
}
