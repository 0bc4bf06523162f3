/*
 * Produces the data behind a controller's global software checksum. It walks the controller's
 * objects in the fixed order given by GlobalSWChecksumDataSourceProvider and reads, for each
 * object, the fingerprints in the fixed FingerprintsOfInterest list, computing or updating any
 * that are stale. It concatenates their raw bytes into the sink. The Comments fingerprint is
 * limited to fragments for the project's cultures. An enabled fingerprint that stays invalid, or
 * an InvalidOperationException, returns RetryLater.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Extensions;
using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum
{
    internal sealed class GlobalSWChecksumDataSource : IFingerprintDataSource
    {
        public GlobalSWChecksumDataSource(ICoreObject coreObject, IFingerprintComputationContext computationContext)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            if (computationContext == null)
                throw new ArgumentNullException("computationContext");

            m_CoreObject = coreObject;
            m_ComputationContext = computationContext;
            m_IecplFacade = IecplUtilitiesFacade.Instance;
        }

        public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            if (dataSink == null)
                throw new ArgumentNullException("dataSink");

            // The controller target that owns all objects queried for the checksum.
            var target = m_IecplFacade.GetControllerTarget(m_CoreObject);
            var dataSourceProvider = new GlobalSWChecksumDataSourceProvider(target, m_IecplFacade);

            // Culture IDs are sorted so that the selected comment fragments do not depend on the
            // order the culture manager returns them in.
            var projectCultureIDs = GetProjectCultures(target).OrderBy(a => a.LCID).Select(a => a.LCID).ToArray();

            try
            {
                foreach (var fingerprintsInfrastructure in dataSourceProvider.SoftwareFingerprintsInfrastructure())
                {
                    var container = fingerprintsInfrastructure.FingerprintContainer;

                    // Inside a transaction, all of the object's fingerprints are brought up to
                    // date first. Outside a transaction, the update service is not used at all.
                    var update = (m_ComputationContext.IsInsideTransaction) ? fingerprintsInfrastructure.FingerprintUpdateOrNull : null;
                    if (update != null)
                        update.Update();

                    // The query is lazy, so each fingerprint is retrieved or computed only as the
                    // inner loop reaches it, in list order.
                    var fingerprintsOfInterest =
                        from fingerprintID in (FingerprintsOfInterest)
                        select TryRetrieveComputedFingerprintFromContainer(fingerprintID, fingerprintsInfrastructure, m_ComputationContext.IsInsideTransaction);

                    foreach (var iFingerprint in fingerprintsOfInterest)
                    {
                        // Missing or disabled fingerprints add nothing. Enabled ones are appended
                        // in list order, so the byte order is object order, then fingerprint
                        // order.
                        if ((iFingerprint != null) && iFingerprint.IsEnabled)
                        {
                            // An enabled fingerprint that is still invalid after compute or update
                            // makes the data incomplete. The whole result is then retried later.
                            if (!iFingerprint.IsValid)
                                return new FingerprintDataProviderResult(DataProviderReturnCode.RetryLater);
                            var fingerprintRawData = GetFingerprintRawData(iFingerprint, projectCultureIDs);
                            dataSink.AddData(fingerprintRawData);
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException while enumerating units or fingerprints aborts the
                // computation, because partial data would yield a checksum that differs from the
                // complete one.
                return new FingerprintDataProviderResult(DataProviderReturnCode.RetryLater);
            }
            return new FingerprintDataProviderResult(DataProviderReturnCode.DataUnchanged);
        }

        /// <summary>
        /// Returns the stored fingerprint unchanged when it is absent, already valid or disabled.
        /// Otherwise, outside a transaction it is computed directly from the container. Inside a
        /// transaction it is updated through the update service and then read again.
        /// </summary>
        private static IFingerprint TryRetrieveComputedFingerprintFromContainer(FingerprintId fingerprintID, ChecksumElementFingerprintInfrastructure fingerprintsInfrastructure, 
            bool isInsideTransaction)
        {
            var fingerprint = fingerprintsInfrastructure.FingerprintContainer.TryGetFingerprint(fingerprintID);
            if (fingerprint == null || fingerprint.IsValid || !fingerprint.IsEnabled)
                return fingerprint;

            var update = (isInsideTransaction) ? fingerprintsInfrastructure.FingerprintUpdateOrNull : null;
            if (update == null)
                return fingerprintsInfrastructure.FingerprintContainer.ComputeFingerprint(fingerprintID);
            update.Update(fingerprintID);
            return fingerprintsInfrastructure.FingerprintContainer.TryGetFingerprint(fingerprintID);
        }

        /// <summary>
        /// The cultures in use come from the culture manager service of the object's environment.
        /// </summary>
        private static IEnumerable<CultureInfo> GetProjectCultures(ICoreObject coreObject)
        {
            ICoreObject environment = coreObject.GetAttributeSet<ICoreAttributes>().Environment;
            var cms = (ICultureManager) environment.GetService(typeof(ICultureManager));
            return cms.GetUsedCultures();
        }

        /// <summary>
        /// Only the Comments fingerprint is filtered down to the selected fragments, and only when
        /// it exposes fragments. Every other fingerprint contributes its full RawData.
        /// </summary>
        private static byte[] GetFingerprintRawData(IFingerprint fingerprint, int[] projectCultureIDs)
        {
            var multiData = fingerprint as IFingerprintFragments;
            return multiData != null && fingerprint.Id == FingerprintId.Comments ?
                multiData.PartialRawData(FragmentSelectorHelper.SelectFragmentsWithDefault(multiData, projectCultureIDs)) :
                fingerprint.RawData;
        }

        /// <summary>
        /// The order of this list fixes the order of the bytes within each object's contribution.
        /// Reordering it changes the checksum.
        /// </summary>
        private static readonly IEnumerable<FingerprintId> FingerprintsOfInterest = new List<FingerprintId>
        {
            FingerprintId.Interface, 
            FingerprintId.Code, 
            FingerprintId.Comments,
            FingerprintId.General,
            new FingerprintId("TO"),
            new FingerprintId("AlarmUserData"),
            new FingerprintId("Supervision"),
            new FingerprintId("GraphExternalTexts"),
            new FingerprintId("LibraryType"),
            new FingerprintId("UnitInterface"),
            new FingerprintId("UnitCodeElementProperties"),
        };

        private readonly ICoreObject m_CoreObject;
        private readonly IFingerprintComputationContext m_ComputationContext;
        private readonly IIecplFacade m_IecplFacade;
    }
}
