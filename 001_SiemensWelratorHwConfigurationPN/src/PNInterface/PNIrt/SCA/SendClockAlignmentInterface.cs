/*
 * Wraps a PROFINET interface submodule as a send clock alignment periphery and derives its links
 * from position numbers under the same CPU. The interface's own
 * "PnIrtSendClockSynchronizationMode" names its leader. Followers are the CPU, when the CPU's
 * "PnIsoSynchronizationMode" points here, and sibling interfaces whose mode points here.
 * AlignmentStates combines these links with send clock factor comparisons into flags that
 * SendClockAlignmentChecker evaluates. Navigation results are cached in fields on first non-null
 * access, so an instance reflects the configuration as it was then and should not be kept across
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.Utilities;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA
{
    using Constants = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    /// <summary>
    /// PnSendClockAlignment class for the Interface case.
    /// </summary>
    internal sealed class SendClockAlignmentInterface : SendClockAlignmentBase, ISendClockAlignmentPeriphery
    {
        private readonly IConfigObject m_InterfaceSubmodule;
        private readonly int m_PositionNumber;
        private IConfigObject m_Cpu;
        private ISendClockAlignmentPeriphery m_AlignmentLeader;
        private List<ISendClockAlignmentPeriphery> m_AlignmentFollowers;
        private IConfigBase m_IOControllerConnector;
        private IList<IConfigObject> m_IODeviceConnectors;
        private IConfigBase m_IOSystem;
        private IConfigObject m_VirtualIOSystem;
        private ISendClockAlignmentPeriphery m_SyncMaster;


        /// <summary>
        /// Divisors used to derive the factors an interface may use when aligned to its leader's
        /// send clock factor.
        /// </summary>
        private static readonly uint[] m_AlignedScfDivisors = { 1, 2, 4, 8, 16, 32 };
        /// <inheritdoc />
        public ISendClockAlignmentPeriphery AlignmentLeader
        {
            get
            {
                if (m_AlignmentLeader != null)
                {
                    return m_AlignmentLeader;
                }

                int leadingInterfacePositionNumber;
                // An interface whose mode equals its own position is not aligned and has no
                // leader.
                if (!IsAlignmentSet(out leadingInterfacePositionNumber))
                {
                    return null;
                }

                IConfigObject leadingInterface = NavigationUtilities.GetElementByPositionNumber(Cpu, leadingInterfacePositionNumber);
                // The CPU-level lookup by position can come back empty, in which case null is
                // returned and nothing is cached.
                if (leadingInterface == null)
                {
                    return null; // some deviation, e. g. no isochron mode selected on CPU
                }
                // The factory returns null for an element that is neither a supporting interface
                // nor a supporting CPU; a null result is not cached and is re-resolved next time.
                m_AlignmentLeader = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(leadingInterface);


                return m_AlignmentLeader;
            }
        }

        /// <inheritdoc />
        public IEnumerable<ISendClockAlignmentPeriphery> AlignmentFollowers
        {
            get
            {
                // Unlike the leader, the list is cached even when it stays empty.
                if (m_AlignmentFollowers != null)
                {
                    return m_AlignmentFollowers;
                }

                m_AlignmentFollowers = new List<ISendClockAlignmentPeriphery>();

                // follower could be a CPU (Isochron mode) or another interface submodule
                if (Cpu.AttributeAccess.GetAnyAttribute<int>("PnIsoSynchronizationMode", AttributeAccessCode.GetNew(), 0) == m_PositionNumber)
                {
                    // The CPU counts as a follower only when the factory accepts it, that is, when
                    // its PnIsoSynchronizationMode is readable.
                    ISendClockAlignmentPeriphery cpu = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(Cpu);
                    if (cpu != null)
                    {
                        m_AlignmentFollowers.Add(cpu);
                    }
                }

                // With fewer than two interface submodules there is no sibling that could follow,
                // so only the CPU entry, if any, is returned.
                if (InterfaceSubmodulesOfCpu == null || InterfaceSubmodulesOfCpu.Count < 2)
                {
                    return m_AlignmentFollowers;
                }

                foreach (IConfigObject interfaceSubmodule in InterfaceSubmodulesOfCpu)
                {
                    // Skips this interface itself, whose mode attribute is examined by
                    // IsAlignmentSet instead.
                    if (interfaceSubmodule.ConfigObject.CoreObject.Id == ObjectId)
                    {
                        continue;
                    }
                    int leadingInterfacePositionNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", AttributeAccessCode.GetNew(), 0);
                    if (m_PositionNumber == leadingInterfacePositionNumber)
                    {
                        ISendClockAlignmentPeriphery follower = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(interfaceSubmodule);
                        if (follower != null)
                        {
                            m_AlignmentFollowers.Add(follower);
                        }
                    }
                }
                return m_AlignmentFollowers;
            }
        }

        public AlignmentStates AlignmentStates
        {
            get
            {
                AlignmentStates state = AlignmentStates.None;
                bool followerToCpu = false;
                bool followerToInterface = false;
                // followerToCpu is first set when the CPU has isochron mode on and its
                // synchronization mode names this interface's position.
                if (Cpu != null)//all interfaces have to be alligned on cpu level,no CPU means no isochrone mode/alignment
                {
                    bool isochron = Cpu.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", AttributeAccessCode.GetNew(), false);
                    int syncModePosNumber = Cpu.AttributeAccess.GetAnyAttribute<int>("PnIsoSynchronizationMode", AttributeAccessCode.GetNew(), 0);
                    if (isochron && syncModePosNumber == m_PositionNumber)
                    {
                        followerToCpu = true;
                    }
                }
                foreach (IConfigObject interfaceSubmodule in InterfaceSubmodulesOfCpu)
                {
                    if (interfaceSubmodule.ConfigObject.CoreObject.Id == ObjectId)
                    {
                        continue;
                    }

                    var leadingInterfacePositionNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", AttributeAccessCode.GetNew(), 0);

                    // A sibling counts only when the access code reports okay and its leading
                    // position equals this interface's position.
                    if (AttributeAccessCode.IsOkay && leadingInterfacePositionNumber == m_PositionNumber)
                    {
                        long leadingSCF = interfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", AttributeAccessCode.GetNew(), 32L);
                        // A sibling following with an equal factor sets AsFollower, and one with a
                        // different factor sets Mislaignment; with this interface at 32, a
                        // follower at 32 gives AsFollower and one at 16 gives Mislaignment.
                        if (SendClockFactor == leadingSCF)
                        {
                            followerToCpu = true;
                        }
                        else
                        {
                            followerToInterface = true;
                        }
                    }

                }
                if (followerToCpu)
                {
                    state |= AlignmentStates.AsFollower;
                }
                if (followerToInterface)
                {
                    state |= AlignmentStates.Mislaignment;
                }
                // The leader comparison adds AsLeader on equal factors and LeaderMislaignment
                // otherwise, so flags combine; the checker's CheckChainCouplingConfiguration
                // rejects AsFollower together with AsLeader.
                if (AlignmentLeader != null)
                {
                    if (AlignmentLeader.SendClockFactor == SendClockFactor)
                    {
                        state |= AlignmentStates.AsLeader;
                    }
                    else
                    {
                        state |= AlignmentStates.LeaderMislaignment;
                    }
                }
                return state;
            }
        }

        /// <inheritdoc />
        public long SendClockFactor
        {
            // Falls back to 32 when the attribute cannot be read, as the CPU wrapper does.
            get { return m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", AttributeAccessCode.GetNew(), 32L); }
        }

        /// <inheritdoc />
        public int InterfaceNumber
        {
            get { return m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnInterfaceNumber", AttributeAccessCode.GetNew(), 0); }
        }

        /// <inheritdoc />
        public IEnumerable<long> PossibleAlignedSendClockFactors
        {
            get
            {
                if (AlignmentLeader != null)
                {
                    // Keeps only divisors that divide the leader's factor exactly; a leader at 32
                    // gives 32, 16, 8, 4, 2, 1, and a leader at 12 gives 12, 6, 3. The query is
                    // lazy and reads the leader again when enumerated.
                    return m_AlignedScfDivisors.Where(divisor => AlignmentLeader.SendClockFactor % divisor == 0)
                        .Select(divisor => AlignmentLeader.SendClockFactor / divisor);
                }
                return Enumerable.Empty<long>();
            }
        }

        /// <inheritdoc />
        public IEnumerable<long> SupportedSendClockFactors
        {
            get { return Utility.GetSupportedSendClockFactors(m_InterfaceSubmodule); }
        }

        /// <inheritdoc />
        public Constants.AttributeValues.PnIrtSyncRole IrtSynchronizationRole
        {
            get
            {
                // The uint attribute counts as decentral when nonzero; an unreadable attribute
                // gives 0 and the central path.
                bool isPnPdevParametrizationDecentral = Convert.ToBoolean(m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", AttributeAccessCode.GetNew(), 0));

                if (!isPnPdevParametrizationDecentral)
                {
                    // In the central case the role comes from the IO controller connector; a
                    // default of 0 is cast straight to the enum.
                    var pnIrtSyncRole = (Constants.AttributeValues.PnIrtSyncRole)((IConfigObject)IOControllerConnector).AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", AttributeAccessCode.GetNew(), 0);
                    return pnIrtSyncRole;
                }

                // In the decentral case the first IO device connector reporting any role other
                // than NoSynchronization decides, so the order of the device list matters.
                foreach (IConfigObject configObject in this.IODeviceConnectors)
                {
                    Constants.AttributeValues.PnIrtSyncRole pnIrtSyncRole = (Constants.AttributeValues.PnIrtSyncRole)configObject.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", AttributeAccessCode.GetNew(), 0);
                    if (pnIrtSyncRole != Constants.AttributeValues.PnIrtSyncRole.NoSynchronization)
                    {
                        return pnIrtSyncRole;
                    }
                }

                return Constants.AttributeValues.PnIrtSyncRole.NoSynchronization;
            }
        }

        /// <inheritdoc />
        public bool HasIOSystem
        {
            get { return (IOSystem != null) || (VirtualIOSystem != null); }
        }

        /// <inheritdoc />
        public ISendClockAlignmentPeriphery SyncMaster
        {
            get
            {
                // The role is re-read before the cache is consulted, so an interface that has lost
                // its role returns null even when a master was cached.
                if (IrtSynchronizationRole == Constants.AttributeValues.PnIrtSyncRole.NoSynchronization)
                {
                    return null;
                }

                if (m_SyncMaster != null)
                {
                    return m_SyncMaster;
                }

                IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(m_InterfaceSubmodule);
                if (syncDomain == null)
                {
                    return null;
                }

                IAcfSyncDomain acfSyncDomain = ((IConfigObject)syncDomain).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;

                // No master is reported when the sync domain has no ACF, no sync master, or a
                // secondary sync master.
                if (acfSyncDomain == null || acfSyncDomain.SyncMaster == null || acfSyncDomain.SecondarySyncMaster != null)
                {
                    return null;
                }

                IConfigObject syncMaster = ((IConfigObject)acfSyncDomain.SyncMaster).ConfigObject;
                m_SyncMaster = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(syncMaster);

                return m_SyncMaster;
            }
        }

        /// <inheritdoc />
        public bool IsPdevEnabled
        {
            get
            {
                // Both conditions must hold: the interface runs in IDevice operating mode and has
                // PDEV enabled.
                IDeviceAttributeUtility deviceAttributeUtil = new IDeviceAttributeUtility();
                return deviceAttributeUtil.IsIDeviceOperatingMode(m_InterfaceSubmodule.ConfigObject.CoreObject)
                    && deviceAttributeUtil.IsPdevEnabled(m_InterfaceSubmodule.ConfigObject.CoreObject);
            }
        }

        /// <inheritdoc />
        public bool HasAssignedHigherLevelController
        {
            get
            {
                // True as soon as any IO controller is assigned to this interface as an IO device.
                return NavigationUtilities.GetIOControllersFromIODeviceInterface(m_InterfaceSubmodule.ConfigObject.CoreObject).Any();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendClockAlignmentInterface"/> class.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        public SendClockAlignmentInterface(IConfigBase interfaceSubmodule)
            : base((IConfigObject)interfaceSubmodule)
        {
            m_InterfaceSubmodule = (IConfigObject)interfaceSubmodule;
            // Read once with a default of 0; every leader and follower comparison in this class
            // uses this value.
            m_PositionNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
        }

        protected override IConfigObject Cpu
        {
            get
            {
                // Cached only after a non-null result, so a missing CPU is looked up again on each
                // access.
                if (m_Cpu == null)
                {
                    m_Cpu = NavigationUtilities.GetCpu(m_InterfaceSubmodule);
                }
                return m_Cpu;
            }
        }

        private IConfigBase IOControllerConnector
        {
            get
            {
                if (m_IOControllerConnector == null)
                {
                    // Lazily cached like the other navigation properties; IrtSynchronizationRole
                    // casts it to IConfigObject.
                    m_IOControllerConnector = NavigationUtilities.GetIOControllerIOSystemCarrier(m_InterfaceSubmodule);
                }
                return m_IOControllerConnector;
            }
        }

        private IList<IConfigObject> IODeviceConnectors
        {
            get
            {
                if (m_IODeviceConnectors == null)
                {
                    // Device connectors are only needed for the decentral PDEV case of
                    // IrtSynchronizationRole.
                    m_IODeviceConnectors = NavigationUtilities.GetIODevices(m_InterfaceSubmodule);
                }
                return m_IODeviceConnectors;
            }
        }

        private IConfigBase IOSystem
        {
            get
            {
                if (m_IOSystem == null)
                {
                    // HasIOSystem checks this system first and falls back to the virtual IO
                    // system.
                    m_IOSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(m_InterfaceSubmodule);
                }
                return m_IOSystem;
            }
        }

        private IConfigObject VirtualIOSystem
        {
            get
            {
                if (m_VirtualIOSystem == null)
                {
                    m_VirtualIOSystem = NavigationUtilities.GetVirtualIoSystem(m_InterfaceSubmodule);
                }
                return m_VirtualIOSystem;
            }
        }

        private bool IsAlignmentSet(out int leadingInterfacePositionNumber)
        {
            // Stays -1 when the method returns false.
            leadingInterfacePositionNumber = -1;

            int sendClockSynchronizationMode = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", AttributeAccessCode.GetNew(), 0);
            // For example, with own position 2, a mode of 2 returns false and a mode of 1 returns
            // true with 1; an unreadable mode gives 0, which counts as set unless the own position
            // is also 0.
            if (m_PositionNumber == sendClockSynchronizationMode)
            {
                return false;
            }
            leadingInterfacePositionNumber = sendClockSynchronizationMode;
            return true;

        }
    }
}
