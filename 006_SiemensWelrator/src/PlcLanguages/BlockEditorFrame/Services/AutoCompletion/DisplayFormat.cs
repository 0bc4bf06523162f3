/*
 * Defines a flags enumeration of display options, each a distinct power of two so they can be
 * combined, plus four preset combinations.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    [Flags]
    public enum DisplayFormat
    {
        None = 0,
        FullQualified = 1,
        HideLocalPrefix = 2,
        HideQuotes = 4,
        ShowEmptyDimension = 8,
        ShowEllipsis = 16,
        HideClosingBracket = 32,
        ShouldBeDereferenced = 64,
        ShouldBeArrayAccess = 128,


        /// <summary>
        /// 2 + 4 + 32 = 38; adding distinct single-bit values gives the same result as OR, so
        /// HasFlag(HideQuotes) is true for this value.
        /// </summary>
        DisplaySimple = HideLocalPrefix + HideQuotes + HideClosingBracket,
        DisplayName = ShowEmptyDimension + ShowEllipsis,
        DisplayValue = FullQualified + ShowEmptyDimension,
        /// <summary>
        /// 1 + 8 + 16 = 25, which is DisplayName (24) with FullQualified (1) added.
        /// </summary>
        Full = FullQualified + ShowEmptyDimension + ShowEllipsis,
    }
}
