using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The core objects a navigation of the hardware configuration gives, in order.</summary>
    public interface IBaseHwcnCoreObjectCollection : IList<ICoreObject>
    {
    }
}
