using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Marker interface for CPU programs
    /// </summary>
    public interface ICpuBase : IProgrammableDevice, IFObject, System.IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
    {
        /// <summary>
        /// Number ranges, size limits and failsafe status of this CPU.
        /// </summary>
        ICpuInformation CpuInformation { get; }

        /// <summary>
        /// Access to the library target of the PLC.
        /// </summary>
        VelvoTroLibTargetAccess LibTargetAccess { get; }
        
        /// <summary>
        /// Returns all blocks included subblocks, which are created by user.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IOfflineBlockBase> GetAllBlocks();

        /// <summary>
        /// Software units of this CPU program.
        /// </summary>
        IEnumerable<ISwUnit> GetAllSoftwareUnits();

    }
}
