// Stand-in for the maker's CoveUtil library: random numbers from the cryptographic generator.
using System;
using System.Security.Cryptography;

namespace CoveUtil
{
    public sealed class SecureRandom
    {
        private readonly RandomNumberGenerator _generator = RandomNumberGenerator.Create();

        /// <summary>A number from 0 to maxValue - 1.</summary>
        public int Next(int maxValue)
        {
            return Next(0, maxValue);
        }

        /// <summary>A number from minValue to maxValue - 1, without modulo bias.</summary>
        public int Next(int minValue, int maxValue)
        {
            if (maxValue <= minValue)
                throw new ArgumentOutOfRangeException(nameof(maxValue));
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - uint.MaxValue % range;
            var bytes = new byte[4];
            uint value;
            do
            {
                _generator.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            }
            while (value >= limit);
            return (int)(minValue + value % range);
        }
    }
}
