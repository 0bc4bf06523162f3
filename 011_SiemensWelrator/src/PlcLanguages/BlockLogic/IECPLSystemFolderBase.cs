/*
 * Decides whether a type element in a system folder can be removed, based on its generated
 * instances, tag references and a per-element flag. TypeHasInstancesInUse walks the instances
 * linked through the GeneratedByThis relation, and stops at the first one that is flagged, used
 * elsewhere or stored outside the folder being cleaned up. The two protected properties are not
 * assigned here, so derived code must set them before TypeHasInstancesInUse runs.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class IECPLSystemFolderBase
    {
        protected IIdentManagerProgramXRef ProgramXRefViaIdents { get; set; }

        protected IIECPLSystemfolderIdentifier IecplSystemfolderIdentifier { get; set; }

        /// <summary>
        /// Returns false for elements that are neither FunctionalObjectData nor DataTypeData, and
        /// for an empty instance list. Otherwise any single blocking instance returns true. For
        /// example, an unflagged, unused instance whose parent is systemFolderToCleanUp (folder id
        /// 10 or more) is skipped, while the same instance in a user folder returns true.
        /// </summary>
        protected bool TypeHasInstancesInUse(ICoreObject systemElement, ICoreObject systemFolderToCleanUp)
        {
            RelationId generatedByThisRelationId;
            if (systemElement.IsTypeOf(FunctionalObjectData.FullName))
            {
                generatedByThisRelationId = FunctionalObjectData.GeneratedByThis;
            }
            else if (systemElement.IsTypeOf(DataTypeData.FullName))
            {
                generatedByThisRelationId = DataTypeData.GeneratedByThis;
            }
            else
            {
                return false;
            }

            // Instances that are already deleted are skipped, so they never keep a type alive.
            using (var instances = systemElement.GetLinkedObjects(generatedByThisRelationId, GetLinkedObjectsFlags.SkipDeletedObjects))
            {
                foreach (ICoreObject instance in instances)
                {
                    if (SkipDeletion(instance))
                    {
                        return true;
                    }

                    if (ProgramXRefViaIdents.DetermineUsagesOfBlock(instance).Any())
                    {
                        return true;
                    }

                    var parent = instance.GetParent();
                    var folderId = IecplSystemfolderIdentifier.GetFolderId(parent, false);
                    // The loop only continues when both conditions hold; an instance whose folder
                    // id is below 10 falls through to return true.
                    if (folderId >= 10)
                    {
                        // External Data types can be instance base elements for other data types; -> the parent is system folder and not user folder
                        // However, since it is not used (checked above), deletion is ok.
                        if (parent.Id.Equals(systemFolderToCleanUp.Id))
                        {
                            continue;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when at least one non-deleted EAMTZTagData object links to this element
        /// through the inverse DataTypeRef relation.
        /// </summary>
        protected static bool TypeIsDatatypeRefForStructuredTag(ICoreObject systemElement)
        {
            var typeInfo = systemElement.Context.Meta.GetObjectType(EAMTZTagData.TypeId);
            using (var tagDataTypes = systemElement.GetLinkedObjects(DataObjectData.InRelations.DataTypeRefInverse, typeInfo, GetLinkedObjectsFlags.SkipDeletedObjects))
            {
                // The count is read through the non-generic ICollection interface; zero linked
                // tags gives false.
                return ((System.Collections.ICollection)tagDataTypes).Count != 0;
            }
        }

        /// <summary>
        /// Returns the element's NeverRemoveFromSystemFolder expando value. TypeHasInstancesInUse
        /// treats a true value on any instance as "in use".
        /// </summary>
        protected static bool SkipDeletion(ICoreObject element)
        {
            var neverRemoveFromSystemFolder = element.GetIECPLExpandoData("NeverRemoveFromSystemFolder", false);
            return neverRemoveFromSystemFolder;
        }
    }
}
