/*
 * Resolves and edits links between a container core object and failsafe blocks under a given
 * relation id. TryGetLinkedBlockFrom reads the linked core object and wraps it through the
 * failsafe object factory, which is the only state the class holds. OverwriteLink clears every
 * link of the relation before adding the new block, RemoveLink drops one block's link only when it
 * exists, and CleanUpLinks clears a relation on the block's own core object.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    class ControlModelLinker : IControlModelLinker
    {
        readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public ControlModelLinker(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <inheritdoc />
        public bool TryGetLinkedBlockFrom<T>(ICoreObject coreObject, RelationId relationId, out T fBlock) where T : class, IFObject
        {
            // The out value must be set before the early false return.
            fBlock = null;
            if (!coreObject.HasLinkedObjectNotTRef(relationId))
                return false;

            //Occurs when block was deleted in F-FBD after opening the Control Container
            var blockCoreObject = coreObject.GetLinkedObject(relationId);
            // Success is judged by whether the factory filled fBlock, not by the value TryCreate
            // returns.
            m_FailsafeObjectFactory.TryCreate(blockCoreObject, out fBlock);
            return fBlock != null;
        }

        /// <inheritdoc />
        public void OverwriteLink(ICoreObject coreObject, IFBlock block, RelationId relationId)
        {
            // Clearing first leaves the given block as the only link under this relation.
            CleanUpLinks(relationId, coreObject);

            var blockCoreObject = block.ExtractEncapsulatedCoreObject();
            coreObject.AddLink(relationId, blockCoreObject);
        }

        /// <inheritdoc />
        public void RemoveLink(ICoreObject coreObject, IFBlock block, RelationId relationId)
        {
            var blockCoreObject = block.ExtractEncapsulatedCoreObject();
            // A block that is not linked under this relation leaves the object unchanged.
            if (coreObject.IsLinkedTo(relationId, blockCoreObject))
            {
                coreObject.RemoveLink(relationId, blockCoreObject);
            }
        }

        /// <inheritdoc />
        public void CleanUpLinks(IFBlock block, RelationId inverserRelationId)
        {
            var blockCoreObject = block.ExtractEncapsulatedCoreObject();
            CleanUpLinks(inverserRelationId, blockCoreObject);
        }

        void CleanUpLinks(RelationId relationId, ICoreObject coreObject)
        {
            if (coreObject.HasLinkedObject(relationId))
            {
                coreObject.RemoveLinks(relationId);
            }
        }
    }
}
