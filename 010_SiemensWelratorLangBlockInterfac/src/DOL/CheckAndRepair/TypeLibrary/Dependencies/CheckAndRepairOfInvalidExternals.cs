/*
 * Repairs external types of a type library element whose referenced sub-part does not match a
 * dependency of its copy version element. For each erroneous external,
 * DeterminateRelatedCopyVersionElement picks a candidate from depRoots, and if none fits, a
 * dependency is looked up by name. The chosen pair is removed from depRoots and logged as the
 * wrong dependent root. When repair is enabled, the pair is also written into the storage at the
 * external's sub-part index. After any repair made outside the type library,
 * CheckAndRepairMakeLevel makes sure the MakeForTypLib make level is set. The logger and the
 * repair flag are fixed at construction.
 */
using System.Collections.Generic;
using System.Linq;

using Model = Siemens.Welrator.Lang.Model;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies
{
    internal class CheckAndRepairOfInvalidExternals : ICheckAndRepairOfInvalidExternals
    {
        private IConsistencyLogger Logger { get; }
        private bool Repair { get; }
        private ICheckAndRepairTypeLibraryServiceProvider CheckAndRepairTypeLibraryServiceProvider { get; }

        private ILibraryObjectWrapper LibraryObjectWrapper => CheckAndRepairTypeLibraryServiceProvider.LibraryObjectWrapper;

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => CheckAndRepairTypeLibraryServiceProvider.CoreObjectExtensionWrapper;

        private IInterfaceObjectWrapper InterfaceObjectWrapper => CheckAndRepairTypeLibraryServiceProvider.InterfaceObjectWrapper;

        private Core.Storage.IVersionElementWorkflowHandler VersionElementWorkflowHandler => CheckAndRepairTypeLibraryServiceProvider.VersionElementWorkflowHandler;

        public CheckAndRepairOfInvalidExternals(IConsistencyLogger logger, ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider, bool repair)
        {
            Logger = logger;
            CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider;
            Repair = repair;
        }

        /// <summary>
        /// Each entry pairs an erroneous external type with its current sub-part, which may be
        /// null. depRoots maps library root parts to their dependency objects and loses every entry
        /// consumed here, so the caller sees it shrink.
        /// </summary>
        public void CheckAndRepair(IDeclaration declaration, List<System.Tuple<Core.Storage.IExternalType, Core.Storage.IXmlPartRoot>> erroneousExternals, PEDictionary<ICoreObject, ICoreObject> depRoots, Automation.ObjectFrame.ICoreObject copyVersionElement, bool insideTypeLibrary)
        {
            var typeLibraryRootPart = declaration.CoreObject;
            var startRoot = declaration.StorageManager.Root;
            var curRoot = startRoot;
            var xmlPartCoreObjectRepaired = false;
            var typeLibraryRepaired = false;

            foreach (var erroneousExternal in erroneousExternals)
            {
                var curExtType = erroneousExternal.Item1;
                var curStorePart = erroneousExternal.Item2;

                var depRootPair = DeterminateRelatedCopyVersionElement(curExtType.Name, curExtType.IsMultiFB, curStorePart, depRoots);

                // A null Value is the not-found result of DeterminateRelatedCopyVersionElement.
                if (depRootPair.Value == null)
                {
                    // The expected copy version object isn't a dependency of the current type lib element !
                    var dependency = LibraryObjectWrapper.FindDependencyByName(copyVersionElement, curExtType.Name);

                    if (dependency == null)
                    {
                        var typeName = (curStorePart != null ? "(" + CoreObjectExtensionWrapper.GetName(curStorePart.PartCoreObject) + ")" : null);
                        // When no dependency of that name exists either, the external is only
                        // logged and left unchanged, even in repair mode. typeName stays null if
                        // the external has no sub-part.
                        Logger.LogTypeLibMissingDependency(copyVersionElement, curExtType.Name, typeName);
                        continue;
                    }
                    else
                    {
                        // Builds the same key shape as depRoots: the dependency's library root
                        // part as key and its VisiblePartInverse linked object as value.
                        depRootPair = CoreObjectExtensionWrapper.MakePair(LibraryObjectWrapper.GetLibraryRootPart(dependency), dependency.GetLinkedObject(Automation.ObjectFrame.CoreObject.VisiblePartInverse));
                    }
                }

                // Remove the found dependency from the dependency list - it is allready used !
                depRoots.Remove(depRootPair.Key);

                Logger.LogTypeLibWrongDependentRoot(copyVersionElement, depRootPair.Value, depRootPair.Key, (curStorePart != null ? curStorePart.PartCoreObject : null));

                if (Repair)
                {
                    typeLibraryRepaired = true;
                    // The raw part slot at the sub-part index is replaced first, and the call
                    // returns whatever part occupied it. That part is released once the wrapper
                    // has been rebuilt.
                    var detachedPart = CoreObjectExtensionWrapper.SetPartAt(startRoot.PartCoreObject, curExtType.SubPartIndex, depRootPair.Key, true);

                    // The xmlpart core object has been changed - the pointer with the .Net object are also invalid - so recreate it with the correct part core object
                    var root = curRoot.AddPart((int)curExtType.SubPartIndex, depRootPair.Key);
                    // The external type now points at the recreated wrapper, so later reads
                    // through it see the new core object.
                    curExtType.SetSubPart((Core.Storage.XmlPartRoot)root);
                    InterfaceObjectWrapper.UpdateVersionGuid(depRootPair.Value, null);

                    if (detachedPart != null)
                    {
                        VersionElementWorkflowHandler.ReleaseVersionElement(detachedPart);
                    }

                    // Only repairs made outside the type library request the make-level check
                    // afterwards.
                    if (!insideTypeLibrary)
                    {
                        xmlPartCoreObjectRepaired = true;
                    }
                }
            }

            if (typeLibraryRepaired)
            {
                if (!ReferenceEquals(curRoot, startRoot))
                {
                    // the curRoot has been changed ...
                    CoreObjectExtensionWrapper.ResetBusinessLogic(startRoot.PartCoreObject, "BlockInterface.Factory");
                }

                if (xmlPartCoreObjectRepaired)
                {
                    // Expects MakeForTypLib to be present on the element's core object. If it is
                    // missing, this is logged and, under repair, the level is set.
                    CheckAndRepairMakeLevel(typeLibraryRootPart, Model.Structures.MakeLevel.MakeForTypLib, true);
                }
            }
        }

        /// <summary>
        /// Tries four rules in order and returns the first pair that fits. The rules are: the same
        /// StructureModified as the external's current root, the same block name, a
        /// CustomerTypePartName expando equal to the external name, or, when exactly one candidate
        /// is left, that candidate if its Block test differs from isMultiFb. If no rule fits, it
        /// returns a pair of nulls. For example, a lone candidate whose context passes the Block
        /// test is taken only for an external with isMultiFb false.
        /// </summary>
        private KeyValuePair<ICoreObject, ICoreObject> DeterminateRelatedCopyVersionElement(string externalName, bool isMultiFb, Core.Storage.IXmlPartRoot externalRoot, PEDictionary<ICoreObject, ICoreObject> depRoots)
        {
            // Without a current sub-part there is no StructureModified to match, so matching
            // starts with the name rules.
            if (externalRoot != null)
            {
                var wantedStructureModified = externalRoot.VersionData.StructureModified;
                foreach (var curPair in depRoots)
                {
                    if (InterfaceObjectWrapper.GetRootData(curPair.Key).StructureModified == wantedStructureModified)
                    {
                        return curPair;
                    }
                }
            }

            foreach (var curPair in depRoots)
            {
                if (InterfaceObjectWrapper.GetRootData(curPair.Key).BlockName == externalName)
                {
                    return curPair;
                }
            }

            foreach (var curPair in depRoots)
            {
                var copyVersionElement = CoreObjectExtensionWrapper.GetFirstLinkedObject(curPair.Value, ByCopyVersionObject.VisibleParts);
                // Reads the expando value from the copy version object behind the dependency, with
                // null as the default. Candidates without that value therefore never match a
                // non-null name.
                var customerTypePartName = CoreObjectExtensionWrapper.GetIECPLExpandoData(copyVersionElement, "CustomerTypePartName", null);

                if (customerTypePartName == externalName)
                {
                    return curPair;
                }
            }

            if (depRoots.Count == 1)
            {
                var curPair = depRoots.First();
                var context = InterfaceObjectWrapper.GetRootContext(curPair.Key);
                if (CoreObjectExtensionWrapper.IsBlockType(context, InterfaceContext.Block) != isMultiFb)
                {
                    return curPair;
                }
            }

            return CoreObjectExtensionWrapper.MakePair<ICoreObject, ICoreObject>(null, null);
        }

        /// <summary>
        /// Compares whether the given make level is present against expected and does nothing when
        /// they agree. Otherwise it logs the mismatch and changes the level only in repair mode.
        /// </summary>
        private void CheckAndRepairMakeLevel(Automation.ObjectFrame.ICoreObject checkObject, Model.Structures.MakeLevel level, bool expected)
        {
            if (CoreObjectExtensionWrapper.HasMakeLevel(checkObject, level) == expected)
            {
                return;
            }

            Logger.LogInvalidInterfaceState(level, expected);

            if (Repair)
            {
                CoreObjectExtensionWrapper.SetMakeLevel(checkObject, level, expected);
            }
        }
    }
}
