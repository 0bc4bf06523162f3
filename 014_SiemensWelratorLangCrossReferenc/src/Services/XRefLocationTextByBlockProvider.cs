using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Provides the unit specific part of the xref location text.
    /// The returned text is the location for a block.
    /// </summary>
    /// <example>
    /// For a referring block named "MyControllerBlock", the following text is returned:
    /// "MyControllerBlock ▶ Type instance reference".
    /// For a referring block named "MyControllerOfAPI(MyClientID)", the following text is returned:
    /// "MyControllerOfAPI(MyClientID) ▶ Type instance reference".
    /// where "▶" is the UIArrow character.
    /// </example>
    [SupportedProgrammingLanguage(ProgrammingLanguage.IEC_LAD)]
    [SupportedProgrammingLanguage(ProgrammingLanguage.IEC_FBD)]
    internal class XRefLocationTextByBlockProvider : AbstractDlc, IXRefLocationTextByBlockProvider
    {
        MultilingualText IXRefLocationTextByBlockProvider.GetLocationUIText(IBlock sourceBlockBl, int netid,
            int uid)
        {
            if (sourceBlockBl == null)
            {
                throw new ArgumentNullException(nameof(sourceBlockBl));
            }

            // IEC PL block names can contain inner spaces and have no delimiters;
            // and due to localization, we cannot predict last index in the file name that host the uid/netid we need to remove.
            // simply display full block name
            var sourceBlockName = IecplUtilities.GetNameWithUnit(sourceBlockBl);

            // The leading "@" marks this part as literal text and not a resource key. The arrow
            // separates the block from the reference kind text.
            var textBlockPart = MultilingualTextFactory.CreateStringBased("@" + sourceBlockName + " ▶ ");

            // This part is looked up as a localized resource, so only the block name stays
            // untranslated.
            var typeInstanceReferenceText = MultilingualTextFactory.CreateResourceBased(
                nameof(DisplayInformationResources.TypeInstanceReference),
                typeof(DisplayInformationResources).Assembly.FullName,
                typeof(DisplayInformationResources).FullName);

            return MultilingualTextFactory.Concat(textBlockPart, typeInstanceReferenceText);
        }
    }
}
