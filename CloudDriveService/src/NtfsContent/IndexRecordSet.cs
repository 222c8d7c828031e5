namespace NtfsContent
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal sealed class IndexRecordSet
    {
        private IndexBlock[] indexRecords;

        public IndexBlock[] IndexRecords
        {
            get
            {
                return this.indexRecords;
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
                int recordCount = (int)(dataStream.Length / IndexBlock.IndexRecordLength);
                instance.indexRecords           = new IndexBlock[recordCount];
                instance.indexRecordsDictionary = new Dictionary<ulong, IndexBlock>(recordCount);

                int lastIndex = recordCount - 1;
                for (int index = 0;index <= lastIndex;index++)
                {
                    IndexBlock indexRecord = IndexBlock.Parse(fileName, dataStream);
                    instance.indexRecords[index] = indexRecord;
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
