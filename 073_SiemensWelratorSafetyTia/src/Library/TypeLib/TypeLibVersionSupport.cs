/*
 * Adds the safety package container to a type library version when its core object is a failsafe
 * library object. The check runs through a MasterCopyFailsafeDeterminer built in OnPostAttach with
 * the same classifier chain the master copy conversion uses. GetAdditionalPackageContainers
 * therefore depends on attachment having happened first.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Library.MasterCopy; 
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.Library.TypeLib
{
    internal class TypeLibVersionSupport : AbstractDlc, IIECPLVersionPackageContainerSupport
    {
        private MasterCopyFailsafeDeterminer m_MasterCopyFailsafeDeterminer;

        private IClassifier Classifier => Resolve<IClassifier>();

        /// <summary>
        /// The service is resolved on each access rather than cached.
        /// </summary>
        private IFailsafeReleaseManagementService FReleaseManagementService => Resolve<IFailsafeReleaseManagementService>();

        private TypeLibVersionSupport()
        {
        }

        public IEnumerable<IPackageContainer> GetAdditionalPackageContainers(IVersionObject versionObject)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException(nameof(versionObject));
            }

            IEnumerable<IPackageContainer> result;
            // Both conditions must hold. The core object must convert to an IFLibraryObject, and
            // that library object must judge itself failsafe using the determiner; if the
            // conversion fails, the second check is skipped.
            if (Resolve<IFailsafeObjectFactory>()
                .TryCreate(versionObject.CoreObject, out IFLibraryObject library) &&
                library.IsFailsafeLibraryObject(m_MasterCopyFailsafeDeterminer))
            {
                // Exactly one container is returned for a failsafe library; otherwise an empty
                // list is returned, never null.
                result = new[]
                         {
                             FReleaseManagementService.GetSafetyPackageContainer()
                         };
            }
            else
            {
                result = new List<IPackageContainer>();
            }

            return result;
        }

        protected override void OnPostAttach()
        {
            // These are registered before the Resolve calls in the determiner construction below,
            // which need these services.
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            m_MasterCopyFailsafeDeterminer = new MasterCopyFailsafeDeterminer(
                Classifier,
                Resolve<IFailsafeObjectFactory>(),
                new LegacyIecplBlockClassifier(new FBlockClassifier(
                                                   Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow,
                                                   Resolve<IFailsafeDevSetting>(),
                                                   Resolve<IFailsafeObjectFactory>())));
        }
    }
}
