/*
 * Answers the download framework's query for the load condition "DifferentFailsafeDataFormat".
 * SetCondition checks its arguments, recognises only that condition name, and takes the first
 * ILoadServiceData found among the arguments. SetConditionDifferentDataFormat compares the safety
 * ES version reported by the device with the offline compatibility version from the release
 * management service. OnPostAttach registers that service together with the object factory. A
 * message is added only when the two versions are incompatible and at least one failsafe block is
 * part of the download. The result is then Warning if the helper returned a message and Error
 * otherwise.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices.Dependency;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Exceptions.Dlc;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Tia.OnlineService;
    using Siemens.Welrator.Safety.Tia.Resources;
    using System;
    using System.Linq;
    using ILoadCondition = global::Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.ILoadCondition;
    using ILoadConditionHelper = global::Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.ILoadConditionHelper;

    internal class LoadConditionProvider : AbstractDlc, ILoadCondition
    {
        /// <summary>
        /// Condition name, matched case-insensitively in SetCondition. Any other name gives
        /// InvalidCondition.
        /// </summary>
        public const String DifferentDataFormat = "DifferentFailsafeDataFormat";

        /// <summary>
        /// Returns the version of the offline safety ES.
        /// </summary>
        /// <returns>Version of the offline safety ES.</returns>
        private Version OfflineSafetyEsVersion()
        {
            // Resolved through the registration made in OnPostAttach.
            return this.Resolve<IFailsafeReleaseManagementService>().SafetyCompatibilityVersion;
        }

        /// <summary>
        /// Returns the version of the online safety ES
        /// </summary>
        /// <returns>Version of the online safety ES</returns>
        private Version OnlineSafetyEsVersion(ILoadServiceData loadServiceData)
        {
            IFailsafeConnection fConnection;

            // Without a failsafe connection, a default Version (0.0) is returned instead of a
            // remote value.
            if (!loadServiceData.TryGetFailsafeConnection(out fConnection))
            {
                return new Version();
            }

            return fConnection.GetSafetyEsVersionRemote();
        }

        private LoadConditionProvider()
        {
        }

        /// <summary>
        /// These registrations back the Resolve calls in OfflineSafetyEsVersion and
        /// SetConditionDifferentDataFormat.
        /// </summary>
        protected override void OnPostAttach()
        {
            this.Register<IFailsafeReleaseManagementService>(Interface.Dlcs.FailsafeReleaseManagementService);
            this.Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
        }

        /// <summary>
        /// IS NOT IMPLEMENTED
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public DoActionStatus DoAction(String conditionName, ILoadConnection loadConnection, NameObjectCollection args)
        {
            throw new NotImplementedException();
        }

        public SetConditionStatus SetCondition(String conditionName, ILoadConnection loadConnection, ILoadConditionHelper loadConditionHelper, NameObjectCollection args)
        {
            // The null checks run before the name match, so a null helper throws even for an
            // unknown condition.
            if (conditionName == null)
            {
                throw new ArgumentNullException("conditionName");
            }
            if (loadConditionHelper == null)
            {
                throw new ArgumentNullException("loadConditionHelper");
            }

            if (conditionName.Equals(DifferentDataFormat, StringComparison.OrdinalIgnoreCase))
            {
                // If args holds no ILoadServiceData, null is passed on and the check ends with
                // Success.
                var loadServiceData = args.AllValues.OfType<ILoadServiceData>().FirstOrDefault();

                return this.SetConditionDifferentDataFormat(loadConditionHelper, loadServiceData);
            }

            return SetConditionStatus.InvalidCondition;
        }

        public void Dispose()
        {
        }

        private SetConditionStatus SetConditionDifferentDataFormat(ILoadConditionHelper loadConditionHelper, ILoadServiceData loadServiceData)
        {
            // A missing load service data and a missing plus download description both mean there
            // is nothing to verify.
            IPlusDownloadDescription plusDownloadDescription = loadServiceData == null
                                                                   ? null
                                                                   : loadServiceData.FailsafeLoadDescription.PlusDownloadDescription;

            if (plusDownloadDescription == null)
            {
                // nothing to do
                return SetConditionStatus.Success;
            }

            Version onlineSafetyEsVersion = this.OnlineSafetyEsVersion(loadServiceData);
            Version offlineSafetyEsVersion = this.OfflineSafetyEsVersion();

            // The bulk changer inspects the plus download description to tell whether any failsafe
            // block is being loaded.
            IDownloadBulkChanger downloadBulkChanger = new DownloadBulkChanger(this.Resolve<IFailsafeObjectFactory>(), plusDownloadDescription);

            // The version comparison runs first, and the block check runs only when the versions
            // are incompatible. Incompatible versions with no failsafe block in the download still
            // give Success.
            if (!OnlineOfflineVersionComparer.IsSafetyEsVersionRemoteCompatibleToCurrentTIA(onlineSafetyEsVersion, offlineSafetyEsVersion)
                && downloadBulkChanger.IsAtLeastOneFailsafeBlockPartOfDownload())
            {

                // Message arguments, in order: the online version, then the offline version, each
                // as a full version string.
                var args = new String[] { VersionConverter.ConvertToFullVersionString(onlineSafetyEsVersion), VersionConverter.ConvertToFullVersionString(offlineSafetyEsVersion) };

                // A non-null result from AddMessage gives Warning. A null result gives Error, so
                // the condition fails instead of only warning.
                if (loadConditionHelper.AddMessage(args) != null)
                {
                    return SetConditionStatus.Warning;
                }
                else
                {
                    return SetConditionStatus.Error;
                }
            }

            return SetConditionStatus.Success;
        }
    }
}
