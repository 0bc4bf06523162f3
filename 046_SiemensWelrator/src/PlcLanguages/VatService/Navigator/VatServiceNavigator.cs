using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VAT.DOL.Navigator;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// Provides interface implementations for S7-Sim using ITableInfo and IVarTableInfo.
    /// </summary>
    internal class VatServiceNavigator : INavigator, IVatServiceNavigator
    {
        /// <summary>
        /// Shared by every lookup below for type infos, the parent folder and the name service; it
        /// is only set here and in the constructor.
        /// </summary>
        internal Siemens.Welrator.PlcLanguages.VatService.VatService VatService { get; private set; }

        public VatServiceNavigator(Siemens.Welrator.PlcLanguages.VatService.VatService vatService)
        {
            VatService = vatService;
        }

        #region Public Members

        /// <summary>
        /// Searches within the target and returns the storage table of type force in the specified
        /// controller target, otherwise null.
        /// </summary>
        public IVarTableInfo GetForceTable(ICoreObject controllerTarget)
        {
            // The public lookups return null for a missing or wrong-kind target instead of
            // throwing, unlike GetTableInfos.
            if (controllerTarget == null)
            {
                return null;
            }
            else if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                return null;
            }

            // Null here covers a missing force type info, a missing folder, or anything other than
            // exactly one force table.
            ICoreObject varTableForceCoreObject = GetForceTableCoreObject(controllerTarget);
            if (varTableForceCoreObject == null)
            {
                return null;
            }
            // Can still return null when the found object is not of the variable table type.
            return CreateVarTableInfo(varTableForceCoreObject);
        }

        /// <summary>
        /// Searches within a controller target for a storage table by name and returns its IVarTableInfo.
        /// </summary>
        /// <param name="name">The name of the requested storage table.</param>
        /// <param name="controllerTarget">The controller target to search in.</param>
        /// <returns>The IVarTableInfo if successful, otherwise null.</returns>
        public IVarTableInfo GetTable(string name, ICoreObject controllerTarget)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            else if (controllerTarget == null)
            {
                return null;
            }
            else if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                return null;
            }

            // Watch tables are searched first, so a watch table shadows a force table of the same
            // name.
            ICoreObject varTableCoreObject = GetTableCoreObjectByName(name, controllerTarget);
            if (varTableCoreObject == null)
            {
                return null;
            }
            // A VatServiceException for a duplicate name is not caught here and reaches the
            // caller.
            return CreateVarTableInfo(varTableCoreObject);
        }

        /// <summary>
        /// Returns the IVarTableInfo for the specified table.
        /// </summary>
        public IVarTableInfo GetTable(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }
            // CreateVarTableInfo returns null when the object is not a variable table.
            return CreateVarTableInfo(coreObject);
        }

        /// <summary>
        /// Searches within the target and returns all the watch tables in the specified
        /// controller target.
        /// </summary>
        public IVarTableInfo[] GetWatchTables(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                return null;
            }
            else if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                return null;
            }

            // A target without a watch table folder gives null from GetTableInfos, and null is
            // returned here as well.
            var tableInfos = GetTableInfos(controllerTarget);
            return tableInfos == null ? null : tableInfos.ToArray();
        }
        #endregion

        #region Internal Members

        /// <summary>
        /// Returns the TableInfos of all the watch tables in the specified controller target.
        /// </summary>
        public IEnumerable<ITableInfo> GetTableInfos(ICoreObject controllerTarget)
        {
            // Unlike the public lookups, this method throws for a missing or wrong-kind target.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                throw new ArgumentException("controllerTarget not of type " + ControllerTargetData.FullName, "controllerTarget");
            }
            IEnumerable<ICoreObject> tableCoreObjects = GetTableCoreObjects(controllerTarget);
            // ToList runs the lazy folder walk now, so the result is a snapshot; objects that are
            // not variable tables become null entries rather than being dropped.
            return tableCoreObjects == null ? null : tableCoreObjects.Select(CreateVarTableInfo).ToList();
        }

        /// <summary>
        /// Creates and returns IVarTableInfo for the specified varTable ICoreObject.
        /// </summary>
        internal ITableInfo CreateVarTableInfo(ICoreObject varTableCoreObject)
        {
            if (varTableCoreObject == null)
            {
                return null;
            }
            if (!varTableCoreObject.IsTypeOf(VarTableData.FullName))
            {
                return null;
            }
            // The second argument is null in every construction of VarTableStorage shown here.
            var varTableStorage = new VarTableStorage(varTableCoreObject, null);
            var identManager = varTableCoreObject.GetIdentManagerFor();
            // Each call builds a new VarTableInfo, so two calls for one table give two distinct
            // objects.
            return new VarTableInfo(varTableStorage, identManager, varTableCoreObject.Id, new VarLineInfoFactory(varTableCoreObject, this.VatService), IecplUtilitiesFacade.Instance);
        }

        /// <summary>
        /// Searches within a controller target and returns the force table of it.
        /// </summary>
        internal ICoreObject GetForceTableCoreObject(ICoreObject controllerTarget)
        {
            ICoreObject result = null;
            if (controllerTarget == null)
            {
                return result;
            }
            else if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                return result;
            }
            IObjectTypeInfo varTableTypeInfo = this.VatService.VarTableForceTypeInfo;
            if (varTableTypeInfo == null)
            {
                return result;
            }

            ICoreObject watchTableRootFolder = this.VatService.LoadParentFolder(controllerTarget, varTableTypeInfo);
            if (watchTableRootFolder == null)
            {
                return result;
            }

            // DoNotLoad asks for the linked force tables without loading them; the collection is
            // disposed when the block ends.
            using (ICoreObjectCollection linkedObjects = watchTableRootFolder.GetLinkedObjects(FolderData.AggregatedElements, varTableTypeInfo, GetLinkedObjectsFlags.DoNotLoad))
            {
                if (linkedObjects == null)
                {
                    return result;
                }
                else if (linkedObjects.Count != 1)
                {
                    return result;
                }
                result = linkedObjects[0];
            }
            return result;
        }

        /// <summary>
        /// Returns the ICoreObject of the specified table within the specified controller target. If the
        /// table is not exist in the specified controller target, it returns null.
        /// </summary>
        internal ICoreObject GetTableCoreObjectByName(string name, ICoreObject controllerTarget)
        {
            ICoreObject result = null;
            if (string.IsNullOrEmpty(name))
            {
                return result;
            }
            else if (controllerTarget == null)
            {
                return result;
            }
            else if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                return result;
            }
            // A one-element array, so the same array is reused for the force table lookup by
            // overwriting its only slot.
            IObjectTypeInfo[] typeInfo = { this.VatService.VarTableTypeInfo };
            ICoreObject[] coreObjects = null;
            // The result's Length is read with no null check.
            coreObjects = this.VatService.NameService.Lookup(controllerTarget.Context, controllerTarget, this.VatService.CoreNameAttributeInfo, name, typeInfo);
            // More than one match is an error, not a choice; nothing is picked at random.
            if (coreObjects.Length > 1)
            {
                throw new VatServiceException("Duplicate table found: " + name);
            }
            if (coreObjects.Length == 1)
            {
                result = coreObjects[0];
            }

            // If there is no watch table then find the force table with specified name.
            if (result == null)
            {
                // The force lookup uses its own name attribute info, so force tables are matched
                // on a different attribute than watch tables.
                typeInfo[0] = this.VatService.VarTableForceTypeInfo;
                coreObjects = null;
                coreObjects = this.VatService.NameService.Lookup(controllerTarget.Context, controllerTarget, this.VatService.CoreNameAttributeInfoForce, name, typeInfo);
                if (coreObjects.Length > 1)
                {
                    throw new VatServiceException("Duplicate table found: " + name);
                }
                if (coreObjects.Length == 1)
                {
                    result = coreObjects[0];
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a collection of all the variable tables of the specified controller target.
        /// Null if the controller target is invalid or no table folder is found.
        /// </summary>
        public IEnumerable<ICoreObject> GetTableCoreObjects(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                return null;
            }
            else if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                return null;
            }
            IObjectTypeInfo varTableTypeInfo = this.VatService.VarTableTypeInfo;
            if (varTableTypeInfo == null)
            {
                return null;
            }

            ICoreObject watchTableRootFolder = this.VatService.LoadParentFolder(controllerTarget, varTableTypeInfo);
            if (watchTableRootFolder == null)
            {
                return null;
            }
            // Lazy: the folder tree is only walked as the caller enumerates, and each enumeration
            // walks it again.
            return EnumerateWatchTables(watchTableRootFolder, varTableTypeInfo);
        }

        /// <summary>
        /// Breadth-first walk of the folder tree, so tables in shallower folders come before those
        /// in nested folders.
        /// </summary>
        private IEnumerable<ICoreObject> EnumerateWatchTables(ICoreObject watchTableRootFolder, IObjectTypeInfo watchTableTypeInfo)
        {
            // Prepare
            // Listing Bfs
            var folders = new Queue<ICoreObject>();
            folders.Enqueue(watchTableRootFolder);

            while (folders.Count > 0)
            {
                ICoreObject currentFolder = folders.Dequeue();
                // Each folder's collection stays open while its children are yielded and is
                // disposed when the caller moves past the folder or stops early.
                using (ICoreObjectCollection coreObjects = currentFolder.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.DoNotLoad))
                {
                    foreach (ICoreObject coreObject in coreObjects)
                    {
                        // The table type check comes first, so an object of both types is yielded
                        // as a table and never descended into.
                        if (coreObject.IsTypeOf(watchTableTypeInfo))
                        {
                            yield return coreObject;
                        }
                        else if (coreObject.IsTypeOf(FolderData.FullName))
                        {
                            folders.Enqueue(coreObject);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
