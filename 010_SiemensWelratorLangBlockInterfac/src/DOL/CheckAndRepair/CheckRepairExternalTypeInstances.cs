/*
 * Finds external type copies stored in an FC or FB whose root still counts as the same block as
 * the type's current BRIVOBEX or STL block, and regenerates them. Check collects these copies and
 * logs them. Repair calls Check again without a logger, then copies each affected root under its
 * parent and clears the identity data that links it to its source. Inside one transaction it swaps
 * the copies in and updates the structure timestamps once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    /// <summary>
    /// All block identity checks and object copies go through the service provider, so they can be
    /// replaced.
    /// </summary>
    internal class CheckRepairExternalTypeInstances
    {
        private ICheckRepairExternalTypeInstancesServiceProvider ServiceProvider { get; }

        public CheckRepairExternalTypeInstances(ICheckRepairExternalTypeInstancesServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        /// <summary>
        /// Returns an empty list when the declaration is skipped or nothing is found; the logger
        /// may be null.
        /// </summary>
        public IList<IExternalType> Check(IDeclaration declaration, IConsistencyLogger logger)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            List<IExternalType> inconsistentExternalTypes = new List<IExternalType>();

            // On a skipped declaration an empty list is returned rather than null, so callers can
            // read Count directly.
            if (SkipCheck(declaration))
            {
                return inconsistentExternalTypes;
            }

            IExternalTypeInstanceManager externalTypeInstanceManager = declaration.StorageManager.ExternalTypeInstanceManager;
            foreach (IExternalType externalType in externalTypeInstanceManager.ExternalTypes)
            {
                // Types whose business logic is not a block are ignored.
                IBlock externalTypeBlock = externalType.BlockBusinessLogic as IBlock;
                if (externalTypeBlock == null)
                {
                    continue;
                }

                // Only external types whose block is written in BRIVOBEX or STL are considered.
                if (externalTypeBlock.Language != Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Brivobex && externalTypeBlock.Language != Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Stl)
                {
                    continue;
                }

                // External types without a stored sub-part have nothing to regenerate, and this
                // guard lets Repair read SubPart without a null check.
                Automation.ObjectFrame.ICoreObject externalTypeRoot = externalType.SubPart?.PartCoreObject;
                if (externalTypeRoot == null)
                {
                    continue;
                }
                
                // Only when the service provider says the stored root is the same block as the
                // external type block is the type added and logged.
                if (ServiceProvider.IsSameBlock(externalTypeRoot, externalTypeBlock))
                {
                    inconsistentExternalTypes.Add(externalType);

                    logger?.LogCheckErrorInvalidExternalTypeInstance(externalType);
                }
            }

            return inconsistentExternalTypes;
        }

        [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global", Justification = "ICoreObject and ICoreObject2 are never reassigned.")]
        public void Repair(IDeclaration declaration, IConsistencyLogger logger)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            // Passes a null logger, so the check errors are not logged a second time while
            // repairing.
            IList<IExternalType> inconsistentExternalTypes = Check(declaration, null);
            if (inconsistentExternalTypes.Count == 0)
            {
                return;
            }

            IExternalTypeInstanceManager externalTypeInstanceManager = declaration.StorageManager.ExternalTypeInstanceManager;

            ICoreObjectExtensionWrapper objectExtensionWrapper = ServiceProvider.CoreObjectExtensionWrapper;
            Common.IInterfaceObjectWrapper interfaceObjectWrapper = ServiceProvider.InterfaceObjectWrapper;

            // All replacements and the timestamp update happen inside one declaration transaction.
            using (((Siemens.Welrator.Lang.BlockInterface.IDeclarationStorage)declaration).Transaction())
            {
                foreach (IExternalType externalType in inconsistentExternalTypes)
                {
                    Automation.ObjectFrame.ICoreObject externalTypeRoot = externalType.SubPart.PartCoreObject;
                    Automation.ObjectFrame.ICoreObject externalTypeParent = externalTypeRoot.GetParent();
                    // The copy is placed under the same parent as the old root before its version
                    // data is changed.
                    Automation.ObjectFrame.ICoreObject regeneratedExternalTypeRoot = objectExtensionWrapper.CopyObject(externalTypeParent, externalTypeRoot);
                    Model.Structures.IInterfaceVersionData externalTypeRootData = interfaceObjectWrapper.GetRootData(regeneratedExternalTypeRoot);

                    // Clears the source ID, both timestamps to tick zero, the tracking GUID and
                    // the tracking history, so the copy no longer carries the source block's
                    // identity.
                    externalTypeRootData.SourceObjectID = null;
                    externalTypeRootData.StructureModified = new DateTime(0);
                    externalTypeRootData.InterfaceModified = new DateTime(0);
                    externalTypeRootData.TrackingGuid = Guid.Empty;
                    externalTypeRootData.TrackingHistory = new Automation.ObjectFrame.CoreBlob();

                    // Swaps the regenerated root in for the existing sub-part of this external
                    // type.
                    externalTypeInstanceManager.ReplaceSubPart(externalType, regeneratedExternalTypeRoot);

                    logger?.LogRepairSuccessInvalidExternalTypeInstance(externalType);
                }

                // Called once after the loop, not once per replaced type.
                externalTypeInstanceManager.UpdateTimestamps(UpdateKind.Structure);
            }
        }

        /// <summary>
        /// Skips instance DBs, library blocks or IDBs, any block type other than Fun and FB, and
        /// objects inside a type library.
        /// </summary>
        private bool SkipCheck(IDeclaration declaration)
        {
            if (declaration.IsInstanceDB || declaration.IsLibraryBlockOrIDB)
            {
                return true;
            }

            if (declaration.BlockType != Types.DOLExternal.TypeSystem.BlockClass.Fun && declaration.BlockType != Types.DOLExternal.TypeSystem.BlockClass.FB)
            {
                return true;
            }

            return ServiceProvider.CoreObjectExtensionWrapper.IsInsideTypeLibrary(declaration.CoreObject);
        }
    }
}
