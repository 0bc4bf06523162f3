/*
 * Reads the FCC value from an online CPU and returns it as quick-compare fingerprint data. The
 * connection is first turned into a CPU target, and the hardware info then decides whether that
 * CPU is an active F-PLC. Only then is a fail-safe online service asked for the value. The three
 * collaborators come from the factory and are kept read-only.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices.Online.FingerprintData;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Tia.QuickCompareFingerprintDataProvider
{
    internal class SafetyQuickCompareFingerprintDataProviderBl : ISafetyQuickCompareFingerprintDataProviderBl
    {
        public SafetyQuickCompareFingerprintDataProviderBl(
            Siemens.Automation.DomainServices.IConnectionService connectionService, IFOnlineDlc fOnlineDlc, IHwcnInfo hwcnInfo)
        {
            m_ConnectionService = connectionService;
            m_FOnlineDlc = fOnlineDlc;
            m_HwcnInfo = hwcnInfo;
        }

        /// <summary>
        /// Returns an empty list for a CPU that is not an active F-PLC and one FailSafeSignature
        /// item on success. It throws an OnlineException with a localized text when no target or no
        /// FCC can be obtained.
        /// </summary>
        public IList<IFingerprintDataItem> GetFingerprintData(IConnection connection)
        {
            var cpuOnlineAccess =
                m_ConnectionService.GetTargetFromConnection(connection);
            // A connection without a target cannot be compared, so a localized OnlineException is
            // raised instead of going on with a null target.
            if (cpuOnlineAccess == null)
                throw new Siemens.Automation.DomainServices.OnlineException(
                    (
                        new Siemens.Automation.Basics.MultiLanguageString(
                            "QuickCompareNoTargetFromConnection",
                            typeof(FailsafeUserFeedback)))
                    .ToString());

            var isActive = m_HwcnInfo.GetOnlineCpuInfo(cpuOnlineAccess).IsActiveFPlc;
            if (!isActive)
            {
                return new List<IFingerprintDataItem>();
            }
            var failsafeOnlineService = m_FOnlineDlc.GetOrCreateFailsafeOnlineService(cpuOnlineAccess);
            // Starts at zero, but zero is never returned after a failed read, because both catch
            // blocks throw; the list below is built only after a successful read.
            var fccConfig = 0U;
            try
            {
                fccConfig = failsafeOnlineService.GetFccConfigWithException();
            }
            catch (FailsafeGetFccFromOnlineException)
            {
                ThrowErrorForOpennessUser();
            }
            catch (Siemens.Welrator.Safety.Interface.Exceptions.OMS.FOnlineOmsException)
            {
                ThrowErrorForOpennessUser();
            }
            finally
            {
                // Runs on success and on both failure paths, so temporary connections opened by
                // the online service are released even when the read throws.
                failsafeOnlineService.CloseTemporaryConnections();
            }

            // The unsigned value is formatted with ToString, so an FCC of 4660 becomes one item
            // whose value is the text "4660".
            return new List<IFingerprintDataItem>
            {
                new SafetyQuickCompareFingerPrintDataItem(TypeOfFingerPrintDataItem, fccConfig.ToString())
            };
        }

        private const string TypeOfFingerPrintDataItem = "FailSafeSignature";

        private readonly Siemens.Automation.DomainServices.IConnectionService m_ConnectionService;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly IHwcnInfo m_HwcnInfo;

        /// <summary>
        /// Always throws, so both the FCC-specific exception and the OMS exception reach callers as
        /// the same localized message.
        /// </summary>
        private void ThrowErrorForOpennessUser()
        {
            throw new Siemens.Automation.DomainServices.OnlineException(
                (new Siemens.Automation.Basics.MultiLanguageString(
                    "QuickCompareFailedToGetFccFromOnline", typeof(FailsafeUserFeedback))).ToString());
        }
    }
}
