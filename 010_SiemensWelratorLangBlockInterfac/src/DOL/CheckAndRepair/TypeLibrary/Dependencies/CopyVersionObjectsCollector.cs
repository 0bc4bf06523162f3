/*
 * Builds the map of candidate dependencies for a copy version element. Each key is the library
 * root part of a dependency's copy version object, and each value is the dependency itself.
 * GetCopyVersionObjects walks the dependencies regardless of their state, keeps only block or UDT
 * copy version elements, and skips DBs. It logs dependencies that lack a copy version object, lack
 * a library root part, or repeat a root part already collected.
 */
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies
{
    internal class CopyVersionObjectsCollector : ICopyVersionObjectsCollector
    {
        private ICheckAndRepairTypeLibraryServiceProvider CheckAndRepairTypeLibraryServiceProvider { get; }

        private ILibraryObjectWrapper LibraryObjectWrapper => CheckAndRepairTypeLibraryServiceProvider.LibraryObjectWrapper;

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => CheckAndRepairTypeLibraryServiceProvider.CoreObjectExtensionWrapper;

        internal CopyVersionObjectsCollector(ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider)
        {
            CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider ?? throw new System.ArgumentNullException(nameof(checkAndRepairTypeLibraryServiceProvider));
        }

        public PEDictionary<Automation.ObjectFrame.ICoreObject, Automation.ObjectFrame.ICoreObject> GetCopyVersionObjects(Automation.ObjectFrame.ICoreObject copyVersionElement, IConsistencyLogger logger)
        {
            var dependencies = LibraryObjectWrapper.GetDependenciesIndependentOfState(copyVersionElement);
            // Materialises the sequence once, so its length can size the dictionary and it is not
            // enumerated twice.
            var dependenciesArray = dependencies as Automation.ObjectFrame.ICoreObject[] ?? dependencies.ToArray();
            var result = new PEDictionary<Automation.ObjectFrame.ICoreObject, Automation.ObjectFrame.ICoreObject>(dependenciesArray.Length);

            foreach (var currentDependency in dependenciesArray)
            {
                // Dependencies of other kinds are skipped without any log entry.
                if (InterfaceModelHelper.IsBlockOrUdtCopyVersionElement(currentDependency))
                {
                    var copyVersionObject = CoreObjectExtensionWrapper.GetFirstLinkedObject(currentDependency, ByCopyVersionObject.VisibleParts);

                    // it has to have a copy version object
                    if (copyVersionObject == null)
                    {
                        logger.LogTypeLibInvalidDependency(copyVersionElement, currentDependency);
                        continue;
                    }

                    // Not possible for DBs
                    if (CoreObjectExtensionWrapper.GetBlockType(copyVersionObject) == BlockClass.DB)
                    {
                        continue;
                    }

                    // ok it's a VC, but has it to be also a MC or is the hint just dangling?
                    var rootPart = LibraryObjectWrapper.GetLibraryRootPart(copyVersionObject);

                    // The first dependency for a root part wins. A later one with the same root
                    // part is logged as invalid instead of overwriting it, which keeps each root
                    // part mapped to a single dependency.
                    if (rootPart == null || result.ContainsKey(rootPart))
                    {
                        logger.LogTypeLibInvalidDependency(copyVersionElement, currentDependency);
                        continue;
                    }

                    result.Add(rootPart, currentDependency);
                }
            }

            return result;
        }
    }
}
