using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    /// <summary>
    /// Interface to provide interface capable object for central time alignment
    /// </summary>
    internal interface ISendClockAlignmentPeriphery
    {
        /// <summary>
        /// Leader of the alignment group; each follower aligns its send clock to this leader.
        /// </summary>
        ISendClockAlignmentPeriphery AlignmentLeader { get; }
        IEnumerable<ISendClockAlignmentPeriphery> AlignmentFollowers { get; }

        AlignmentStates AlignmentStates { get; }

        /// <summary>
        /// Current send clock factor, meant to be one of SupportedSendClockFactors.
        /// </summary>
        long SendClockFactor { get; }

        /// <summary>
        /// Used for logging
        /// </summary>
        ObjectId ObjectId { get; }

        /// <summary>
        /// Returns the possible aligned send clock factors, depending from send clock factor and the backplane bus
        /// </summary>
        IEnumerable<long> PossibleAlignedSendClockFactors { get; }

        /// <summary>
        /// Returns all send clock factors the system is able to handle
        /// </summary>
        IEnumerable<long> SupportedSendClockFactors { get; }

        /// <summary>
        /// Returns the type of the IRT sync domain
        /// </summary>
        /// <remarks>Is used to distiguish between local and project integrated IRT sync domains.</remarks>
        PnIrtSyncRole IrtSynchronizationRole { get; }

        /// <summary>
        /// Returns true, if there is any IO system (with a sync master configured) within this controller
        /// </summary>
        bool HasIOSystem { get; }

        /// <summary>
        /// The SyncMaster of the SyncDomain of the ISendClockAlignmentPeriphery
        /// </summary>
        ISendClockAlignmentPeriphery SyncMaster { get; }

        /// <summary>
        /// Returns true if PDEV is available and active
        /// </summary>
        bool IsPdevEnabled { get; }

        /// <summary>
        /// Returns true, if there is at least one assigned partner, which has a higher SyncRole
        /// </summary>
        bool HasAssignedHigherLevelController { get; }
    }
}
