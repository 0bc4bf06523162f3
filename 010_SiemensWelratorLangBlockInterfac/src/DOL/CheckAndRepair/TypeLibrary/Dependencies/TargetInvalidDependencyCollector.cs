/*
 * Collects the external types of a root part whose dependency does not hold up. Types with a
 * library reference are ignored. The rest are judged by their sub-part: a missing sub-part, a
 * dangling one with no matching entry in depRoots, one pointing to another target, or one used by
 * a block of another target are all reported. Matched dangling sub-parts are removed from
 * depRoots, so the entries left there were not claimed by any external.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies
{
    internal class TargetInvalidDependencyCollector : IInvalidDependencyCollector
    {
        public TargetInvalidDependencyCollector(ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider)
        {
            CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider;
        }

        private ICheckAndRepairTypeLibraryServiceProvider CheckAndRepairTypeLibraryServiceProvider { get; }

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => CheckAndRepairTypeLibraryServiceProvider.CoreObjectExtensionWrapper;

        public List<System.Tuple<Core.Storage.IExternalType, Core.Storage.IXmlPartRoot>> GetInvalidDependencies(Core.Storage.IXmlPartRoot root, PEDictionary<ICoreObject, ICoreObject> depRoots)
        {
            var target = root.PartCoreObject.GetTarget();
            // Target comparisons are made only when the root part lies outside both the type
            // library and the master copies. Otherwise any sub-part that has a target is accepted.
            var checkTarget = !CoreObjectExtensionWrapper.IsInsideTypeLibrary(target) && !CoreObjectExtensionWrapper.IsInsideMasterCopies(target);
            var result = new List<System.Tuple<Core.Storage.IExternalType, Core.Storage.IXmlPartRoot>>();

            foreach (var curExtType in root.ExternalTypeInstanceManager.ExternalTypes)
            {
                if (curExtType.LibRef != null)
                {
                    // External type is defined by a linked external root part ...
                    continue;
                }

                var xmlPart = curExtType.GetSubPart(false);
                if (xmlPart == null)
                {
                    // No dependency found...
                    result.Add(Misc.MakeTuple(curExtType, xmlPart));
                    continue;
                }

                var xmlPartCoreObject = xmlPart.PartCoreObject;
                var curTarget = xmlPartCoreObject.GetTarget();
                if (curTarget == null)
                {
                    // It's not dependent (dangling)...
                    if (!depRoots.Remove(xmlPartCoreObject))
                    {
                        // External type doesn't have a valid dependency...
                        result.Add(Misc.MakeTuple(curExtType, xmlPart));
                    }
                    continue;
                }

                if (!checkTarget)
                {
                    continue;
                }

                if (!Equals(curTarget, target))
                {
                    // It is dependent but pointing to an invalid target...
                    result.Add(Misc.MakeTuple(curExtType, xmlPart));
                    continue;
                }

                // Works only inside the type lib
                var usedByBlock = xmlPartCoreObject.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                // A missing UsedByBlock link is accepted. A link whose target differs from the
                // root part's target, including one without a target, is reported.
                if (usedByBlock == null || Equals(usedByBlock.GetTarget(), target))
                {
                    continue;
                }

                // UsedByBlock is dangling or pointing to an invalid block..
                result.Add(Misc.MakeTuple(curExtType, xmlPart));
            }

            return result;
        }
    }
}
