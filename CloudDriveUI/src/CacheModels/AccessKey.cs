/*
 * Wraps a 256-bit key and converts it between raw bytes, an unsigned BigInteger and text. The
 * constructor keeps the bytes and builds the integer from them. Parse reads text whose first
 * character picks the format: "H" for 64 hex digits, "L" for a number in the BaseConverter
 * alphabet. ToShortText writes the "L" form from the stored integer. TryParse wraps Parse and
 * turns any exception into a false result.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Numerics;
using CoveUtil.Numbers;

namespace CacheModels
{
    internal sealed partial class AccessKey
    {
        private BigInteger _Value;
        private byte[] _Data;

        public AccessKey(byte[] Key)
        {
            if (Key.Length != 32)
                throw new ArgumentException("Key must be 256-bits.");
            // A zero 33rd byte keeps BigInteger, which reads little-endian two's complement, from
            // treating the key as negative when the top bit of Key[31] is set; 32 bytes of 0xFF
            // would otherwise read as -1.
            byte[] KeyPlusSign = new byte[33];
            Buffer.BlockCopy(Key, 0, KeyPlusSign, 0, Key.Length);
            _Value = new BigInteger(KeyPlusSign);
            // The caller's array is stored as given; CopyKeyBytes hands out copies through
            // ToArray.
            _Data = Key;
        }

        public string ToShortText()
        {
            return "L" + new BaseConverter(BaseConverter.CharacterSets.Full, true).ToAlphabet(_Value);
        }

        public override string ToString()
        {
            return ToText();
        }

        public byte[] CopyKeyBytes()
        {
            return _Data.ToArray();
        }

        public static bool TryParse(string KeyText, out AccessKey Result)
        {
            try
            {
                Result = Parse(KeyText);
                return true;
            }
            catch (Exception)
            {
                Result = null;
                return false;
            }
        }

        public static AccessKey Parse(string KeyText)
        {
            if (string.IsNullOrEmpty(KeyText))
                throw new ArgumentNullException("KeyText");

            AccessKey Result;
            // Safe to take one character because empty text was rejected above.
            string Alphabet = KeyText.Substring(0, 1);
            switch (Alphabet)
            {
                case "H":
                    {
                        string TextAfterHexAlphabet = KeyText.Substring(1);
                        if (TextAfterHexAlphabet.Length != 64)
                            throw new Exception("Invalid key.");
                        byte[] Key = new byte[32];
                        for (int i = 0; i < Key.Length; i++)
                        {
                            // Hex pairs are read in order, so the first two digits become Key[0].
                            Key[i] = byte.Parse(TextAfterHexAlphabet.Substring(i * 2, 2), NumberStyles.HexNumber);
                        }
                        Result = new AccessKey(Key);
                        break;
                    }
                case "L":
                    {
                        string TextAfterLowerAlphabet = KeyText.Substring(1);
                        BaseConverter Alphabet2 = new BaseConverter(BaseConverter.CharacterSets.Full, true);
                        BigInteger Number = Alphabet2.FromAlphabet(TextAfterLowerAlphabet, false);
                        // ToByteArray gives the fewest little-endian bytes. A 256-bit value needs
                        // a 33rd byte only as a zero sign byte, so a longer array, or a nonzero
                        // 33rd byte, means the number does not fit in 256 bits.
                        byte[] KeyPlusSign = Number.ToByteArray();
                        if (KeyPlusSign.Length > 33 || (KeyPlusSign.Length == 33 && KeyPlusSign[32] != 0))
                            throw new Exception("Invalid key.");
                        byte[] Key = new byte[32];
                        // Short results are zero-padded at the high end; the number 5 gives
                        // {0x05}, so the key becomes 0x05 followed by 31 zero bytes.
                        Buffer.BlockCopy(KeyPlusSign, 0, Key, 0, Math.Min(KeyPlusSign.Length, Key.Length));
                        Result = new AccessKey(Key);
                        break;
                    }
                default:
                    throw new ArgumentException("Key alphabet not recognized.");
            }
            return Result;
        }
    }
}
