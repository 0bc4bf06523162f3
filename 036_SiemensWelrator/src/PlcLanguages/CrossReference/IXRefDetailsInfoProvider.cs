using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// This interface has to be implemented by languages and their block technologies respectively in
    /// order to provide language-/block-technology-specific details information to be displayed in
    /// the crossreference views. It should be implemented as part of the block logic for the given
    /// block technology (and language).
    /// </summary>
    public interface IXRefDetailsInfoProvider
    {
        /// <summary>
        /// Use this function to determine the details info for a given location in a compile unit to use
        /// for display in the crossreference pages.
        /// </summary>
        /// <param name="compileUnitBl">The compile unit block logic object where the crossreference
        /// information can be gathered.</param>
        /// <param name="encodedDetailInfo">The encoded details information to decode and provide as
        /// details string information</param>
        /// <param name="uid">The location uid.</param>
        /// <returns>The location specific details information as a localized display string.</returns>
        MultilingualText GetDetailInfoUIText(ICompileUnit compileUnitBl, int encodedDetailInfo, int uid);
    }
}
