/*
 * Exposes the logic blocks attached to a runtime group both as typed properties and as an
 * enumerable sequence. Each block is found by following a link from the group's encapsulated core
 * object: the FEtLI, SystemAckOp and CtrlRt instances and the correction function use object-frame
 * relations, while the CtrlSm and CtrlBaseId instances use named expando links. Getters wrap the
 * linked core object through the failsafe object factory, and setters link the core object
 * extracted from the given value. Enumeration checks each Has property before reading its block,
 * and RemoveTRefExpandoLinks runs the expando cleanup for the two named links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FRuntimegroupFrameLogicBlocks : IFRuntimegroupFrameLogicBlocks, IEnumerable<IFBlock>, ITRefExpandoCleanUp
    {
        /// <summary>
        /// Both dependencies are required and a null throws ArgumentNullException, so no other
        /// member checks them again.
        /// </summary>
        public FRuntimegroupFrameLogicBlocks(IFRuntimegroup runtimegroup, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_Runtimegroup = runtimegroup ?? throw new ArgumentNullException(nameof(runtimegroup));
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        /// <summary>
        /// Yields in a fixed order (FEtLI, SystemAckOp, CtrlRt, CtrlSm, CtrlBaseId, then the global
        /// correction block) and skips any block whose link is absent, so a group with no links
        /// yields an empty sequence. Each Has check guards its getter, since the CtrlSm and
        /// CtrlBaseId getters throw when their link is missing.
        /// </summary>
        public IEnumerator<IFBlock> GetEnumerator()
        {
            if (HasFEtLIInstance)
            {
                yield return FEtLIInstance;
            }

            if (HasSystemAckOpInstance)
            {
                yield return SystemAckOpInstance;
            }

            if (HasCtrlRtInstance)
            {
                yield return CtrlRtInstance;
            }

            if (HasCtrlSmInstance)
            {
                yield return CtrlSmInstance;
            }

            if (HasCtrlBaseIdInstance)
            {
                yield return CtrlBaseIdInstance;
            }

            if (HasGlobalCorrectionBlock)
            {
                yield return GlobalCorrectionBlock;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool HasFEtLIInstance
        {
            get => LinkForBlockExists(RuntimegroupInfo.RuntimegroupInfoToFEtLIIdb);
        }

        public IFInstanceDataBlock FEtLIInstance
        {
            // No existence check is made here; the enumerator asks HasFEtLIInstance before reading
            // this property.
            get => m_FailsafeObjectFactory.Create<IFInstanceDataBlock>(GetLinkedObject(RuntimegroupInfo.RuntimegroupInfoToFEtLIIdb));
            // Routes through SetLinkedObject, which adds a link under the same relation the getter
            // reads.
            set => SetLinkedObject(value, RuntimegroupInfo.RuntimegroupInfoToFEtLIIdb);
        }

        public bool HasSystemAckOpInstance
        {
            get => LinkForBlockExists(RuntimegroupInfo.RuntimegroupInfoToSystemAckOpIdb);
        }

        public IFInstanceDataBlock SystemAckOpInstance
        {
            get => m_FailsafeObjectFactory.Create<IFInstanceDataBlock>(GetLinkedObject(RuntimegroupInfo.RuntimegroupInfoToSystemAckOpIdb));
            set => SetLinkedObject(value, RuntimegroupInfo.RuntimegroupInfoToSystemAckOpIdb);
        }

        public bool HasCtrlRtInstance
        {
            get => LinkForBlockExists(RuntimegroupInfo.RuntimegroupInfoToCtrlRtIdb);
        }

        public IFInstanceDataBlock CtrlRtInstance
        {
            get => m_FailsafeObjectFactory.Create<IFInstanceDataBlock>(GetLinkedObject(RuntimegroupInfo.RuntimegroupInfoToCtrlRtIdb));
            set => SetLinkedObject(value, RuntimegroupInfo.RuntimegroupInfoToCtrlRtIdb);
        }

        public bool HasCtrlSmInstance
        {
            // The out value is discarded because only the success flag decides the result.
            get => m_Runtimegroup.ExtractEncapsulatedCoreObject()
                                 .TryGetExpandoLinkedObject<IRuntimegroupInfoExpando>(RuntimegroupToCtrlSmInstanceExpandoName, out ICoreObject _);
        }

        public IFInstanceDataBlock CtrlSmInstance
        {
            get
            {
                // A missing expando link throws InvalidOperationException instead of returning
                // null, so callers must check HasCtrlSmInstance first, as GetEnumerator does.
                if (m_Runtimegroup.ExtractEncapsulatedCoreObject().TryGetExpandoLinkedObject<IRuntimegroupInfoExpando>(RuntimegroupToCtrlSmInstanceExpandoName, out ICoreObject ctrlSmInstanceCoreObject))
                {
                    return m_FailsafeObjectFactory.Create<IFInstanceDataBlock>(ctrlSmInstanceCoreObject);
                }
                throw new InvalidOperationException("No linked CtrlSmInstance has been found. Ask HasCtrlSmInstance before.");
            }
            set
            {
                // Null is rejected before its core object is extracted.
                if (value is null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // The link is stored under the same expando name that the getter,
                // HasCtrlSmInstance and RemoveTRefExpandoLinks use, so all four must stay in step.
                m_Runtimegroup.ExtractEncapsulatedCoreObject().SetExpandoLink<IRuntimegroupInfoExpando>(RuntimegroupToCtrlSmInstanceExpandoName, value.ExtractEncapsulatedCoreObject());
            }
        }

        public bool HasCtrlBaseIdInstance
        {
            get => m_Runtimegroup.ExtractEncapsulatedCoreObject()
                                 .TryGetExpandoLinkedObject<IRuntimegroupInfoExpando>(RuntimegroupToCtrlBaseIdInstanceExpandoName, out ICoreObject _);
        }

        public IFInstanceDataBlock CtrlBaseIdInstance
        {
            get
            {
                // Same pattern as CtrlSmInstance: an absent link throws InvalidOperationException
                // rather than returning null.
                if (m_Runtimegroup.ExtractEncapsulatedCoreObject().TryGetExpandoLinkedObject<IRuntimegroupInfoExpando>(RuntimegroupToCtrlBaseIdInstanceExpandoName, out ICoreObject ctrlBaseIdInstanceCoreObject))
                {
                    return m_FailsafeObjectFactory.Create<IFInstanceDataBlock>(ctrlBaseIdInstanceCoreObject);
                }
                throw new InvalidOperationException("No linked CtrlBaseIdInstance has been found. Ask HasCtrlBaseIdInstance before.");
            }
            set
            {
                if (value is null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                m_Runtimegroup.ExtractEncapsulatedCoreObject().SetExpandoLink<IRuntimegroupInfoExpando>(RuntimegroupToCtrlBaseIdInstanceExpandoName, value.ExtractEncapsulatedCoreObject());
            }
        }

        public bool HasGlobalCorrectionBlock
        {
            // Uses the plural HasLinkedObjects check because the correction relation is read as a
            // collection, unlike the single-link relations above.
            get => LinkForBlocksExists(RuntimegroupInfo.RuntimegroupInfoToCorrectionElements);
        }

        public IFFunction GlobalCorrectionBlock
        {
            // Single throws when the relation holds no object or more than one, so the Has check
            // only rules out the empty case.
            get => m_FailsafeObjectFactory.Create<IFFunction>(GetLinkedObjects(RuntimegroupInfo.RuntimegroupInfoToCorrectionElements).Single());
            // Writes through the single-link helper although the getter reads the relation as a
            // collection.
            set => SetLinkedObject(value, RuntimegroupInfo.RuntimegroupInfoToCorrectionElements);
        }

        /// <summary>
        /// Only the two expando links are passed to cleanup; links made through relations are not
        /// touched here.
        /// </summary>
        public void RemoveTRefExpandoLinks()
        {
            m_Runtimegroup.ExtractEncapsulatedCoreObject().CleanupExpandoLinkIfTargetIsNotValid<IRuntimegroupInfoExpando>(RuntimegroupToCtrlSmInstanceExpandoName);
            m_Runtimegroup.ExtractEncapsulatedCoreObject().CleanupExpandoLinkIfTargetIsNotValid<IRuntimegroupInfoExpando>(RuntimegroupToCtrlBaseIdInstanceExpandoName);
        }

        #region Private methods

        private bool LinkForBlockExists(RelationId relation)
        {
            return m_Runtimegroup.ExtractEncapsulatedCoreObject().HasLinkedObject(relation);
        }

        private bool LinkForBlocksExists(RelationId relation)
        {
            return m_Runtimegroup.ExtractEncapsulatedCoreObject().HasLinkedObjects(relation);
        }

        private ICoreObject GetLinkedObject(RelationId relation)
        {
            return m_Runtimegroup.ExtractEncapsulatedCoreObject().GetLinkedObject(relation);
        }

        private IEnumerable<ICoreObject> GetLinkedObjects(RelationId relation)
        {
            // The linked objects are collected into a list with ToListAndDispose instead of
            // returning the sequence from GetLinkedObjects directly.
            return m_Runtimegroup.ExtractEncapsulatedCoreObject().GetLinkedObjects(relation).ToListAndDispose();
        }

        /// <summary>
        /// Every relation-based setter goes through here; value is dereferenced directly to extract
        /// its core object.
        /// </summary>
        private void SetLinkedObject(IFObject value, RelationId relation)
        {
            m_Runtimegroup.ExtractEncapsulatedCoreObject().AddLink(relation, value.ExtractEncapsulatedCoreObject());
        }

        #endregion

        #region Private fields
        /// <summary>
        /// The core object is extracted from this wrapper again on every call rather than being
        /// cached.
        /// </summary>
        private readonly IFRuntimegroup m_Runtimegroup;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// The expando names act as keys on the runtime group's core object; changing one means
        /// links written under the old name are no longer found.
        /// </summary>
        private const string RuntimegroupToCtrlSmInstanceExpandoName = "RuntimegroupToCtrlSmInstance";
        private const string RuntimegroupToCtrlBaseIdInstanceExpandoName = "RuntimegroupToCtrlBaseIdInstance";
        #endregion
    }
}
