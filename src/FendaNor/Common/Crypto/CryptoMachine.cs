using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FendaNor.Common.Crypto
{
    /// <summary>
    /// Helper class for encryption and decryption of data. 
    /// </summary>
    public class CryptoMachine
    {
        /// <summary>
        /// Converts the hexa-coded ASCII value into corresponding character.
        /// </summary>
        /// <param name="Data">Data to be converted</param>
        /// <returns></returns>
        public static string ConvertHex2Ascii(string Data)
        {
            string a = "";
            string b = "";

            while (Data.Length > 0)
            {
                // Each pair of hex digits becomes one character with code 0 to 255. Example:
                // "4142" gives "AB". An odd length makes the last Substring throw.
                a = Convert.ToChar(Convert.ToUInt32(Data.Substring(0, 2), 16)).ToString();
                b += a;
                Data = Data.Substring(2, Data.Length - 2);
            }

            return b;
        }

        /// <summary>
        /// Converts the specified character into it's corresponding hexa-coded ASCII value.
        /// </summary>
        /// <param name="Data">The data.</param>
        /// <returns></returns>
        public static string ConvertAscii2Hex(string Data)
        {
            string a = "";
            string b;

            foreach (char c in Data.ToCharArray())
            {
                // Digits are padded to at least two. Code 10 gives "0A" and code 0x4E00 gives "4E00". Only
                // codes 0x00 to 0xFF give the two digits that ConvertHex2Ascii reads back.
                b = Convert.ToString((int)c, 16).PadLeft(2, '0');
                a += b;
            }

            return a.ToUpper();
        }

        /// <summary>
        /// Works same like BitConverter.ToString(data).Replace("-", "").
        /// </summary>
        /// <param name="data">data to convert</param>
        /// <returns>Converted string from bytes.</returns>
        public static string ConvertToHEX(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            string a = "";

            for (int i = 0; i < data.Length; i++)
            {
                // Prefixing "00" and keeping the last two characters fixes the width at two
                // digits. 0x0A gives "0A" and 0xFF gives "FF".
                string aux = "00" + Convert.ToString(data[i], 16).ToUpper();
                aux = aux.Substring(aux.Length - 2);
                a += aux;
            }

            return a;
        }

        /// <summary>
        /// Converts the data from internal HEX presentation to binary array
        /// </summary>
        /// <param name="hex">Data to convert.</param>
        /// <returns>Converted array of bytes.</returns>
        public static byte[] ConvertFromHEX(string hex)
        {
            if (hex == null)
            {
                return null;
            }

            if (hex.Length % 2 != 0)
            {
                throw new Exception("Invalid length of hex array.");
            }

            string aux = hex;
            string b;

            int ndx = 0;

            byte[] data = new byte[hex.Length / 2];

            while (aux.Length > 0)
            {
                b = aux.Substring(0, 2);
                aux = aux.Substring(2);
                // Convert.ToByte throws FormatException on any character that is not a hex digit.
                data[ndx] = Convert.ToByte(b, 16);
                ndx++;
            }

            return data;
        }

        /// <summary>
        /// Generates the keys required for data encryption / decryption
        /// </summary>
        /// <param name="Key">The key.</param>
        /// <param name="IV">The initialization vector.</param>
        public static void GenerateKeys(out byte[] Key, out byte[] IV)
        {
            // The provider's defaults give a 24-byte key and an 8-byte IV, the 3DES block size.
            TripleDESCryptoServiceProvider _crypter = new TripleDESCryptoServiceProvider();
            
            _crypter.GenerateKey();
            _crypter.GenerateIV();

            Key = _crypter.Key;
            IV = _crypter.IV;
        }

        /// <summary>
        /// Encrypts the data by 3DES.
        /// </summary>
        /// <param name="Data">The data.</param>
        /// <param name="Key">The key.</param>
        /// <param name="IV">Initialization vectr</param>
        /// <param name="paddings">The paddings.</param>
        /// <returns>
        /// Encrypted string in HEX format
        /// </returns>
        public static string EncryptBy3DES(string Data, byte[] Key, byte[] IV, out int paddings)
        {
            string Result;

            paddings = 0;

            if (Data == null)
            {
                return null;
            }

            if (Data.Length == 0)
            {
                return "";
            }

            if (Key == null || IV == null)
            {
                throw new Exception("Key or Initialization vector are not initialized.");
            }

            MemoryStream _OutputStream = new MemoryStream();

            TripleDESCryptoServiceProvider _crypter = new TripleDESCryptoServiceProvider();

            byte[] _TmpOut = null;
            
            CryptoStream _cryptoStream = new CryptoStream(_OutputStream, _crypter.CreateEncryptor(Key, IV), CryptoStreamMode.Write);
            try
            {
                // ASCIIEncoding turns every character above 0x7F into '?', so such characters do
                // not survive a round trip.
                byte[] _data = new ASCIIEncoding().GetBytes(Data);
                    
                _cryptoStream.Write(_data, 0, _data.Length);
                // FlushFinalBlock pads the last block, so the output is a whole number of 8-byte
                // blocks, even for input that already fills whole blocks.
                _cryptoStream.FlushFinalBlock();

                _TmpOut = _OutputStream.ToArray();
                    
                Result = CryptoMachine.ConvertToHEX(_TmpOut);
                // paddings is the ciphertext byte count minus the input length. 10 characters give
                // 16 bytes, so paddings is 6. 8 characters give 16 bytes, so paddings is 8. The
                // caller must keep this value for DecryptBy3DES.
                paddings = _TmpOut.Length - Data.Length;

                return Result;
            }
            finally
            {
                _cryptoStream.Close();
                _OutputStream.Close();
            }
        }

        /// <summary>
        /// Decrypts by 3DES.
        /// </summary>
        /// <param name="Data">The data.</param>
        /// <param name="Key">The key.</param>
        /// <param name="IV">Initializatiion vector</param>
        /// <param name="paddings">The number of paddings.</param>
        /// <returns>Decrypted string in ASCII format</returns>
        public static string DecryptBy3DES(string Data, byte[] Key, byte[] IV, int paddings)
        {
            if (Data == null)
            {
                return null;
            }

            if (Data.Length == 0)
            {
                return "";
            }

            if (Key == null || IV == null)
            {
                throw new Exception("Key or Initialization vector are not initialized.");
            }

            try
            {
                byte[] Buffer = new byte[Data.Length / 2];
                MemoryStream _memStream = new MemoryStream(CryptoMachine.ConvertFromHEX(Data));

                TripleDESCryptoServiceProvider _crypter = new TripleDESCryptoServiceProvider();

                CryptoStream _cryptoStream = new CryptoStream(_memStream, _crypter.CreateDecryptor(Key, IV), CryptoStreamMode.Read);

                // The buffer is as long as the ciphertext. The decryptor strips the block padding,
                // so the buffer's tail stays zero bytes, and Substring below cuts them off by
                // paddings. Example: 16 bytes in, 10 characters out, paddings 6. A paddings larger
                // than the buffer makes Substring throw, and that exception is not caught.
                byte[] _output = new byte[Data.Length / 2];
                int _tmp = _cryptoStream.Read(_output, 0, _output.Length);

                string Result = new ASCIIEncoding().GetString(_output);
                Result = Result.Substring(0, Result.Length - paddings);

                return Result;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Hashes by SHA1.
        /// </summary>
        /// <param name="dataIn">The data in.</param>
        /// <returns>String with hashed value</returns>
        public static string HashBySHA1(string dataIn)
        {
            // A null dataIn throws in GetBytes.
            byte[] _data = new ASCIIEncoding().GetBytes(dataIn);
            SHA1CryptoServiceProvider _hasher = new SHA1CryptoServiceProvider();

            byte[] _hashed = _hasher.ComputeHash(_data);

            // The 20 hash bytes are decoded as ASCII, so each byte above 0x7F becomes '?'. The
            // result is always 20 characters long.
            return new ASCIIEncoding().GetString(_hashed);
        }
    }
}
