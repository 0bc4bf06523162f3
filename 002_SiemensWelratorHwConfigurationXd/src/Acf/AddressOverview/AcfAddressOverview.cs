using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// The ACF of the address overview of a device.
    /// </summary>
    internal class AcfAddressOverview : AcfBase
    {
        /// <summary>The object the overview is shown for (for its dialog controller).</summary>
        internal new IConfigObject ConfigObject => base.ConfigObject;

        /// <summary>The provider of the working context of the view that shows the overview.</summary>
        internal IServiceProvider WorkingContextProvider { get; set; }
    }
}
