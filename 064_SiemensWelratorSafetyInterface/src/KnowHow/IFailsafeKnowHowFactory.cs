/*
 * Gives access to the debug, failsafe and library know-how objects and builds address-module
 * know-how for a CPU given as core object or failsafe CPU.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Persistence;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IFailsafeKnowHowFactory
    {
        IDebugKnowHow DebugKnowHow { get; }
        IFailsafeKnowHow FailsafeKnowHow { get; }
        ILibraryKnowHow LibraryKnowHow { get; }
        ILibraryKnowHowPlus LibraryKnowHowPlus { get; }

        IAddressModuleKnowHow GetAddressModuleKnowHow(ICoreObject cpu);

        IAddressModuleKnowHow GetAddressModuleKnowHow(IFCpu cpu);

        /// <summary>
        /// Only this overload also takes the failsafe online service.
        /// </summary>
        IAddressModuleKnowHow GetAddressModuleKnowHow(ICoreObject cpu, IFailsafeOnlineService failsafeOnlineService);
    }
}
