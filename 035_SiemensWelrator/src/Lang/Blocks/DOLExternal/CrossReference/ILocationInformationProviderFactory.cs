using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference
{
    /// <summary>
    /// Factory interface to provide location information provider.
    /// </summary>
    [PublicUse]
    public interface ILocationInformationProviderFactory
    {
        /// <summary>Returns the <see cref="ILocationInformationProvider"/> that provides the location information for the specified iecplObject.</summary>
        /// <param name="iecplObject">iecplObject for which to create the location information provider.</param>
        /// <returns>A <see cref="ILocationInformationProvider"/> that provides the location information for the specified iecplObject.</returns>
        ILocationInformationProvider GetProvider(IIECPLObject iecplObject);
    }
}
