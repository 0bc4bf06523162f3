/*
 * Collects the package containers for check-in/check-out of one library version. It combines two
 * sets: the IECPL containers taken from the target of the version's visible part, and any
 * containers added by components that the working context's DlcManager finds for the
 * IIECPLVersionPackageContainerSupport interface. After both sets are requested, the target is
 * switched to its unspecific form and the union of the sets is returned. The
 * currentPackageContainers argument is only checked for null and does not affect the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Version;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Provides the package containers for the check-in/check-out concept that are dependent on the current targets.
    /// </summary>
    [SuppressMessage("Copyright", "PC001:FileHeaderCopyrightCheck",
        Justification = "Copyright on counterpart.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly",
        Justification = "Resolve me")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Resolve me")]
    public class ByCopyVersionPackageContainerSupport : IVersionPackageContainerSupport
    {
        private IVersionObject m_VersionObject;

        public ByCopyVersionPackageContainerSupport(IVersionObject versionObject, ILibraryTypeHelperFacade libraryTypeHelperFacade)
        {
            m_VersionObject = versionObject;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

        /// <inheritdoc />
        public IEnumerable<IPackageContainer> GetAdditionalPackageContainers(IEnumerable<IPackageContainer> currentPackageContainers)
        {
            // Null is rejected, but the argument's contents are never read.
            if (currentPackageContainers == null)
            {
                throw new ArgumentNullException("currentPackageContainers");
            }

            ICoreObject visiblePart = IecplLibraryTypeHelper.GetVisiblePartFromVersionObject(m_VersionObject);

            if (visiblePart == null)
            {
                // Without a visible part there is no target, so no component is loaded and no
                // target is changed.
                return Enumerable.Empty<IPackageContainer>();
            }

            ICoreObject target = visiblePart.GetTarget();
            IEnumerable<IPackageContainer> coreIecplPackageContainers = LibraryTypeHelperFacade.GetIecplPackageContainersFromTarget(target);
            // Starts as an empty list so the Union chain has a seed even when no component is
            // loaded.
            IEnumerable<IPackageContainer> clientDlcPackageContainers = new List<IPackageContainer>();

            IEnumerable<IIECPLVersionPackageContainerSupport> clientDlcsAddingPackageContainers = RetrieveClientDlcsAddingPackageContainers();
            foreach (IIECPLVersionPackageContainerSupport iecplSupport in clientDlcsAddingPackageContainers)
            {
                IEnumerable<IPackageContainer> packageContainers = iecplSupport.GetAdditionalPackageContainers(m_VersionObject);
                // Union is deferred and drops duplicates, so a container returned by two
                // components appears once. Each component is still queried inside this loop.
                clientDlcPackageContainers = clientDlcPackageContainers.Union(packageContainers);
            }

            // Runs only after the core containers and every component's containers have been
            // requested from this target.
            LibraryTypeHelperFacade.ChangeS7ControllerTargetToUnspecific(target);
            // Duplicates between the core set and the component set are removed, and core entries
            // come first.
            return coreIecplPackageContainers.Union(clientDlcPackageContainers);
        }

        /// <summary>
        /// Returns a new list on each call and does not cache the loaded components between calls.
        /// </summary>
        private IList<IIECPLVersionPackageContainerSupport> RetrieveClientDlcsAddingPackageContainers()
        {
            IList<IIECPLVersionPackageContainerSupport> clientList = new List<IIECPLVersionPackageContainerSupport>();
            IWorkingContext workingContext = m_VersionObject.CoreObject.GetWorkingContext();
            Type iecplSupportType = typeof(IIECPLVersionPackageContainerSupport);
            DlcLoadFilter loadFilter = new DlcLoadFilter();
            // Filters on exactly one interface id, the full name of
            // IIECPLVersionPackageContainerSupport, so only components that declare it are found.
            loadFilter.InterfaceIds = new List<string>(1) { iecplSupportType.FullName };
            IEnumerable<IDlcMetaInfo> iecplSupportDlcs = workingContext.DlcManager.FindDlcMetaInfos(loadFilter);
            foreach (IDlcMetaInfo iecplSupportDlc in iecplSupportDlcs)
            {
                IDlc dlc = workingContext.DlcManager.Load(iecplSupportDlc.ServiceId, false);
                // A component whose Load returns null is skipped instead of ending the lookup.
                if (dlc != null)
                {
                    // This is a direct cast, so it throws InvalidCastException if a loaded
                    // component does not implement the interface.
                    clientList.Add((IIECPLVersionPackageContainerSupport)dlc);
                }
            }

            return clientList;
        }
    }
}
