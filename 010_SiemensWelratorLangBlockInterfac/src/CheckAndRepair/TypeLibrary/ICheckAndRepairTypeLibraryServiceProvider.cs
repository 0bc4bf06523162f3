/*
 * Groups the type-library check and repair services behind one interface. Nine get-only properties
 * expose checkers, wrappers and a workflow handler, one more exposes the copy version collector,
 * and two factory methods build services whose setup depends on their arguments.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.Dependencies;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.ExternalTypes;
using Siemens.Welrator.Lang.BlockInterface.Core.ComponentModel;
using Siemens.Welrator.Lang.BlockInterface.Core.ServiceProvider;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.VersionObject;
using Siemens.Welrator.Lang.BlockInterface.VersionObject.Internal;
using Siemens.Welrator.Lang.Platform.Internal;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary
{
    internal interface ICheckAndRepairTypeLibraryServiceProvider
    {
        ICheckExternalTypeIdsAreEqual CheckExternalTypeIdsAreEqual { get; }
        ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }
        IInterfaceObjectWrapper InterfaceObjectWrapper { get; }
        ILibraryObjectWrapper LibraryObjectWrapper { get; }
        IVersionElementWorkflowHandler VersionElementWorkflowHandler { get; }
        ICheckAndRepairDependenciesOfTypeLibrary CheckAndRepairDependenciesOfTypeLibrary { get; }
        ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks CheckInterfaceAccessesOfTypeLibraryInDependingBlocks { get; }
        ICheckTrackingGuidOfTypeLibrary CheckTrackingGuidOfTypeLibrary { get; }
        ICheckAndRepairUserTypeVersionGuidOfTypeLibrary CheckAndRepairUserTypeVersionGuidOfTypeLibrary { get; }

        /// <summary>
        /// GetCopyVersionObjects returns a map of the same type that GetInvalidDependencies and
        /// CheckAndRepair accept as depRoots.
        /// </summary>
        ICopyVersionObjectsCollector CopyVersionObjectsCollector { get; }

        /// <summary>
        /// The inside-type-library flag is fixed per collector, because GetInvalidDependencies has
        /// no such parameter, so each mode needs its own instance.
        /// </summary>
        IInvalidDependencyCollector CreateInvalidDependencyCollector(bool isInsideTypeLibrary);

        /// <summary>
        /// Binds the logger and repair flag to the created instance, since its CheckAndRepair takes
        /// neither; insideTypeLibrary is still passed on each call.
        /// </summary>
        ICheckAndRepairOfInvalidExternals CreateCheckAndRepairOfInvalidExternals(IConsistencyLogger logger, bool repair);
    }
}
