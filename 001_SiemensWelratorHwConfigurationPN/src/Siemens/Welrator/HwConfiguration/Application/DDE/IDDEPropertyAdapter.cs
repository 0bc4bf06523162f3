using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Application.DDE
{
    /// <summary>
    /// A property adapter whose cell takes an object dropped on it: it gives the object the dropped data holds.
    /// </summary>
    public interface IDDEPropertyAdapter
    {
        /// <summary>The single core object in the dropped data, or null.</summary>
        ICoreObject GetDropObject(object value, IWorkingContext workingContext);
    }
}
