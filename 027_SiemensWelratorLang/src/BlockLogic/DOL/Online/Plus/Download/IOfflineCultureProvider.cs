using Siemens.Welrator.Lang.BlockLogic.TIArchives.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Defines a contract for retrieving the offline cultures of the PlcProgram.
    /// </summary>
    internal interface IOfflineCultureProvider
    {
        /// <summary>
        /// Gets the offline cultures.
        /// </summary>
        ITargetCultureList GetOfflineCultures();
    }
}
