namespace NtfsLib.Mft.UpCase
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.VisualBasic;

    internal sealed class UpCaseTable
    {
        private Dictionary<char, char> privateUpCaseDictionary;

        private UpCaseTable()
        {
            this.privateUpCaseDictionary = new Dictionary<char, char>();
        }

        public static UpCaseTable Load(System.IO.Stream dataStream)
        {
            var o = new UpCaseTable();

            var buffer = new byte[2];

            int lastIndex = checked((int)(dataStream.Length / 2L) - 1);
            for (int p = 0; p <= lastIndex;p++)
            {
                if (dataStream.Read(buffer, 0, 2) != 2)
                    throw new System.Exception("Cannot read UpCase character.");
                o.privateUpCaseDictionary.Add(Strings.ChrW(p), Strings.ChrW(BitConverter.ToUInt16(buffer, 0)));
            }

            return o;
        }
    }
}
