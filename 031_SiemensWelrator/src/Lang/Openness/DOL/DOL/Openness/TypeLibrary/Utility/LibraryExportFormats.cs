/*
 * String names for the library export formats, each constant holding its own identifier as text
 * through nameof. The constants are grouped into two lists: the four AldeDor variants that differ
 * in export options, and the known extension formats.
 */
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility
{
    /// <summary>
    /// Exportformats that are available of library
    /// </summary>
    internal static class LibraryExportFormats
    {
        /// <summary>
        /// Because the value comes from nameof, renaming a constant also changes the string it
        /// stands for, which matters wherever that string is stored or compared.
        /// </summary>
        public const string AldeDorWithExportOptionsNone = nameof(AldeDorWithExportOptionsNone);
        public const string AldeDorWithExportOptionsWithDefaults = nameof(AldeDorWithExportOptionsWithDefaults);
        public const string AldeDorWithExportOptionsWithReadOnly = nameof(AldeDorWithExportOptionsWithReadOnly);
        public const string AldeDorWithExportOptionsWithoutDocumentInfo = nameof(AldeDorWithExportOptionsWithoutDocumentInfo);
        public const string BRIVOBEX = nameof(BRIVOBEX);
        public const string AWL = nameof(AWL);
        public const string S7DCL = nameof(S7DCL);
        public const string UDT = nameof(UDT);
        public const string XML = nameof(XML);
        /// <summary>
        /// SimaticSD appears in neither list below.
        /// </summary>
        public const string SimaticSD = nameof(SimaticSD);

        /// <summary>
        /// The AldeDor variants, which differ only in export options.
        /// </summary>
        public static readonly IList<string> AldeDorExportFormats = new List<string>
        {
            AldeDorWithExportOptionsNone,
            AldeDorWithExportOptionsWithDefaults,
            AldeDorWithExportOptionsWithReadOnly,
            AldeDorWithExportOptionsWithoutDocumentInfo
        };

        /// <summary>
        /// Holds five of the constants; SimaticSD and the AldeDor variants are not in it.
        /// </summary>
        public static readonly IList<string> KnownExtensions = new List<string>
        {
            BRIVOBEX,
            XML,
            AWL,
            S7DCL,
            UDT
        };
    }
}
