/*
 * Converts between hex text and bytes. StringToBytes turns loose text into a byte array,
 * BytesToString writes bytes back as uppercase hex, and StringToBinaryString expands one hex byte
 * into eight bit characters.
 */
using System;
using System.Linq;
using System.Text;

namespace MPTool
{
    class ByteString
    {
        /// <summary>
        /// Parses only the first two characters as base 16, so callers pass exactly one byte's
        /// worth of digits.
        /// </summary>
        private static byte hexToByte(string hexString)
        {
            return Convert.ToByte(hexString.Substring(0, 2), 16);
        }

        #region String Methods
        /// <summary>
        /// Convert Hex String to binary String
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StringToBinaryString(string str)
        {
            string result = "";
            byte[] arr = new byte[1];
            // Convert.ToByte throws if the value exceeds FF. BitArray keeps the least significant
            // bit at index 0, so the loop runs from index 7 down to give the most significant bit
            // first: "A5" becomes "10100101".
            arr[0] = Convert.ToByte(str, 16);
            System.Collections.BitArray bitArray = new System.Collections.BitArray(arr);
            for (int i = bitArray.Length - 1; i >= 0; i--)
            {
                if (bitArray[i])
                {
                    result += "1";
                }
                else
                {
                    result += "0";
                }
            }
            return result;
        }

        public static string BytesToString(byte[] bytes)
        {
            string digest = string.Empty;
            // A null array yields the empty string; otherwise each byte becomes two uppercase
            // digits, so {0x0A, 0xFF} gives "0AFF".
            if (bytes != null)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                    sb.Append(bytes[i].ToString("X2"));
                digest = sb.ToString();
            }
            return digest;
        }


        public static byte[] StringToBytes(string hexString, out int discarded)
        {
            // discarded counts every dropped character, including a trailing unpaired digit.
            // Example: "12 3G4" keeps "1234", discards 2 and returns {0x12, 0x34}.
            discarded = 0;
            string newString = "";
            char c;
            // remove all none A-F, 0-9, characters
            for (int i = 0; i < hexString.Length; i++)
            {
                c = hexString[i];
                if (Uri.IsHexDigit(c))
                    newString += c;
                else
                    ++discarded;
            }
            // if odd number of characters, discard last character
            if (newString.Length % 2 != 0)
            {
                ++discarded;
                newString = newString.Substring(0, newString.Length - 1);
            }

            int byteLength = newString.Length / 2;
            byte[] bytes = new byte[byteLength];
            string hex;
            int j = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                hex = new String(new Char[] { newString[j], newString[j + 1] });
                bytes[i] = hexToByte(hex);
                j = j + 2;
            }
            return bytes;
        }

        #endregion
    }

}
