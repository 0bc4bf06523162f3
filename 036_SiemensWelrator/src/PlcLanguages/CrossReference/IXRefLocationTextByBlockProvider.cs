using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// This interface has to be implemented by languages and their block technologies respectively in
    /// order to provide language-/block-technology-specific location information to be displayed in
    /// the crossreference views. It should be implemented as part of the block logic for the given
    /// block technology (and language).
    /// </summary>
    public interface IXRefLocationTextByBlockProvider
    {
        /// <summary>
        /// Use this function do determine location specific information to display the location in the
        /// crossreference views.
        /// </summary>
        /// <param name="sourceBlockBl">The source block block logic object where the crossreference
        /// information can be gathered.</param>
        /// <param name="netid">The network id.</param>
        /// <param name="uid">The location uid.</param>
        /// <returns>The location specific information as a localized display string.</returns>
        MultilingualText GetLocationUIText(IBlock sourceBlockBl, int netid, int uid);
    }
}
