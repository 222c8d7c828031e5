namespace NtfsContent
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal sealed class IndexRecordSet
    {
        private g.IndexBlock[] indexRecordsA;

        public g.IndexBlock[] IndexRecords
        {
            get
            {
                return this.indexRecordsA;
            }
        }

        private Dictionary<ulong, g.IndexBlock> indexRecordsDictionary;

        private IndexRecordSet()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public static IndexRecordSet Load(string fileName, System.IO.Stream dataStream)
        {
            var instance      = new IndexRecordSet();
            checked
            {
                int recordCount = (int)(dataStream.Length / (long)g.IndexBlock.IndexRecordLength);
                instance.indexRecordsA          = new g.IndexBlock[recordCount];
                instance.indexRecordsDictionary = new Dictionary<ulong, g.IndexBlock>(recordCount);

                int num = recordCount - 1;
                for (int offset = 0;offset <= num;offset++)
                {
                    g.IndexBlock indexRecord = g.IndexBlock.Parse(fileName, dataStream);
                    instance.indexRecordsA[offset] = indexRecord;
                    if (indexRecord != null)
                    {
                        instance.indexRecordsDictionary.Add(indexRecord.Vnc, indexRecord);
                    }
                }
            }

            return instance;
        }

        public bool TryGetRecord(ulong vnc, ref g.IndexBlock indexRecord)
        {
            return this.indexRecordsDictionary.TryGetValue(vnc, out indexRecord);
        }
    }
}
