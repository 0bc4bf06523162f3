using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    /// <summary>
    /// Provides access to property adapters which are used on the
    /// Property Grid of decentral devices.
    /// </summary>
    public interface ISysRedPropertyAdapterProvider
    {
        /// <summary>
        /// Gets a specific PropertyAdapter.
        /// </summary>
        /// <param name="propertyName">Name of the Property. The PropertyName should be equal to the name of the PropertyAdapter. </param>
        /// <param name="decentralInterface">The interface submodule which is taken from the Intf.</param>
        IPropertyAdapter GetPropertyAdapter(string propertyName, ICoreObject decentralInterface, int? stationNumber = null);
    }
}
