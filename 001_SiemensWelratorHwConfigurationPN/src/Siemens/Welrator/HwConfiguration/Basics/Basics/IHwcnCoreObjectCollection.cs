using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A list of core objects of the hardware configuration.</summary>
    public interface IHwcnCoreObjectCollection : IBaseHwcnCoreObjectCollection
    {
    }
}
