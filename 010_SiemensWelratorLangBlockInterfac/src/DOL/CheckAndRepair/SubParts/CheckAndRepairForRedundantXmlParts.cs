/*
 * Finds XML part core objects linked to a declaration's root part that none of the given
 * structural parts refers to, logs each one as redundant, and in repair mode deletes it through
 * the declaration's root part. CheckAndRepair first skips instance DBs and library blocks or IDBs.
 * For the rest, GetAllLinkedXmlPartCoreObjects collects the root part plus its used parts,
 * GetUnusedXmlParts removes the parts that are in use, and RemoveUnusedXmlParts reports or deletes
 * whatever is left. All services come from the provider passed to the constructor, which must not
 * be null.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    internal class CheckAndRepairForRedundantXmlParts : ICheckAndRepairForRedundantXmlParts
    {
        private ICheckAndRepairSubPartsServiceProvider CheckAndRepairSubPartsServiceProvider { get; }

        private IInterfaceObjectWrapper InterfaceObjectWrapper => CheckAndRepairSubPartsServiceProvider.InterfaceObjectWrapper;

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => CheckAndRepairSubPartsServiceProvider.CoreObjectExtensionWrapper;

        internal CheckAndRepairForRedundantXmlParts(ICheckAndRepairSubPartsServiceProvider checkAndRepairSubPartsServiceProvider)
        {
            CheckAndRepairSubPartsServiceProvider = checkAndRepairSubPartsServiceProvider ?? throw new System.ArgumentNullException(nameof(checkAndRepairSubPartsServiceProvider));
        }

        /// <summary>
        /// Checks, if there are other XmlParts than interface version root data and vice versa.
        /// </summary>
        /// <returns> True, if the check succeeded</returns> 
        public bool CheckAndRepair(IDeclaration declaration, IList<IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger)
        {
            // Instance DBs and library blocks or IDBs are reported consistent without any lookup,
            // so none of their linked parts is ever logged or deleted here.
            if (declaration.IsInstanceDB || declaration.IsLibraryBlockOrIDB)
            {
                return true;
            }

            var unusedXmlParts = GetUnusedXmlParts(parts, declaration);
            return RemoveUnusedXmlParts(unusedXmlParts, declaration, logger, repair);
        }

        private List<ICoreObject> GetUnusedXmlParts(IList<IXmlStructuralPartBase> parts, IDeclaration declaration)
        {
            // Starts from every linked part and removes each one a structural part points at. For
            // example, linked {root, A, B} with parts referring to root and A leaves only B. Parts
            // with a null core object remove nothing, and removing an object that is not in the
            // list has no effect.
            var result = GetAllLinkedXmlPartCoreObjects(declaration);

            foreach (var currentpart in parts)
            {
                var partCoreObject = currentpart.PartCoreObject;
                if (partCoreObject != null)
                {
                    result.Remove(partCoreObject);
                }
            }

            return result;
        }

        private bool RemoveUnusedXmlParts(List<ICoreObject> xmlPartCoreObjects, IDeclaration declaration, IConsistencyLogger logger, bool repair)
        {
            bool consistent = true;

            var rootPartCoreObject = CoreObjectExtensionWrapper.GetRootPart(declaration.CoreObject);

            foreach (var curObject in xmlPartCoreObjects)
            {
                var curPartKind = InterfaceObjectWrapper.GetPartKind(curObject);
                // Keep internal used parts we know ...
                if (curPartKind == InterfacePartKind.InstanceDBImports ||
                    curPartKind == InterfacePartKind.InstanceDBOutdatedImports ||
                    curPartKind == InterfacePartKind.TypeExtension)
                {
                    continue;
                }

                // Check the current part kind ...
                if (declaration.IsInstanceDB && curObject.Equals(rootPartCoreObject))
                {
                    // Can appear for instance db's at the moment ...
                    continue;
                }

                logger.LogRedundantXmlPart(curObject.Id, curPartKind);

                // In check mode each reported part makes the result false. In repair mode the part
                // is deleted and the result stays true, so a true result after a repair run does
                // not mean that nothing was found.
                if (!repair)
                {
                    consistent = false;
                    continue;
                }

                // Delete the xml part ...
                var rootPart = declaration.RootPart;
                // Deletion goes through the declaration's RootPart wrapper, not the root core
                // object fetched at the start of the method.
                rootPart.DeletePart(curObject);
            }

            return consistent;
        }

        // Gets all linked xml part core objects except inverse references.
        private List<ICoreObject> GetAllLinkedXmlPartCoreObjects(IDeclaration declaration)
        {
            var result = new List<ICoreObject>();

            var rootPartCoreObject = CoreObjectExtensionWrapper.GetRootPart(declaration.CoreObject);
            result.Add(rootPartCoreObject);
            // Only the UsedParts links of the root are followed, and entries that are null or of
            // exactly the InterfaceVersionRootData type are dropped. The root part itself was
            // added first, so it counts as linked too.
            var parts = CoreObjectExtensionWrapper.EnumerateLinkedObjects(rootPartCoreObject, InterfaceVersionRootData.UsedParts);

            foreach (var curPart in parts)
            {
                if (curPart != null && !CoreObjectExtensionWrapper.IsExactTypeOf(curPart, InterfaceVersionRootData.TypeId))
                {
                    result.Add(curPart);
                }
            }

            return result;
        }
    }
}
