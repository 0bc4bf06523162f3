/*
 * Converts library master copies for the failsafe side and tells the library which extra package
 * containers a master copy needs. Conversion walks the master copy's top-level core objects and
 * rewrites the failsafe compliance flag of each UDT found directly or inside a folder. Package
 * containers are chosen by the master copy subtype or by a scan through
 * MasterCopyFailsafeDeterminer. The determiner and the UDT converter are both built in
 * OnPostAttach, so the public members that use them rely on attachment having happened first.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    internal class MasterCopyConvert : AbstractDlc, IMasterCopyConvertSupport
    {
        private MasterCopyFailsafeDeterminer m_MasterCopyFailsafeDeterminer;
        private IFUdtConverter m_OldFUdtConverter;
        private IClassifier Classifier => Resolve<IClassifier>();

        private MasterCopyConvert()
        {
        }

        /// <summary>
        /// This claims every master copy, so ConvertMasterCopy runs for all of them.
        /// </summary>
        public bool IsResponsible(IMasterCopy masterCopy)
        {
            return true;
        }

        public bool ConvertMasterCopy(IMasterCopy masterCopy, IMasterCopyConvertReinitializer masterCopyConvertReinitializer, out MultilingualText convertFailureMessage)
        {
            if (masterCopy == null)
            {
                throw new ArgumentNullException(nameof(masterCopy));
            }

            // Conversion reports no failure text and returns true; a problem during the walk
            // surfaces only as an exception.
            convertFailureMessage = string.Empty;
            ConvertAllFCompliantUdt(masterCopy);
            return true;
        }

        public IEnumerable<IPackageContainer> GetAdditionalPackageContainers(IMasterCopy masterCopy, IEnumerable<IPackageContainer> currentPackageContainers)
        {
            if (masterCopy == null)
            {
                throw new ArgumentNullException(nameof(masterCopy));
            }

            var packageContainers = new List<IPackageContainer>();
            // A "Safety" subtype short-circuits the scan; otherwise the determiner checks the
            // content, so, for example, a folder holding an F-module yields the safety container.
            // If neither holds, the returned list is empty, never null.
            if (masterCopy.Subtype == "Safety" || m_MasterCopyFailsafeDeterminer.ContainsFailsafeObject(masterCopy.GetCoreObjectContent()))
            {
                var container = Resolve<IFailsafeReleaseManagementService>()
                    .GetSafetyPackageContainer();
                packageContainers.Add(container);
            }

            return packageContainers;
        }


        /// <summary>
        /// These registrations must come before the Resolve calls below, which look up these same
        /// services.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            m_MasterCopyFailsafeDeterminer = new MasterCopyFailsafeDeterminer(
                Classifier,
                Resolve<IFailsafeObjectFactory>(),
                new LegacyIecplBlockClassifier(  new FBlockClassifier(
                                                             Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow,
                                                             Resolve<IFailsafeDevSetting>(),
                                                             Resolve<IFailsafeObjectFactory>())));
            m_OldFUdtConverter = new FUdtConverter(Resolve<IFailsafeObjectFactory>());
        }

        private void ConvertAllFCompliantUdt(IMasterCopy masterCopy)
        {
            foreach (var coreObject in masterCopy.GetCoreObjectContent())
            {
                if (FailsafeObjectFactory.TryCreate(coreObject, out IFObject element))
                {
                    if (element is IUdt)
                    {
                        m_OldFUdtConverter.Convert(coreObject);
                    }

                    if (element is IFolder fFolder)
                    {
                        // ToList builds the whole UDT list before any Convert call runs.
                        var udts = fFolder.GetAggregatedElements<IUdt>(true)
                            .ToList();
                        foreach (var udt in udts)
                        {
                            m_OldFUdtConverter.Convert(udt.ExtractEncapsulatedCoreObject());
                        }
                    }
                }
            }
        }
    }
}
