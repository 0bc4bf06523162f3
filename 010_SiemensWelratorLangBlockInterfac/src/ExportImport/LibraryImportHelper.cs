/*
 * Finds the library a block came from and compares it with two fixed library GUIDs. It reads the
 * library attributes of the block's parent and parses the text before the first colon of
 * OriginalLibrary as a GUID.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    internal static class LibraryImportHelper
    {
        private static readonly Guid s_BmcLibGuid = new Guid("0F5539A7-4DFE-4B0D-BCF5-0789CAE35AA2");  // MCB_Face_Libraries_English_V1x2.mcb
        private static readonly Guid s_SmcLibGuid = new Guid("3B3330BF-17AD-4C31-B521-CBBC60DA777C");

        public static Guid BmcLibraryGuid
        {
            get { return s_BmcLibGuid; }
        }

        public static Guid SmcLibraryGuid
        {
            get { return s_SmcLibGuid; }
        }

        public static bool IsBmcBlock(Automation.ObjectFrame.ICoreObject block)
        {
            return GetLibraryGuid(block) == BmcLibraryGuid;
        }

        public static Guid GetLibraryGuid(ICoreObject block)
        {
            var libraryBlock = block.GetParent();

            var attrib = libraryBlock?.GetAttributeSet<ICoreLibObjectAttributes>();

            // A missing attribute set or an empty OriginalLibrary gives Guid.Empty. Otherwise the
            // text before the first ':' must be a valid GUID, or the Guid constructor throws
            // FormatException.
            if (attrib == null || attrib.OriginalLibrary.IsNullOrEmpty())
                return Guid.Empty;

            var objectId = attrib.OriginalLibrary.Split(':')[0];
            var guid = new Guid(objectId);
            return guid;
        }
    }
}
