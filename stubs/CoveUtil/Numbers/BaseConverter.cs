// Stand-in for the maker's CoveUtil library (Numbers): writes non-negative big integers with the
// letters of an alphabet and reads them back.
using System;
using System.Numerics;
using System.Text;

namespace CoveUtil.Numbers
{
    public sealed class BaseConverter
    {
        public enum CharacterSets
        {
            /// <summary>Digits, upper-case and lower-case letters (base 62).</summary>
            Full
        }

        private readonly string _alphabet;
        private readonly bool _caseSensitive;

        /// <summary>Without caseSensitive, only the digits and upper-case letters are used (base 36).</summary>
        public BaseConverter(CharacterSets characterSet, bool caseSensitive)
        {
            _caseSensitive = caseSensitive;
            _alphabet = caseSensitive ? "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz" : "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        }

        public string ToAlphabet(BigInteger value)
        {
            if (value.Sign < 0)
                throw new ArgumentOutOfRangeException(nameof(value));
            if (value.IsZero)
                return _alphabet.Substring(0, 1);
            var text = new StringBuilder();
            while (!value.IsZero)
            {
                text.Insert(0, _alphabet[(int)(value % _alphabet.Length)]);
                value /= _alphabet.Length;
            }
            return text.ToString();
        }

        /// <summary>Reads the text; a letter outside the alphabet is skipped with skipInvalid, else it throws.</summary>
        public BigInteger FromAlphabet(string text, bool skipInvalid)
        {
            BigInteger value = BigInteger.Zero;
            foreach (char c in _caseSensitive ? text : text.ToUpperInvariant())
            {
                int digit = _alphabet.IndexOf(c);
                if (digit < 0)
                {
                    if (skipInvalid)
                        continue;
                    throw new FormatException("'" + c + "' is not in the alphabet.");
                }
                value = value * _alphabet.Length + digit;
            }
            return value;
        }
    }
}
