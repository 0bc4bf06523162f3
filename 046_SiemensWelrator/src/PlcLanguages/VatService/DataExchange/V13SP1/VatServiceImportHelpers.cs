/*
 * Helpers for the V13 import: choosing which of a row's tag and address strings is parsed, and
 * removing a trailing empty row from a table's storage.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.V13SP1
{
    internal static class VatServiceImportHelpers
    {
        /// <summary>
        /// A tag holding the sequence quote-dot is returned first; an empty address returns the
        /// tag, even when it is empty too; a non-empty tag also wins over an address starting with
        /// "p#" in any case; otherwise the address is used. For example, tag "Motor" with address
        /// "P#M0.0" gives "Motor", while tag "Motor" with address "%M1.0" gives "%M1.0".
        /// </summary>
        internal static string GetInputStringForParsing(string inputTagString, string inputAddressString)
        {
            if (!string.IsNullOrEmpty(inputTagString) && inputTagString.Contains("\"."))
            {
                return inputTagString;
            }

            if (string.IsNullOrEmpty(inputAddressString))
            {
                return inputTagString;
            }

            if (!string.IsNullOrEmpty(inputTagString) && inputAddressString.StartsWith("p#", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return inputTagString;
            }
            else
            {
                return inputAddressString;
            }
        }

        internal static void DeleteLastEmptyRow(ICoreObject tableCoreObject)
        {
            if (tableCoreObject == null)
            {
                throw new System.ArgumentNullException(nameof(tableCoreObject));
            }

            // Works like the persistency access version but builds the storage from a core object;
            // the table must hold at least one line, since the last index is Count - 1.
            var tableStorage = new VarTableStorage(tableCoreObject, null);
            var lineCollectionStorage = tableStorage.GetVarLineCollectionStorage();
            var lastLine = lineCollectionStorage[lineCollectionStorage.Count - 1];
            if (lastLine.IsEmpty)
            {
                lineCollectionStorage.DeleteRange(new List<IVarLineStorage>() { lastLine });
                tableStorage.RecycleObjectId(lastLine.UId);

                if ((lastLine.UserValueStorage != null))
                {
                    tableStorage.RecycleObjectId(lastLine.UserValueStorage.UId);
                }
                tableStorage.Flush();
            }
        }
    }
}
