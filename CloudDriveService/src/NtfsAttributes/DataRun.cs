using System;

namespace Api.Models
{
	/// <summary>
	/// One run of a non-resident attribute: length clusters that start at cluster lcn of the volume.
	/// A sparse run has no clusters on disk; its lcn is long.MinValue.
	/// </summary>
	internal struct DataRun
	{
		public long lcn;
		public long length;
	}

	/// <summary>
	/// The run list of a non-resident attribute: maps each VCN (cluster of the attribute, counted
	/// from 0) to its LCN (cluster of the volume).
	/// </summary>
	internal sealed class VcnToLcnMap
	{
		private readonly DataRun[] runs;

		public VcnToLcnMap(DataRun[] TheRuns)
		{
			runs = TheRuns;
			foreach (DataRun run in runs)
			{
				LongLength = checked(LongLength + run.length);
			}
		}

		/// <summary>
		/// The number of clusters mapped.
		/// </summary>
		public long LongLength { get; }

		/// <summary>
		/// The LCN of a VCN; long.MinValue in a sparse run. A VCN past the runs throws, as an array
		/// index does.
		/// </summary>
		public long this[ulong vcn]
		{
			get
			{
				long first;
				int index = IndexOf(vcn, out first);
				if (index < 0)
				{
					throw new IndexOutOfRangeException("VCN " + vcn + " lies past the attribute's runs.");
				}
				return runs[index].lcn == long.MinValue ? long.MinValue : runs[index].lcn + ((long)vcn - first);
			}
		}

		/// <summary>
		/// The run that holds a VCN, or null past the runs.
		/// </summary>
		public DataRun? FindRun(ulong vcn)
		{
			long first;
			int index = IndexOf(vcn, out first);
			return index < 0 ? (DataRun?)null : runs[index];
		}

		private int IndexOf(ulong vcn, out long first)
		{
			first = 0L;
			for (int index = 0; index < runs.Length; index++)
			{
				if (vcn < (ulong)(first + runs[index].length))
				{
					return index;
				}
				first += runs[index].length;
			}
			return -1;
		}
	}
}
