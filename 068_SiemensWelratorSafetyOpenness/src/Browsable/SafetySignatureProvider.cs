/*
 * Answers the safety-signature relation for either a block or a CPU, returning a browsable
 * collection of SafetySignature objects. Only the Signatures relation name is served; any other
 * name returns null. A block provider yields one block offline signature, checked against the
 * block's own CPU. A CPU provider yields four signatures in the order collective, software,
 * hardware, communication address. If the relevant CPU fails IsValidFCpu, an empty collection is
 * still returned rather than null.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    internal class SafetySignatureProvider : BaseOpennessBrowsable
    {
        private readonly IFBlock m_Block;
        private readonly IFCpu m_FCpu;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySignatureProvider"/> class (block signature provider).
        /// </summary>
        public SafetySignatureProvider(IBrowsable parent, IWorkingContext workingContext, IFBlock block) : base(parent, workingContext)
        {
            m_Block = block ?? throw new System.ArgumentNullException(nameof(block));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySignatureProvider"/> class (software signature provider).
        /// </summary>
        public SafetySignatureProvider(IBrowsable parent, IWorkingContext workingContext, IFCpu plc) : base(parent, workingContext)
        {
            m_FCpu = plc ?? throw new System.ArgumentNullException(nameof(plc));
        }

        protected override IBrowsableCollection OnGetRelatedObjects(string relationName,
                                                                    IBrowsingFilter filter,
                                                                    BrowsableCollectionBehavior collectionBehavior)
        {
            IBrowsableCollection safetySignatures = null;
            if (relationName == OpennessConstants.NavigationRelationName_SafetySignatures)
            {
                List<SafetySignature> openness = new List<SafetySignature>();
                // A block provider has a null m_FCpu, so when the block's CPU is invalid the else
                // branch fails too and the list stays empty; a CPU provider has a null m_Block and
                // can only take the else branch.
                if (m_Block != null && IsValidFCpu(m_Block.FCpu))
                {
                    openness.Add(new SafetySignature(this, WorkingContext, m_Block, SafetySignatureType.BlockOfflineSignature));
                }
                else if (IsValidFCpu(m_FCpu))
                {
                    openness.Add(new SafetySignature(this, WorkingContext, m_FCpu, SafetySignatureType.CollectiveOfflineSignature));
                    openness.Add(new SafetySignature(this, WorkingContext, m_FCpu, SafetySignatureType.SoftwareOfflineSignature));
                    openness.Add(new SafetySignature(this, WorkingContext, m_FCpu, SafetySignatureType.HardwareOfflineSignature));
                    openness.Add(new SafetySignature(this, WorkingContext, m_FCpu, SafetySignatureType.CommunicationAddressOfflineSignature));
                }

                safetySignatures = new BrowsableCollection(openness, collectionBehavior);
            }

            return safetySignatures;
        }

        /// <summary>
        /// A CPU counts as valid when it is non-null, reports IsValid, and has CpuInformation with
        /// fail-safe functionality active; the == true comparison treats a null CpuInformation as
        /// invalid.
        /// </summary>
        private bool IsValidFCpu(IFCpu cpu)
        {
            return (cpu != null && cpu.IsValid && cpu.CpuInformation?.IsFailsafeFunctionalityActive == true);
        }
    }
}
