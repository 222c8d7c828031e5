// Stand-in for the maker's CoveUtil library (CoveUtil.UI.Wpf): entropy gathered from the user's
// input, mixed into random bytes.
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;

namespace CoveUtil.UI.Wpf
{
    /// <summary>
    /// Gathers entropy from the user's mouse moves and key presses over a part, with their exact
    /// timing, into a hash pool that ApplyEntropy mixes into random bytes.
    /// </summary>
    public sealed class EntropyCollector
    {
        private readonly object _Lock = new object();
        private readonly Stopwatch _Clock = Stopwatch.StartNew();
        private byte[] _Pool = new byte[32];

        public EntropyCollector(UIElement Part)
        {
            Part.PreviewMouseMove += Part_PreviewMouseMove;
            Part.PreviewKeyDown += Part_PreviewKeyDown;
        }

        private void Part_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition((IInputElement)sender);
            Add(BitConverter.GetBytes(position.X), BitConverter.GetBytes(position.Y));
        }

        private void Part_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Add(BitConverter.GetBytes((int)e.Key));
        }

        /// <summary>
        /// The pool becomes the hash of the pool, the event's data and the time it came at.
        /// </summary>
        private void Add(params byte[][] Data)
        {
            lock (_Lock)
            {
                using (var sha = SHA256.Create())
                {
                    sha.TransformBlock(_Pool, 0, _Pool.Length, null, 0);
                    foreach (byte[] part in Data)
                        sha.TransformBlock(part, 0, part.Length, null, 0);
                    byte[] ticks = BitConverter.GetBytes(_Clock.ElapsedTicks);
                    sha.TransformFinalBlock(ticks, 0, ticks.Length);
                    _Pool = sha.Hash;
                }
            }
        }

        /// <summary>
        /// Returns Bytes XORed with a stream derived from the pool, so the result is at least as
        /// random as Bytes was. The input array is left as it is.
        /// </summary>
        public byte[] ApplyEntropy(byte[] Bytes)
        {
            byte[] result = (byte[])Bytes.Clone();
            lock (_Lock)
            {
                using (var sha = SHA256.Create())
                {
                    for (int block = 0; block * 32 < result.Length; block++)
                    {
                        byte[] input = new byte[_Pool.Length + 4];
                        Buffer.BlockCopy(_Pool, 0, input, 0, _Pool.Length);
                        Buffer.BlockCopy(BitConverter.GetBytes(block), 0, input, _Pool.Length, 4);
                        byte[] stream = sha.ComputeHash(input);
                        for (int i = 0; i < 32 && block * 32 + i < result.Length; i++)
                            result[block * 32 + i] ^= stream[i];
                    }
                }
            }
            return result;
        }
    }
}
