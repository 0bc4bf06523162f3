using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    /// <summary>
    /// Interface used between plcLanguages and identmanager for dependency change handling
    /// 
    /// <para/>
    /// Itf-Version: 1.100
    /// </summary>
    internal interface IDependencyChangeDetectionInfrastructure
    {
        /// <summary>
        /// Retrieves an IDependencyChange object that only supplies the ChangeCount for the PLC specified by the 
        /// corresponding LvSManager
        /// </summary>
        /// <param name="targetPLCId">the targetPLC for which we need to get the change monitor object</param>
        /// <returns>the IDependencyChange object configured for the specified PLC, or null if the infrastructure isn't properly initialized</returns>
        IDependencyChange GetChangeMonitor(ObjectId targetPLCId);
    }

    /// <summary>
    /// Change counter for one PLC; compare two readings to detect a change since the last check.
    /// </summary>
    internal interface IDependencyChange
    {
        long ChangeCount { get; }
    }
}
