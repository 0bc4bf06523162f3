/*
 * Supplies the tag window with the IO channels of one signal module, or of several, as browsable
 * collections. It also supplies a CPU's clock and system memory tags, given the CPU and its sub
 * objects.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Access
{
    /// <summary>
    /// Reads and writes the IO tags of a module's channels.
    /// </summary>
    internal interface IIoTagsAccess
    {
        IBrowsableCollection GetIoChannelsOfSignalModule(ICoreObject coreObject);

        IBrowsableCollection GetIoChannelsOfSignalModules(ICoreObjectCollection modules);

        IList<IBLTag> GetCpuClockandSystemMemoryTags(ICoreObject cpu, ICoreObjectCollection cpuSubCoreObjects);
    }
}
