/*
 * Declares link maintenance between core objects and FBlocks along a given relation. It covers a
 * typed lookup of a linked block, overwriting or removing a single link, and cleaning up a block's
 * links through the inverse relation.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame.EngineeringServices.Containment;
using Siemens.Automation.ObjectFrame.EngineeringServices.Containment.Interfaces;
using Siemens.Automation.ObjectFrame.EngineeringServices.Links;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IControlModelLinker
    {
        /// <summary>
        /// Returns whether a linked object was obtained as T; T is constrained to reference types
        /// implementing IFObject.
        /// </summary>
        bool TryGetLinkedBlockFrom<T>(ICoreObject coreObject, RelationId relationId, out T fBlock) where T : class, IFObject;

        void OverwriteLink(ICoreObject coreObject, IFBlock block, RelationId relationId);

        void RemoveLink(ICoreObject coreObject, IFBlock block, RelationId relationId);

        void CleanUpLinks(IFBlock block, RelationId inverserRelationId);
    }
}
