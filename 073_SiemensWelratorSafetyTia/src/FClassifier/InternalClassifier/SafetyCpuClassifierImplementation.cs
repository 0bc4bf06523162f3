using System;
using System.Linq;

using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;

using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    ///     Specializes the safety cpu classifier.
    /// </summary>
    internal class SafetyCpuClassifierImplementation : ISafetyCpuClassifier
    {
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly ISettingsService m_SettingsService;
        private readonly IFailsafeObjectFactory m_ObjectFactory;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="fOnlineDlc">instance of <see cref="IFOnlineDlc"/> necessary for opennes</param>
        /// <param name="settingsService">instance of <see cref="ISettingsService"/> necessary for retrieval of settings service of this library</param>
        /// <param name="objectFactory">Instance of <see cref="IFailsafeObjectFactory"/>.</param>
        public SafetyCpuClassifierImplementation(IFOnlineDlc fOnlineDlc, ISettingsService settingsService, IFailsafeObjectFactory objectFactory)
        {
            if (null == fOnlineDlc)
            {
                throw new ArgumentNullException(nameof(fOnlineDlc));
            }
            if (null == settingsService)
            {
                throw new ArgumentNullException(nameof(settingsService));
            }
            if (null == objectFactory)
            {
                throw new ArgumentNullException(nameof(objectFactory));
            }

            m_FOnlineDlc = fOnlineDlc;
            m_SettingsService = settingsService;
            m_ObjectFactory = objectFactory;
        }

        #region ISafetyCpuClassifier members

        /// <summary>
        ///     Classifier, which checks, whether a controllerTarget is in domain or not
        /// </summary>
        /// <param name="controllerTarget">Instance derived from icoreobject</param>
        /// <returns>boolean, true if icoreobject is in domain</returns>
        public bool IsInDomain(ICoreObject controllerTarget)
        {
            // Online check runs first; the offline check is used only when the online one returns
            // false.
            return IsInOnlineDomain(controllerTarget) || IsInOfflineDomain(controllerTarget);
        }

        /// <summary>Indicates whether F-mode is needed for the given controller target.</summary>
        /// <param name="controllerTarget">Controller target.</param>
        /// <returns>true if the controller target is in the domain, otherwise false</returns>
        public bool IsFModeNeeded(ICoreObject controllerTarget)
        {
            return IsInDomain(controllerTarget);
        }

        /// <summary>Indicates whether an initial runtime group should be created for the given controller target.</summary>
        /// <param name="controllerTarget">Controller target.</param>
        /// <returns>true if the default F-program setting is active and the CPU is a plus CPU or contains no blocks other than OB1, otherwise false</returns>
        public bool ShouldCreateInitialRtg(ICoreObject controllerTarget)
        {
            // The setting defaults to true when it does not exist.
            if (!DefaultFProgramToGenerateSetting)
            {
                return false;
            }

            if (!m_ObjectFactory.TryCreate(controllerTarget, out IFCpu fCpu))
            {
                return false;
            }

            // Plus CPUs always get an initial runtime group; others only when the program holds
            // nothing but OB1.
            if (fCpu.TypeInformation.IsPlus)
            {
                return true;
            }

            return !ContainsBlocksOtherThenOb1(controllerTarget);
        }

        public bool IsOpennessDownloadAllowed(ICoreObject controllerTarget)
        {
            return false;
        }

        #endregion


        #region private methods

        private bool DefaultFProgramToGenerateSetting => !m_SettingsService.SettingExists("FailsafeSettings/General/DefaultFProgram") || m_SettingsService.GetValue<bool>("FailsafeSettings/General/DefaultFProgram");

        private bool IsInOnlineDomain(ICoreObject controllerTarget)
        {
            if (IsOnlineControllerTarget(controllerTarget))
            {
                IFailsafeOnlineService fOnlineService = m_FOnlineDlc.GetOrCreateFailsafeOnlineService(controllerTarget);

                try
                {
                    // Access failures count as not in the domain; connections are closed in every
                    // case.
                    return fOnlineService.HasActiveSupportedFPlc(true);
                }
                catch (FOnlineOmsAccessException)
                {
                    return false;
                }
                finally
                {
                    fOnlineService.CloseTemporaryConnections();
                }
            }
            return false;
        }

        private bool IsOnlineControllerTarget(ICoreObject controllerTarget)
        {
            // Both types must match to treat the target as online.
            return controllerTarget.IsTypeOf(typeof(OnlineDeviceItemData)) && controllerTarget.IsTypeOf(typeof(S7ControllerOnlineTargetData));
        }

        private bool IsInOfflineDomain(ICoreObject controllerTarget)
        {
            if (!controllerTarget.IsTypeOf(typeof(ControllerTargetData)))
            {
                return false;
            }
            // Offline targets are in the domain when a linked fail-safe info exists and is not
            // deleted.
            ICoreObject linkedFailsafeInfo = controllerTarget.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);


            return linkedFailsafeInfo != null && !linkedFailsafeInfo.IsDeleted;
        }

        private bool ContainsBlocksOtherThenOb1(ICoreObject cpu)
        {
            // An empty program yields false, so a CPU without blocks gets an initial runtime
            // group.
            if (m_ObjectFactory.Create<IUnspecificCpu>(cpu).GetAllBlocks().Any(t =>
                t.BlockType != BlockClass.OB || t.BlockNumber != 1))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
