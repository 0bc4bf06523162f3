/*
 * Wraps a runtime group communication core object and exposes the objects it links to (a runtime
 * group, a partner communication and a safety communication data block) as failsafe wrappers built
 * by the factory. Each private Get method reads the links fresh and takes only the first linked
 * object. It returns null when there is none, or when that object is a TRef or is deleting or
 * deleted. The public properties turn that null into an InvalidOperationException, while the Has
 * properties only test for null. SetCommunicationBlock rewires the block link and keeps the DB
 * number in the IRuntimegroupCommunicationInfo attribute set, which CommunicationDbNumber also
 * reads and writes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Rtg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FRuntimegroupCommunication : FailsafeObjectBase, IFRuntimegroupCommunication
    {
        /// <summary>
        /// Source of FCpu: the getter forwards to it after the validity check, and this class does
        /// not otherwise use it.
        /// </summary>
        private readonly IHasFcpu m_HasFcpu;

        public FRuntimegroupCommunication(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IHasFcpu hasFcpu) :
            base(coreObject, failsafeObjectFactory)
        {
            m_HasFcpu = hasFcpu;

        }

        /// <inheritdoc />
        public IFCpu FCpu
        {
            get
            {
                CheckForIsValid();

                return m_HasFcpu.FCpu;
            }
        }

        /// <inheritdoc />
        public IFRuntimegroup Runtimegroup
        {
            get
            {
                // Null here means either that no runtime group is linked or that the first link is
                // a TRef or is being deleted; both cases end in the exception below.
                IFRuntimegroup runtimegroup = GetRuntimegroup();
                if (runtimegroup == null)
                {
                    throw new InvalidOperationException("This runtimegroupcommunication hasn´t got a runtimegroup");
                }

                return runtimegroup;
            }
        }

        /// <summary>
        /// Only GetPartnerRuntimegroup reads this, and only after GetPartnerCommunication has
        /// returned non-null, so the throw is not reached on that path.
        /// </summary>
        private IFRuntimegroupCommunication PartnerCommunication
        {
            get
            {
                IFRuntimegroupCommunication communication = GetPartnerCommunication();
                if (communication == null)
                {
                    throw new InvalidOperationException("This runtimegroupcommunication hasn´t got a partner communication");
                }

                return communication;
            }
        }

        /// <summary>
        /// The attribute set is fetched on every access and holds the DB number shared by
        /// CommunicationDbNumber and SetCommunicationBlock.
        /// </summary>
        private IRuntimegroupCommunicationInfo RuntimegroupCommunication => CoreObject.GetAttributeSet<IRuntimegroupCommunicationInfo>();

        /// <inheritdoc />
        public IFPlainRtgComDB CommunicationBlock
        {
            get
            {
                IFPlainRtgComDB communicationBlock = GetCommunicationBlock();
                if (communicationBlock == null)
                {
                    throw new InvalidOperationException("This runtimegroupcommunication hasn´t got a valid communication block");
                }

                return communicationBlock;
            }
        }


        /// <inheritdoc />
        public void SetCommunicationBlock(IFSharedDataBlock newBlockFobject)
        {
            CheckForIsValid();

            // ToListAndDispose gathers the links before the loop body removes them one by one.
            foreach (ICoreObject coreObject in CoreObject
                .GetLinkedObjects(RuntimegroupCommunicationInfo.RuntimegroupCommunicationInfoToSafetyCommunicationDataBlock, GetLinkedObjectsFlags.ToNoCache | GetLinkedObjectsFlags.CheckValid)
                .ToListAndDispose())
            {
                // When the linked object cannot be wrapped as IFPlainRtgComDB, oldRtgComDB stays
                // null and only the link is removed.
                FailsafeObjectFactory.TryCreate(coreObject, out IFPlainRtgComDB oldRtgComDB);

                // The link is dropped first, and the old block is then turned back into a plain
                // source DB, so a detached block no longer carries the communication role.
                CoreObject.RemoveLink(RuntimegroupCommunicationInfo.RuntimegroupCommunicationInfoToSafetyCommunicationDataBlock, coreObject);
                if (oldRtgComDB != null && oldRtgComDB.IsValid)
                {
                    oldRtgComDB.ChangeToFPlainSourceDb();
                }
            }

            // The number is reset before anything is attached. Passing null, an invalid block, or
            // one whose extension is not a valid IFPlainSourceDb leaves no block linked and the
            // number at 0.
            RuntimegroupCommunication.FailsafeRuntimegroupCommunicationDB = 0;
            if (newBlockFobject != null && newBlockFobject.IsValid)
            {
                if (newBlockFobject.FBlockExtension is IFPlainSourceDb fPlainSourceDb && fPlainSourceDb.IsValid)
                {
                    // The link points at the encapsulated core object of the F block, not at the
                    // wrapper. If extraction yields null, no link is added, but the conversion
                    // below still runs.
                    var iecplBlock = fPlainSourceDb.FBlock.ExtractEncapsulatedCoreObject();
                    if (iecplBlock != null)
                    {
                        CoreObject.AddLink(RuntimegroupCommunicationInfo.RuntimegroupCommunicationInfoToSafetyCommunicationDataBlock, iecplBlock);
                    }

                    // The conversion happens after the link is added. If it yields null or an
                    // invalid block, the link stays and the number remains 0.
                    IFPlainRtgComDB plainRtgComDB = fPlainSourceDb.ChangeToFPlainRtgComDB();
                    if (plainRtgComDB != null && plainRtgComDB.IsValid)
                    {
                        // The stored number comes from the converted block: a block numbered 5
                        // makes CommunicationDbNumber return 5.
                        RuntimegroupCommunication.FailsafeRuntimegroupCommunicationDB = plainRtgComDB.FBlock.BlockNumber;
                    }
                }
            }
        }

        /// <summary>
        /// True when a partner communication is found and its Runtimegroup getter returns a value.
        /// </summary>
        private bool HasPartnerRuntimegroup => GetPartnerRuntimegroup() != null;

        /// <inheritdoc />
        public bool HasCommunicationBlock => GetCommunicationBlock() != null;

        /// <inheritdoc />
        public int CommunicationDbNumber
        {
            // The setter writes the attribute directly and leaves the links untouched, so the
            // number can differ from the block actually linked.
            get { return RuntimegroupCommunication.FailsafeRuntimegroupCommunicationDB; }
            set { RuntimegroupCommunication.FailsafeRuntimegroupCommunicationDB = value; }
        }

        private IFRuntimegroupCommunication GetPartnerCommunication()
        {
            CheckForIsValid();

            IEnumerable<ICoreObject> partnerRuntimegroupCommunicationEnum = CoreObject.GetLinkedObjects(RuntimegroupCommunicationInfo.RuntimegroupCommunicationInfoToPartnerRuntimegroupInfos,
                GetLinkedObjectsFlags.ToNoCache | GetLinkedObjectsFlags.CheckValid).ToListAndDispose();
            if (partnerRuntimegroupCommunicationEnum.Any())
            {
                // Only the first link is considered. If it is a TRef or being deleted, the result
                // is null even when later links would qualify.
                ICoreObject communicationCoreObject = partnerRuntimegroupCommunicationEnum.ElementAt(0);
                if (!communicationCoreObject.IsTRef && !communicationCoreObject.IsDeleting && !communicationCoreObject.IsDeleted)
                {
                    return FailsafeObjectFactory.Create<IFRuntimegroupCommunication>(communicationCoreObject);
                }
            }

            return null;
        }

        private IFRuntimegroup GetRuntimegroup()
        {
            CheckForIsValid();

            IEnumerable<ICoreObject> runtimegroupInfoEnum = CoreObject.GetLinkedObjects(RuntimegroupCommunicationInfo.RuntimegroupCommunicationInfoToRuntimegroupInfo,
                GetLinkedObjectsFlags.ToNoCache | GetLinkedObjectsFlags.CheckValid).ToListAndDispose();
            if (runtimegroupInfoEnum.Any())
            {
                ICoreObject communicationCoreObject = runtimegroupInfoEnum.ElementAt(0);
                if (!communicationCoreObject.IsTRef && !communicationCoreObject.IsDeleting && !communicationCoreObject.IsDeleted)
                {
                    return FailsafeObjectFactory.Create<IFRuntimegroup>(communicationCoreObject);
                }
            }

            return null;
        }

        private IFRuntimegroup GetPartnerRuntimegroup()
        {
            CheckForIsValid();
            // Checking for null here first avoids the exception that PartnerCommunication throws
            // when there is no partner.
            if (GetPartnerCommunication() == null)
            {
                return null;
            }

            return PartnerCommunication.Runtimegroup;
        }

        private IFPlainRtgComDB GetCommunicationBlock()
        {
            CheckForIsValid();

            IEnumerable<ICoreObject> runtimegroupCommunicationEnum = CoreObject.GetLinkedObjects(RuntimegroupCommunicationInfo.RuntimegroupCommunicationInfoToSafetyCommunicationDataBlock,
                GetLinkedObjectsFlags.ToNoCache | GetLinkedObjectsFlags.CheckValid).ToListAndDispose();
            if (runtimegroupCommunicationEnum.Any())
            {
                ICoreObject communicationCoreObject = runtimegroupCommunicationEnum.ElementAt(0);
                // Same first-link and deletion filter as in the other lookups, applied to the
                // communication block link.
                if (!communicationCoreObject.IsTRef && !communicationCoreObject.IsDeleting && !communicationCoreObject.IsDeleted)
                {
                    return FailsafeObjectFactory.Create<IFPlainRtgComDB>(communicationCoreObject);
                }
            }

            return null;
        }
    }
}
