/*
 * Groups the correction entries for one F data block and links block entries into a singly linked
 * chain through NextEntry. The block counts as enabled while at least one of its added member
 * entries is enabled.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CorrectionDataBlockEntry : ICorrectionDataBlockEntry, ICorrectionDataBlockNextEntry
	{
		private readonly List<ICorrectionDataMemberEntry> m_CorrectionDataMemberEntries;

		public IFDataBlock DataBlock { get; }

		/// <summary>
		/// Set once at construction; the member entry list is filled separately through AddRange.
		/// </summary>
		public ICorrectionDataMemberNextEntry FirstDataMemberEntry { get; }

		/// <summary>
		/// Checked on each read: with no member entries added, or with all of them disabled, the
		/// block is disabled.
		/// </summary>
		public bool IsEnabled => m_CorrectionDataMemberEntries.Any((ICorrectionDataMemberEntry t) => t.IsEnabled);

		public bool HasNextEntry => NextEntry != null;

		public ICorrectionDataBlockEntry NextEntry { get; set; }

		public CorrectionDataBlockEntry(IFDataBlock dataBlock, ICorrectionDataMemberNextEntry firstDataMemberEntry)
		{
			m_CorrectionDataMemberEntries = new List<ICorrectionDataMemberEntry>();
			DataBlock = dataBlock;
			FirstDataMemberEntry = firstDataMemberEntry;
		}

		public void AddRange(IEnumerable<ICorrectionDataMemberEntry> memberEntries)
		{
			// A null range throws; duplicates are not filtered, and new entries are appended after
			// any added earlier.
			if (memberEntries == null)
			{
				throw new ArgumentNullException("memberEntries");
			}
			m_CorrectionDataMemberEntries.AddRange(memberEntries);
		}
	}
}
