using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Failsafe runtimegroup interface.<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    public interface IFRuntimegroup : IFObject, IFCompileStates, IHasFcpu
    {
        /// <summary>
        /// Gets or sets the maximum cycle time
        /// </summary>
        /// <value>The maximum cycle time [ms].</value>
        int MaximumCycletime { get; set; }

        /// <summary>
        /// Gets or sets the warning cycle time
        /// </summary>
        /// <value>The warning cycle time [ms].</value>
        int WarningCycletime { get; set; }

        /// <summary>
        /// Communication settings of the runtimegroup
        /// </summary>
        IFRuntimegroupCommunication Communication { get; set; }

        /// <summary>
        /// Gets the main blocks of the runtimegroup
        /// </summary>
        IFRuntimegroupMainBlocks MainBlocks { get; }

        /// <summary>
        /// Gets the control blocks of the runtimegroup
        /// </summary>
        IFRuntimegroupControlBlocks ControlBlocks { get; }

        /// <summary>
        /// Gets the frame logic blocks of the runtimegroup
        /// </summary>
        IFRuntimegroupFrameLogicBlocks FrameLogicBlocks { get; }

        /// <summary>
        /// Checks if communication is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool HasCommunication { get; }

        /// <summary>
        /// Checks if signature is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool HasOverallSignature { get; }

        /// <summary>
        /// Runtimegroup name in the following format 'FCR #RtgName[RtgNumber]' like 'FCR #RTGNAME[1]'
        /// </summary>
        string RuntimegroupExtendedName { get; }

        /// <summary>
        /// Runtimegroup name without any additional information like 'RTGNAME'
        /// </summary>
        string RuntimegroupName { get; }

        /// <summary>
        /// Runtimegroup name in the following format 'FCR #RtgName' like 'FCR #RTGNAME'
        /// </summary>
        string RuntimegroupToken { get; }

        /// <summary>
        /// Gets or sets the runtimegroup identifier.
        /// </summary>
        /// <value>The runtimegroup identifier.</value>
        int RuntimegroupID { get; set; }

        /// <summary>
        /// Removes the FOB from the runtimegroup
        /// </summary>
        void RemoveFob();

        /// <summary>
        /// Checks if the runtimegroup has a valid FOB
        /// </summary>
        /// <value><c>true</c> if this instance has valid FOB; otherwise, <c>false</c>.</value>
        bool HasValidFob { get; }

        /// <summary>
        /// Checks if the runtimegroup has a valid synchronous cycle FOB
        /// </summary>
        /// <value><c>true</c> if this instance has a valid synchronous cycle FOB; otherwise, <c>false</c>.</value>
        bool HasSynchronousCycleFob { get; }

        /// <summary>
        /// Checks if the runtimegroup has a valid main safety
        /// </summary>
        /// <returns><br />
        ///   <c>true</c> if this instance has valid main safety; otherwise, <c>false</c>.</returns>
        bool HasValidMainSafety { get; }

        /// <summary>
        /// Checks if the runtimegroup has a valid main safety idb
        /// </summary>
        /// <returns><br />
        ///   <c>true</c> if this instance has valid main safety idb; otherwise, <c>false</c>.</returns>
        bool HasValidMainSafetyIdb { get; }

        /// <summary>
        /// Gets or sets the missing local data of the runtimegroup
        /// </summary>
        int LocaldataMissing { get; set; }

        /// <summary>
        /// The runtimegroup has known FOB splits.
        /// These splits can be changed, for example added, removed or replaced via block comparison (previously block upload) from a plc
        /// <br /><br />
        /// Attention: this property can be called before <see cref="HasValidFob"/>
        /// True even if <see cref="HasValidFob"/> false
        /// </summary>
        bool HasValidFobSplits { get; }

        /// <summary>
        /// Store known fob splits inside runtimegroup if bnk file is read in and the number of splits is known.
        /// The preconditions are, that down limp was correct and the runtimegroup has no valid fob
        /// </summary>
        /// <param name="fobSplits">collection of all fob splits inside the runtimegroup</param>
        void StoreAssociatedFobSplits(IEnumerable<IFBlock> fobSplits);

        /// <summary>
        /// Returns all associated FOB splits if the runtimegroup has no valid FOB but a valid information about the number
        /// of splits
        /// </summary>
        IEnumerable<IFBlock> AssociatedFobSplits { get; }

        /// <summary>
        /// Gets or sets the IDB number of the runtimegroup
        /// </summary>
        /// <value>The runtimegroup number.</value>
        int RuntimegroupDbNumber { get; set; }

        /// <summary>
        /// Gets or sets the number of the call block
        /// </summary>
        /// <value>The call block number.</value>
        int CallBlockNumber { get; set; }

        /// <summary>
        /// Gets or sets the opack identifier of the system ackop
        /// </summary>
        int SysAckOpAckId { get; set; }

        /// <summary>
        /// Update the system ackop ackid to a random number if the ackid is outside the accepted range (default 1, max 1000)
        /// </summary>
        /// <exception cref="System.Exception">
        /// The max value of the random number equals 1000. Implement an iteration if the FCR has more than 1000 system ackop's
        /// </exception>
        void RandomUpdateSystemAckOpAckIdIfOutOfRange();

        /// <summary>
        /// Gets or sets the FC1 number of the runtimegroup
        /// </summary>
        /// <value>The Ctrl1 number.</value>
        int Ctrl1Number { get; set; }

        /// <summary>
        /// Gets or sets the FC2 number of the runtimegroup
        /// </summary>
        /// <value>The Ctrl2 number.</value>
        int Ctrl2Number { get; set; }

        /// <summary>
        /// Gets or sets the IDB-Symbol for control1 in runtimegroup.
        /// </summary>
        string Control1IDBSymbol { get; set; }

        /// <summary>
        /// Checks if the FSBI is available
        /// </summary>
        /// <value><c>true</c> if this instance has valid failsafe information; otherwise, <c>false</c>.</value>
        bool HasValidFailsafeInfo { get; }

        /// <summary>
        /// Gets the info structure used by the FSBI
        /// </summary>
        ICoreObject FailsafeInfo { get; }
    }
}
