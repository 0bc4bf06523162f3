using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Helpers on the object model of the safety program: the failsafe information of a block, relations, the folder of
    /// an object and the project's context.
    /// </summary>
    internal static class ModelUtilities
    {
        /// <summary>
        /// The failsafe information of the block: the object of type FBlockInfo created below it (FBlockInfo.CreateInstance
        /// with the block as parent); null when it has none.
        /// </summary>
        public static ICoreObject GetBlockInfo(this ICoreObject block)
        {
            if (block == null)
            {
                return null;
            }
            using (ICoreObjectCollection children = block.TryGetLinkedObjects(CoreObject.Children))
            {
                return children?.Cast<ICoreObject>().FirstOrDefault(child => child.GetObjectType().Id == FBlockInfo.TypeId);
            }
        }

        /// <summary>
        /// The objects of the model type (its generated class, e.g. S7ControllerTargetData) in the project's context,
        /// objects of derived types included; none when the meta information knows no such type.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ICoreObject> GetObjectsOfType(this ICorePersistence persistence, System.Type coreType)
        {
            ICoreContext context = persistence.ProjectContext;
            IObjectTypeInfo objectType = context.Meta.GetObjectType(coreType.FullName);
            if (objectType == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            var typeIterator = new Siemens.Automation.ObjectFrame.Filter.TypeIterator(objectType, true, false);
            var query = context.CreateObjectQuery(new Siemens.Automation.ObjectFrame.Filter.ObjectReferenceExpression(typeIterator), typeIterator, null, null);
            using (ICoreObjectCollection objects = context.GetCoreObjectCollection(query, new ICoreObject[0], CollectionFlag.None))
            {
                return objects.Cast<ICoreObject>().ToList();
            }
        }

        /// <summary>
        /// Whether the block has failsafe information.
        /// </summary>
        public static bool HasBlockInfo(this ICoreObject block) => GetBlockInfo(block) != null;

        /// <summary>
        /// Whether the object has at least one object linked by the relation.
        /// </summary>
        public static bool HasRelation(ICoreObject coreObject, RelationId relationId)
        {
            if (coreObject == null)
            {
                return false;
            }
            using (ICoreObjectCollection linkedObjects = coreObject.TryGetLinkedObjects(relationId))
            {
                return linkedObjects != null && linkedObjects.Count > 0;
            }
        }

        /// <summary>
        /// The folder the object stands in (its parent), as a failsafe object; null when the parent is no folder.
        /// </summary>
        public static IFolder GetFolder(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
        {
            ICoreObject parent = coreObject?.GetParent();
            return parent != null && ((IAbstractFailsafeObjectFactory<ICoreObject>)failsafeObjectFactory).TryCreate(parent, out IFolder folder)
                ? folder
                : null;
        }

        /// <summary>
        /// The working context of the primary project; null when no project is open.
        /// </summary>
        public static IWorkingContext GetProjectContext(IPrimaryProjectManager projectManager)
            => projectManager?.PrimaryProject?.WorkingContext;

        /// <summary>
        /// The main persistence of the primary project; null when no project is open.
        /// </summary>
        public static ICorePersistence GetCorePersistence(IPrimaryProjectManager projectManager)
            => projectManager?.PrimaryProject?.MainPersistence;

        /// <summary>
        /// The project's own object (the primary project's root object); null when no project is open.
        /// </summary>
        public static ICoreObject GetProjectData(IPrimaryProjectManager projectManager)
            => projectManager?.PrimaryProject?.RootObject as ICoreObject;

        /// <summary>
        /// Whether the object stands in a reference project: its context is read-only (as 048's RSECoreObject tells it).
        /// </summary>
        public static bool IsReferenceProject(ICoreObject coreObject)
            => coreObject?.Context != null && coreObject.Context.IsReadOnly;
    }
}
