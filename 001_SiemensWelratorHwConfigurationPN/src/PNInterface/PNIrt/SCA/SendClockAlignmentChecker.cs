using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;



namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA
{
    /// <summary>
    /// Helper class to check configuration of an send clock alignment periphery.
    /// </summary>
    internal sealed class SendClockAlignmentChecker
    {
        private readonly ISendClockAlignmentPeriphery m_SendClockAlignmentPeriphery;

        public SendClockAlignmentChecker(ISendClockAlignmentPeriphery sendClockAlignmentPeriphery)
        {
            m_SendClockAlignmentPeriphery = sendClockAlignmentPeriphery ?? throw new ArgumentNullException("sendClockAlignmentPeriphery");
        }
        public bool CheckAlignedSendClockIsValid()
        {
            // Validates the periphery's current send clock factor.
            return SecondLevelValidationAlignedSendClockIsValid(m_SendClockAlignmentPeriphery.SendClockFactor);
        }

        /// <summary>
        /// Second Level SCF Validation which check that the factor is a valid aligned SCF
        /// </summary>
        /// <param name="sendClockFactor">Send Clock Factor</param>
        /// <returns><code>TRUE</code> if the factor is valid; otherwise false.</returns>
        public bool SecondLevelValidationAlignedSendClockIsValid(long sendClockFactor)
        {
            // if the socket is not aligned we are done
            if (m_SendClockAlignmentPeriphery.AlignmentLeader == null)
            {
                // An unaligned periphery accepts any factor at this level.
                return true;
            }
            // ensure that the SCF is supported by CPU, this means it is in [250 us .. 4 ms] 
            // and also fits the constraints caused by the device itself
            // and that the SCF matches the constraints caused by the clock master
            if (m_SendClockAlignmentPeriphery.PossibleAlignedSendClockFactors.Contains(sendClockFactor) 
                && m_SendClockAlignmentPeriphery.SupportedSendClockFactors.Contains(sendClockFactor))
            {
                // The CPU periphery throws from PossibleAlignedSendClockFactors. Reaching this
                // check is only valid for interface peripheries that have a leader.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if there is circular configuration between several periphery objects
        /// </summary>
        /// <param name="leadingPeriphery">leading periphery</param>
        ///  <returns><code>True</code> if configuration is supported; otherwise false.</returns>
        public bool CheckCircularConfiguration(ISendClockAlignmentPeriphery leadingPeriphery)
        {
            // Ids, not references, because each AlignmentLeader read may return a new wrapper for
            // the same object.
            var prevPeriphery = new List<ObjectId>();

            if (leadingPeriphery == null)
            {
                // No leader means there is no chain, so there can be no circle.
                return true;
            }
            // checks if the same periphery has occurred earlier in this navigation to the clock master. If yes, this is a circle.
            while (leadingPeriphery.AlignmentLeader != null)
            {
                // The current node is recorded before stepping, so a chain that returns to any
                // visited node is caught. Example: A leads to B, and B leads to A, which returns
                // false on the second step.
                prevPeriphery.Add(leadingPeriphery.ObjectId);

                leadingPeriphery = leadingPeriphery.AlignmentLeader;

                // Any repeat counts as a circle, even one that does not pass through the starting
                // periphery. Without this check the walk would never end.
                if (prevPeriphery.Contains(leadingPeriphery.ObjectId))
                {
                    return false;
                }
            }

            return true;
        }

        public bool CheckCircularConfiguration()
        {
            return CheckCircularConfiguration(m_SendClockAlignmentPeriphery.AlignmentLeader);
        }


        /// <summary>
        /// For the chain coupling, Isochron mode should not also be selected at the same time on the leading peripherals.
        /// </summary>
        /// <returns><code>True</code> if configuration is supported; otherwise false.</returns>
        public bool CheckChainCouplingConfiguration()
        {
            // A periphery that both follows and leads forms a chain coupling. That combination is
            // rejected.
            if (m_SendClockAlignmentPeriphery != null &&
                m_SendClockAlignmentPeriphery.AlignmentStates.HasFlag(AlignmentStates.AsFollower) &&
                m_SendClockAlignmentPeriphery.AlignmentStates.HasFlag(AlignmentStates.AsLeader))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the clock master of a specified leading periphery.
        /// </summary>
        /// <param name="leadingPeriphery">leading periphery</param>
        /// <returns><code>True</code> if configuration is supported; otherwise false.</returns>
        public bool CheckLeadingPeripherySynchronizationMode(out ISendClockAlignmentPeriphery leadingPeriphery)
        {
            // The leader is handed out so the caller can name it in its report.
            leadingPeriphery = m_SendClockAlignmentPeriphery.AlignmentLeader;
            return CheckLeadingPeripherySynchronizationMode(leadingPeriphery);
        }

        /// <summary>
        /// Checks the clock master of a specified leading periphery.
        /// </summary>
        /// <param name="leadingPeriphery">leading periphery</param>
        /// <returns><code>True</code> if configuration is supported; otherwise false.</returns>
        public bool CheckLeadingPeripherySynchronizationMode(ISendClockAlignmentPeriphery leadingPeriphery)
        {
            if (leadingPeriphery == null)
            {
                return true;
            }
            // The leader passes if it takes part in IRT synchronization, or if it is an I-device
            // with PDEV enabled and no higher-level controller.
            return leadingPeriphery.IrtSynchronizationRole != AttributeValues.PnIrtSyncRole.NoSynchronization
                || (leadingPeriphery.IsPdevEnabled && !leadingPeriphery.HasAssignedHigherLevelController); // IDevice with PDEV enabled and no device controller parent
        }

        /// <summary>
        /// Checks if the aligned IO system is missing.
        /// </summary>
        /// <returns><code>True</code> if the periphery is aligned but has no IO system; otherwise false.</returns>
        public bool CheckIfAlignedIOSystemMissing()
        {
            // The CPU periphery always reports an IO system, so only interfaces can be flagged
            // here.
            if (!m_SendClockAlignmentPeriphery.HasIOSystem && m_SendClockAlignmentPeriphery.AlignmentStates != AlignmentStates.None)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if pneripherie is aligned and its sync master.
        /// </summary>
        /// <returns><code>True</code> if configuration is supported; otherwise false.</returns>
        public bool CheckIfPeripheryIsAlignedAndSyncMaster()
        {
            // An aligned periphery must itself be sync master. An unaligned one always passes.
            // IrtSynchronizationRole throws for the CPU periphery, so this check is only valid for
            // interfaces.
            if (m_SendClockAlignmentPeriphery.AlignmentLeader != null &&
            m_SendClockAlignmentPeriphery.IrtSynchronizationRole != AttributeValues.PnIrtSyncRole.SynchronizatdranoTor)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the periphery is synchronized from itself via its alignment chain.
        /// </summary>
        /// <returns><code>True</code> if such a circle is found; otherwise false.</returns>
        public bool AreCircledPeripheriesFoundInConfiguration()
        {
            // Walks from each aligned node to its leader's sync master. It looks for a path back
            // to the starting periphery.
            var prevPeriphery = new List<ISendClockAlignmentPeriphery>();
            ISendClockAlignmentPeriphery tempPeriphery = m_SendClockAlignmentPeriphery;
            ObjectId referenceId = m_SendClockAlignmentPeriphery.ObjectId;

            while (tempPeriphery != null)
            {
                prevPeriphery.Add(tempPeriphery);

                //if not in entire chain
                if (tempPeriphery.AlignmentStates.HasFlag(AlignmentStates.AsLeader) ||
                    tempPeriphery.AlignmentStates.HasFlag(AlignmentStates.LeaderMislaignment))
                {

                    //If synchroniszed from self
                    tempPeriphery = tempPeriphery.AlignmentLeader.SyncMaster;

                    // Reaching the start again means the periphery is synchronized from itself.
                    if (tempPeriphery != null && tempPeriphery.ObjectId == referenceId)
                    {
                        return true;
                    }

                    //If synchroniszed from self via short cycle
                    if (prevPeriphery.Any(p => p.ObjectId == tempPeriphery?.ObjectId))
                    {
                        // A repeat that skips the start is a circle elsewhere. The walk stops with
                        // false so CheckCircularConfiguration can report it.
                        return false;
                    }

                }
                else
                {
                    //circular configuration is checked automatically
                    break;
                }
            }

            return false;
        }
    }
}
