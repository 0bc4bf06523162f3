/*
 * Base for the document importers: subclasses supply the import itself. The library type info and
 * the transfer result are explicit interface members that call virtual methods, so a subclass
 * overrides those methods to report its own values. Without an override, each read returns a newly
 * built default.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library.Support;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal abstract class DocumentImporterBase : IDocumentImporter
    {
        /// <summary>
        /// The derivative class has te provide the import logic.
        /// </summary>
        /// <returns>Collection of the imported object</returns>
        public abstract IList<IBrowsable> ImportDocument(string fileFullPath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters = null);

        /// <summary>
        /// Calls GetLibraryTypeInfo on every read, so with the base default two reads give two
        /// objects with different GUIDs.
        /// </summary>
        LibraryTypeInfo IDocumentImporter.LibraryTypeInfo => GetLibraryTypeInfo();

        protected virtual LibraryTypeInfo GetLibraryTypeInfo()
        {
            // Default for importers that read no library info: version "0.0.1", a fresh GUID and
            // an empty list of multilingual text items, so no member on the path down to that list
            // is null.
            LibraryTypeInfo libTypeInfo = new()
            {
                LibraryVersionDetails = new LibraryVersionDetails
                {
                    VersionNumber = "0.0.1",
                    LibraryTypeGuid = System.Guid.NewGuid().ToString()
                },
                ObjectList = new ObjectList()
                {
                    MultilingualText = new MultilingualText()
                    {
                        MutilingualTextObjectList = new MutilingualTextObjectList()
                        {
                            MultilingualTextItem = new List<MultilingualTextItem>()
                        }
                    }
                }
            };
            return libTypeInfo;
        }

        Automation.CommonServices.Library.Support.BaseTransferResult IDocumentImporter.TransferResult => GetTransferResult();

        protected virtual BaseTransferResult GetTransferResult()
        {
            // The default reports success with an empty message list.
            return new BaseTransferResult()
            {
                Messages = new System.Collections.Generic.List<string>(),
                State = TransferResultState.Success
            };
        }
    }
}
