using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid
{
    /// <summary>
    /// The adapter of the DNS server grid of the property page: its value is the grid's top-level browsable,
    /// below which the grid shows one row per DNS server address.
    /// </summary>
    internal class PnDnsConfigGridPropertyAdapter : SimplePropertyAdapter
    {
        public PnDnsConfigGridPropertyAdapter(string propertyName, IWorkingContext workingContext)
            : base(propertyName, typeof(PnDnsConfigGridTopLevelBrowsable))
        {
            WorkingContext = workingContext;
            PropertyValue = new PnDnsConfigGridTopLevelBrowsable();
            ReadOnly = true;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
