using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Jam.ExtensionMethods
{
    /// <summary>
    /// Extension methods for strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Salt of the key derivation of <see cref="EncryptAES"/> and <see cref="DecryptAES"/>.
        /// </summary>
        private static readonly byte[] cSalt = Encoding.UTF8.GetBytes("Jam.ExtensionMethods.AES");

        /// <summary>
        /// Rounds of the key derivation.
        /// </summary>
        private const int cIterations = 10000;

        /// <summary>
        /// Formats the string with the arguments in the current culture.
        /// </summary>
        /// <param name="pFormat">The format string.</param>
        /// <param name="pArgs">The arguments.</param>
        /// <returns>The formatted string.</returns>
        public static string FormatString(this string pFormat, params object[] pArgs)
        {
            return String.Format(CultureInfo.CurrentCulture, pFormat, pArgs);
        }

        /// <summary>
        /// Formats the string with the arguments in the invariant culture.
        /// </summary>
        /// <param name="pFormat">The format string.</param>
        /// <param name="pArgs">The arguments.</param>
        /// <returns>The formatted string.</returns>
        public static string FormatStringInv(this string pFormat, params object[] pArgs)
        {
            return String.Format(CultureInfo.InvariantCulture, pFormat, pArgs);
        }

        /// <summary>
        /// True when the string is null or empty.
        /// </summary>
        /// <param name="pString">The string.</param>
        /// <returns>Whether it is null or empty.</returns>
        public static bool IsNullOrEmpty(this string pString)
        {
            return String.IsNullOrEmpty(pString);
        }

        /// <summary>
        /// True when the string has at least one character.
        /// </summary>
        /// <param name="pString">The string.</param>
        /// <returns>Whether it is neither null nor empty.</returns>
        public static bool IsNotNullOrEmpty(this string pString)
        {
            return !String.IsNullOrEmpty(pString);
        }

        /// <summary>
        /// Encrypts the text with AES; the key is derived from the password. The result is Base64 text
        /// holding a random initialization vector and the cipher text.
        /// </summary>
        /// <param name="pPlainText">The text.</param>
        /// <param name="pPassword">The password.</param>
        /// <returns>The encrypted text.</returns>
        public static string EncryptAES(this string pPlainText, string pPassword)
        {
            using (Aes lAes = CreateAes(pPassword))
            {
                lAes.GenerateIV();

                using (MemoryStream lStream = new MemoryStream())
                {
                    lStream.Write(lAes.IV, 0, lAes.IV.Length);

                    using (CryptoStream lCrypto = new CryptoStream(lStream, lAes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] lPlain = Encoding.UTF8.GetBytes(pPlainText ?? String.Empty);
                        lCrypto.Write(lPlain, 0, lPlain.Length);
                    }

                    return Convert.ToBase64String(lStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Decrypts text made by <see cref="EncryptAES"/> with the same password.
        /// </summary>
        /// <param name="pCipherText">The encrypted text.</param>
        /// <param name="pPassword">The password.</param>
        /// <returns>The plain text.</returns>
        public static string DecryptAES(this string pCipherText, string pPassword)
        {
            byte[] lData = Convert.FromBase64String(pCipherText);

            using (Aes lAes = CreateAes(pPassword))
            {
                int lIvLength = lAes.BlockSize / 8;
                byte[] lIv = new byte[lIvLength];

                Array.Copy(lData, lIv, lIvLength);
                lAes.IV = lIv;

                using (MemoryStream lStream = new MemoryStream(lData, lIvLength, lData.Length - lIvLength))
                using (CryptoStream lCrypto = new CryptoStream(lStream, lAes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader lReader = new StreamReader(lCrypto, Encoding.UTF8))
                {
                    return lReader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Creates an AES instance with a 256-bit key derived from the password.
        /// </summary>
        private static Aes CreateAes(string pPassword)
        {
            Aes lAes = Aes.Create();

            using (Rfc2898DeriveBytes lDerive = new Rfc2898DeriveBytes(pPassword ?? String.Empty, cSalt, cIterations))
            {
                lAes.Key = lDerive.GetBytes(32);
            }

            return lAes;
        }
    }
}
