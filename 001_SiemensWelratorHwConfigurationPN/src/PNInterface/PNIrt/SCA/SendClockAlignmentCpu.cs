/*
 * Wraps a CPU configuration object as a send clock alignment periphery, so the checker can walk
 * from interfaces to the CPU and back. The CPU's own leader is named by its
 * "PnIsoSynchronizationMode" attribute, a position number that is resolved under the CPU and
 * wrapped by SendClockAlignmentPeripheryFactory, which may return a CPU or an interface wrapper.
 * Most other members return fixed answers: no followers, no sync master, no possible factors, and
 * always an IO system. PossibleAlignedSendClockFactors and IrtSynchronizationRole throw
 * NotSupportedException, so callers must not ask a CPU wrapper for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA
{
    using Constants = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    /// <summary>
    /// PnSendClockAlignment class for the CPU case.
    /// </summary>
    internal sealed class SendClockAlignmentCpu : SendClockAlignmentBase, ISendClockAlignmentPeriphery
    {
        private readonly IConfigObject m_Cpu;
        private readonly int m_LeadingPositionNumber;
        private ISendClockAlignmentPeriphery m_AlignmentLeader;

        /// <inheritdoc />
        public ISendClockAlignmentPeriphery AlignmentLeader
        {
            get
            {
                // Only a non-null leader is cached, so when no leader resolves, the navigation and
                // factory call are repeated on every access.
                if (m_AlignmentLeader != null)
                {
                    return m_AlignmentLeader;
                }

                IConfigObject leadingConfigObject = null;
                // Position 0 means no leader is configured; leadingConfigObject stays null and the
                // factory returns null for a null argument.
                if (m_LeadingPositionNumber != 0)
                {
                    leadingConfigObject = NavigationUtilities.GetElementByPositionNumber(Cpu, m_LeadingPositionNumber);
                }
                m_AlignmentLeader = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(leadingConfigObject);

                return m_AlignmentLeader;
            }
        }

        /// <inheritdoc />
        public IEnumerable<ISendClockAlignmentPeriphery> AlignmentFollowers
        {
            get { return Enumerable.Empty<ISendClockAlignmentPeriphery>(); }
        }
        /// <inheritdoc />
        public long SendClockFactor
        {
            get
            {
                // Falls back to 32 when the attribute cannot be read.
                return Cpu.AttributeAccess.GetAnyAttribute<int>("PnIoSendClockFactor", new AttributeAccessCode(), 32);
            }
        }

        /// <inheritdoc />
        public IEnumerable<long> PossibleSendClockFactors
        {
            get { return Enumerable.Empty<long>(); }
        }

        /// <inheritdoc />
        public IEnumerable<long> SupportedSendClockFactors
        {
            get { return Utility.GetSupportedSendClockFactors(Cpu); }
        }

        /// <inheritdoc />
        public AlignmentStates AlignmentStates
        {
            get
            {
                var state = AlignmentStates.None;

                // The && short-circuits, so the leader is only resolved when PnIsochron is true;
                // for example, isochron on and a leader at position 3 gives AsLeader, and isochron
                // off gives None whatever the leader.
                if (Cpu.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", AttributeAccessCode.GetNew(), false) 
                    && AlignmentLeader != null)
                {
                    state = AlignmentStates.AsLeader;
                }

                return state;
            }
        }

        /// <inheritdoc />
        public IEnumerable<long> PossibleAlignedSendClockFactors
        {
            get { throw new NotSupportedException(); }
        }

        /// <inheritdoc />
        public bool HasIOSystem
        {
            get { return true; }
        }

        /// <inheritdoc />
        public ISendClockAlignmentPeriphery SyncMaster
        {
            get { return null; }
        }

        /// <inheritdoc />
        public Constants.AttributeValues.PnIrtSyncRole IrtSynchronizationRole
        {
            get { throw new NotSupportedException(); }
        }

        /// <inheritdoc />
        public bool IsPdevEnabled
        {
            get { return false; }
        }

        /// <inheritdoc />
        public bool HasAssignedHigherLevelController
        {
            get { return false; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendClockAlignmentCpu"/> class.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        public SendClockAlignmentCpu(IConfigBase cpu)
            : base((IConfigObject)cpu)
        {
            m_Cpu = (IConfigObject)cpu;
            // The leading position is read once here, so a later change to the attribute is not
            // seen by this instance.
            m_LeadingPositionNumber = cpu.AttributeAccess.GetAnyAttribute<int>(
                "PnIsoSynchronizationMode", AttributeAccessCode.GetNew(), 0);
        }
        protected override IConfigObject Cpu
        {
            get { return m_Cpu; }
        }

    }
}
