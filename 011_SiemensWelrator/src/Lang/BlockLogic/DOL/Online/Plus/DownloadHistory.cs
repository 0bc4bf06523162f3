using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// This class adds methods to obtain the information about the download history.
    /// </summary>
    internal static class DownloadHistory
    {
        private const int MaxHistoryEntriesInIFR = 10;
        private const int MaxHistoryEntriesInOfflineProject = 20;

        /// <summary>
        /// Adds the download history entry for the currently handled block. The download history entries are stored in "expando" information if possible.
        /// </summary>
        /// <param name="block">The block for which to get the information, since it is the one being downloaded currently.</param>
        /// <param name="downloadTime">The download time to use for the entry to add.</param>
        internal static void AddTimeStampToDownloadHistory(IIECPLObject block, DateTime downloadTime)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // We don't want to support Preassigned data blocks having download history. However, the block type is actually SDB since we only want UDTs to dictate the interface preassignment. That's why we check for the preassigned kind rather than the block type.
            if (block.Kind == BlockKind.BK_PREASSIGNED_DATA_BLOCK)
            {
                return;
            }

#pragma warning disable 618  // for supporting some internal attribute only throughout the code for now
            string downloadHistory = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute("DownloadHistory") as string;
#pragma warning restore 618

            // in this case the history was not requested - nothing to add
            if (downloadHistory == null)
            {
                return;
            }

            string historyEntryPrefix = GetHistoryEntryPrefix(block);
            // The new entry goes first, so the history string runs from newest to oldest; for an
            // FB with number 5 the entry reads as the type text, "5", "-" and the download time in
            // ticks.
            StringBuilder newHistory = new StringBuilder(historyEntryPrefix + "-" + downloadTime.Ticks.ToString());
            // One place is kept for the new entry, so at most 20 entries remain in the block
            // metadata after the oldest ones are dropped.
            foreach (string downloadHistoryEntry in DissectHistoryEntries(downloadHistory, (UInt32)MaxHistoryEntriesInOfflineProject - 1))
            {
                newHistory.Append(";" + downloadHistoryEntry);
            }

#pragma warning disable 618  // for supporting some internal attribute only throughout the code for now
            ((IExpandoAttributeAccess)block).SetExpandoBlockAttribute(
                "DownloadHistory", newHistory.ToString());
#pragma warning restore 618
        }

        /// <summary>
        /// Adds the download history into the information that is  to be written into the IFR.
        /// </summary>
        /// <param name="expandoInformation">The expando information.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="attributeNameInIFRForHistoryEntry">The attribute name in IFR for the history entries.</param>
        internal static void AddDownloadHistoryIFR(
            IGenericAttributeSet expandoInformation, System.Xml.XmlTextWriter xmlWriter, string attributeNameInIFRForHistoryEntry)
        {
            if (expandoInformation == null)
            {
                throw new ArgumentNullException("expandoInformation");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

#pragma warning disable 618
            string downloadHistory = (string)expandoInformation.GetAttribute("DownloadHistory");
#pragma warning restore 618
            // When the history is missing or empty, no element is written at all.
            if (!string.IsNullOrEmpty(downloadHistory))
            {
                // The max return count is decreased because the IFR can only hold ten entries
                StringBuilder persistenceStringBulder = new StringBuilder();

                // Only the first nine stored entries, the newest ones, are written to the exchange
                // file, and each is followed by ';', so the text ends with a separator.
                foreach (string downloadHistoryEntry in DissectHistoryEntries(downloadHistory, (UInt32)MaxHistoryEntriesInIFR - 1))
                {
                    persistenceStringBulder.Append(downloadHistoryEntry + ";");
                }

                xmlWriter.WriteElementString(attributeNameInIFRForHistoryEntry, persistenceStringBulder.ToString());
            }
        }

        /// <summary>
        /// Fixes the download history in upload. Note that this methods only changes the upload data, not the actual block.
        /// </summary>
        /// <param name="initializationData">The initialization data.</param>
        internal static void FixDownloadHistoryInUpload(Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData initializationData)
        {
            if (initializationData == null)
            {
                return;
            }

            BlockType type;
            // The result of this read is not checked, so type keeps whatever value the call leaves
            // in it when the attribute is missing.
            initializationData.GetAttributeValue(typeof(IGeneralBlockSourceData), "BlockType", out type);
            int number;

            if (!initializationData.GetAttributeValue(typeof(IGeneralBlockSourceData), "Number", out number))
            {
                // do not handle block if no block number was found
                return;
            }

            DateTime downloadTime;
            if (!initializationData.GetAttributeValue(typeof(IExpandoInformationData), "DownloadTime", out downloadTime))
            {
                return;
            }

            // Check if the download history is supported for the current block type.
            if (!IsDownloadHistorySupportedForType(type.ToBlockClass()))
            {
                return;
            }

            string fullHistory;
            if (!initializationData.GetAttributeValue(typeof(IExpandoInformationData), "DownloadHistory", out fullHistory))
            {
                return;
            }

            StringBuilder downloadHistoryBuilder =
                new StringBuilder(type.ToString() + number.ToString() + "-" + downloadTime.Ticks.ToString());
            // As with the block metadata, the new entry leads and nine older ones follow, which
            // gives at most ten entries in the upload data.
            foreach (string downloadHistoryEntry in DissectHistoryEntries(fullHistory, (UInt32)MaxHistoryEntriesInIFR - 1))
            {
                downloadHistoryBuilder.Append(";" + downloadHistoryEntry);
            }

            try
            {
                initializationData.SetAttributeValue(typeof(IExpandoInformationData), "DownloadHistory", downloadHistoryBuilder.ToString());
            }
            catch (NotSupportedException)
            {
                // do nothing, this might happen if we are dealing with a manipulated upload!
            }
        }

        /// <summary>
        /// Dissects the history into a list. Of required, the total number of history elements will be shortened by the given number.
        /// </summary>
        /// <param name="fullHistoryEntries">The full history entries.</param>
        /// <param name="maxReturnCount">The max return count.</param>
        /// <returns>The last history entries to return.</returns>
        private static IEnumerable<string> DissectHistoryEntries(string fullHistoryEntries, UInt32 maxReturnCount)
        {
            // A null or empty history yields no entries rather than one empty entry.
            if (string.IsNullOrEmpty(fullHistoryEntries))
            {
                yield break;
            }

            foreach (string historyEntry in fullHistoryEntries.Split(';'))
            {
                // The count is unsigned, so this test only fires at zero; a limit of zero yields
                // no entries at all.
                if (maxReturnCount <= 0)
                {
                    yield break;
                }

                // Empty pieces, such as the one after a trailing ';', do not count toward the
                // limit.
                if (!string.IsNullOrEmpty(historyEntry))
                {
                    --maxReturnCount;
                    yield return historyEntry;
                }
            }
        }

        /// <summary>
        /// Gets the history entry prefix which consists of the block type and block number of the block as strings.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The history entry prefix.</returns>
        private static string GetHistoryEntryPrefix(IIECPLObject block)
        {
            return InternalUtilities.AsString(block.Blocktype) + block.Number.ToString();
        }
        /// <summary>
        /// Determines whether the download history for the given type is supported.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// 	<c>true</c> if the type is Supported; <c>false</c> otherwise.
        /// </returns>
        internal static bool IsDownloadHistorySupportedForType(BlockClass type)
        {
            switch (type)
            {
                case BlockClass.DB:
                case BlockClass.SDB:
                case BlockClass.FB:
                case BlockClass.FC:
                case BlockClass.OB:
                    return true;
                default:
                    return false;
            }
        }
    }
}
