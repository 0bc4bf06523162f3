using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>The adapter of the direction cell of a transfer area: the arrow that shows which way its data flow.</summary>
    internal class ArrowPropertyAdapter : ThinPropertyAdapter
    {
        public ArrowPropertyAdapter(ICoreObject coreObject)
            : base(null, coreObject)
        {
            PropertyType = typeof(AddressMapColumnSetup.ArrowDirection);
        }
    }
}
