using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>The addresses of failsafe modules.</summary>
    public interface IFAddressUtilities
    {
        /// <summary>The (logical) address objects of the module.</summary>
        IList<IFailsafeInternalAddressObject> GetAddressObjects(ICoreObject module);
    }
}
