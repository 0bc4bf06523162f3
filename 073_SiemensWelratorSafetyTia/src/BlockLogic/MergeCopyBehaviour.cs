/*
 * Re-creates links on a migrated target that point to objects copied in the same operation. For
 * block sources, it rebuilds the plain-to-coded never-copy link between the copied plain block and
 * the target. For code blocks, data blocks and user types, it re-adds the relations to runtime
 * group infos and F-communication objects. A copied counterpart is found by looking up the
 * source-side object's Id in the target's context, and anything not found there is skipped.
 */
using FCommunication = global::Siemens.Welrator.Safety.Model.FCommunication;
namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Model;
    using System;
    using System.Linq;

    internal class MergeCopyBehaviour : ICopyBehaviour
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;

        public MergeCopyBehaviour(IFailsafeObjectFactory failsafeObjectFactory,
                                  IInterfaceCommonFactory interfaceCommonFactory)
        {
            // Both dependencies are checked here, so DoCopyActions can use them without null
            // checks.
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            if (interfaceCommonFactory == null)
            {
                throw new ArgumentNullException(nameof(interfaceCommonFactory));
            }

            this.m_FailsafeObjectFactory = failsafeObjectFactory;
            this.m_InterfaceCommonFactory = interfaceCommonFactory;
        }

        public void DoCopyActions(ICoreObject sourceObject, ICoreObject targetObject, IClassifier classifier, IFailsafeBasicBlockLogic failsafeBlockLogic)
        {
            // This test is separate from the if/else chain below, so a source of this type is also
            // checked against the block and user type relations.
            if (sourceObject.IsTypeOf(typeof(GeneralBlockSourceData)))
            {
                var plainCodedLink = this.m_InterfaceCommonFactory.CreatePlainCodedLinkLogic();
                // All four steps must succeed and short-circuit in order; the last one resolves
                // the plain block that the source's never-copy link points to.
                if (this.m_FailsafeObjectFactory.TryCreate(sourceObject, out IFBlock sourceBlock) &&
                    this.m_FailsafeObjectFactory.TryCreate(targetObject, out IFBlock targetBlock) &&
                    plainCodedLink.HasNeverCopyLinkToPlainBlock(sourceBlock) &&
                    plainCodedLink.TryGetLinkedPlainBlock(sourceBlock, out IFBlock plainBlock))
                {
                    // Returns null when the plain block was not copied into the target context, in
                    // which case no link is added.
                    var copiedBlock = targetObject.Context.LookupInstance(((IFObject)plainBlock).ExtractEncapsulatedCoreObject().Id);
                    if (copiedBlock != null && this.m_FailsafeObjectFactory.TryCreate(copiedBlock, out IFBlock plainTargetBlock))
                    {
                        // The new link joins the copied plain block to the target block, mirroring
                        // the link between the plain block and the source.
                        plainCodedLink.AddPlainToCodedNeverCopy(plainTargetBlock, targetBlock);
                    }
                }
            }

            if (sourceObject.IsTypeOf(typeof(CodeBlockData)))
            {
                // This check only skips AddLink when nothing is linked; AddLink would add nothing
                // in that case anyway. The two code block relations are handled independently.
                if (this.IsRelationIdUsed(sourceObject, RuntimegroupInfo.InRelations.MainSafetyToRuntimegroupInfos))
                {
                    this.AddLink(sourceObject, targetObject, RuntimegroupInfo.InRelations.MainSafetyToRuntimegroupInfos, typeof(RuntimegroupInfo));
                }
                if (this.IsRelationIdUsed(sourceObject, RuntimegroupInfo.InRelations.MainSafetyCallerToRuntimegroupInfos))
                {
                    this.AddLink(sourceObject, targetObject, RuntimegroupInfo.InRelations.MainSafetyCallerToRuntimegroupInfos, typeof(RuntimegroupInfo));
                }
            }
            else if (sourceObject.IsTypeOf(typeof(DataBlockData)))
            {
                if (this.IsRelationIdUsed(sourceObject, RuntimegroupInfo.InRelations.MainSafetyInstanceDataBlocksToRuntimegroupInfos))
                {
                    this.AddLink(sourceObject, targetObject, RuntimegroupInfo.InRelations.MainSafetyInstanceDataBlocksToRuntimegroupInfos, typeof(RuntimegroupInfo));
                }
                if (this.IsRelationIdUsed(sourceObject, FCommunication.InRelations.CoverInstanceDataBlockToFCommunication))
                {
                    this.AddLink(sourceObject, targetObject, FCommunication.InRelations.CoverInstanceDataBlockToFCommunication, typeof(FCommunication));
                }
            }
            else if (sourceObject.IsTypeOf(typeof(UserTypeData)))
            {
                if (this.IsRelationIdUsed(sourceObject, FCommunication.InRelations.UserTypeDataToFCommunication))
                {
                    this.AddLink(sourceObject, targetObject, FCommunication.InRelations.UserTypeDataToFCommunication, typeof(FCommunication));
                }
            }
        }

        /// <summary>
        /// Materialises the linked objects inside the using block, so the enumeration is disposed
        /// before the result is returned; true when at least one object is linked.
        /// </summary>
        private bool IsRelationIdUsed(ICoreObject sourceObject, RelationId relationId)
        {
            using (var linkedObjects = sourceObject.GetLinkedObjects(relationId))
            {
                return linkedObjects.ToArray().Any();
            }
        }

        /// <summary>
        /// Each linked object is looked up by its Id in the target context; it is linked only if it
        /// is found and is of the expected type, so an object of another type found under the same
        /// Id is ignored.
        /// </summary>
        private void AddLink(ICoreObject sourceObject, ICoreObject targetObject, RelationId relationId, Type type)
        {
            using (var linkedObjects = sourceObject.GetLinkedObjects(relationId))
            {
                foreach (ICoreObject linkedObject in linkedObjects)
                {
                    var copiedLinkedObject = targetObject.Context.LookupInstance(linkedObject.Id);
                    if (copiedLinkedObject != null && copiedLinkedObject.IsTypeOf(type))
                    {
                        targetObject.AddLink(relationId, copiedLinkedObject);
                    }
                }
            }
        }
    }
}
