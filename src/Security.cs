/*
 * Decrypts "ciphertext:IV" text, both parts Base64, with AES in CBC mode and PKCS7 padding, and
 * returns UTF-8 text.
 */
namespace DTicketScannerCE {
    using System;
    using System.Text;
    using System.Security.Cryptography;

    internal static class Security {
        private static string keyStr = "YOUR-16-BYTE-KEY";
        public static string Decrypt(string cipherText) {
            // Text without a colon has no part 1, so reading the IV throws
            // IndexOutOfRangeException.
            string[] ciphertexts = cipherText.Split(':');
            var rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.BlockSize = 128;
            rijndaelManaged.KeySize = 256;
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.PKCS7;
            var ivArr_64 = Convert.FromBase64String(ciphertexts[1]);
            var ivArr = new byte[16];
            // Only the first 16 decoded bytes become the IV, and fewer than 16 throws.
            Array.Copy(ivArr_64, ivArr, 16);
            var keyArr_ = Encoding.UTF8.GetBytes(keyStr.ToCharArray(), 0, keyStr.ToCharArray().Length);
            var keyArr = new byte[16];
            // The key is the first 16 UTF-8 bytes of keyStr.
            Array.Copy(keyArr_, keyArr, 16);
            rijndaelManaged.IV = ivArr;
            rijndaelManaged.Key = keyArr;
            var decitptor = rijndaelManaged.CreateDecryptor();
            var cipherArr = Convert.FromBase64CharArray(ciphertexts[0].ToCharArray(), 0, ciphertexts[0].Length);
            // Padding that does not check out, as from a wrong key or IV, throws
            // CryptographicException.
            var tgtArr = decitptor.TransformFinalBlock(cipherArr, 0, cipherArr.Length);
            return Encoding.UTF8.GetString(tgtArr, 0, tgtArr.Length);
        }


    }

}
