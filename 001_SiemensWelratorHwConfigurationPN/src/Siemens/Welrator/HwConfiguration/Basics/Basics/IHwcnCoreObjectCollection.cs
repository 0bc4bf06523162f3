using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A list of core objects of the hardware configuration.</summary>
    public interface IHwcnCoreObjectCollection : IList<ICoreObject>
    {
    }
}
