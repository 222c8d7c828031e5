namespace NtfsContent
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal sealed class IndexRecordSet
    {
        private IndexBlock[] indexRecordsA;

        public IndexBlock[] IndexRecords
        {
            get
            {
                return this.indexRecordsA;
            }
        }

        private Dictionary<ulong, IndexBlock> indexRecordsDictionary;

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
                int recordCount = (int)(dataStream.Length / (long)IndexBlock.IndexRecordLength);
                instance.indexRecordsA          = new IndexBlock[recordCount];
                instance.indexRecordsDictionary = new Dictionary<ulong, IndexBlock>(recordCount);

                int num = recordCount - 1;
                for (int offset = 0;offset <= num;offset++)
                {
                    IndexBlock indexRecord = IndexBlock.Parse(fileName, dataStream);
                    instance.indexRecordsA[offset] = indexRecord;
                    if (indexRecord != null)
                    {
                        instance.indexRecordsDictionary.Add(indexRecord.Vcn, indexRecord);
                    }
                }
            }

            return instance;
        }

        public bool TryGetRecord(ulong vcn, ref IndexBlock indexRecord)
        {
            return this.indexRecordsDictionary.TryGetValue(vcn, out indexRecord);
        }
    }
}
