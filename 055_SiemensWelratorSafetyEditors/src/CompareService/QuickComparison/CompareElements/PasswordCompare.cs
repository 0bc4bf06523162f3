/*
 * Compares the fail-safe program password of an offline F-CPU with the one read from the online
 * device and classifies the outcome. Compare first obtains password utilities through the online
 * DLC and treats a failure to get them as a discrepancy. It then branches on which side has a
 * password, and it consults the UMAC project protection flag only when the offline side has none.
 * The actual passwords are compared only when both sides have one.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    using global::Siemens.Welrator.Safety.Interface;
    using global::System;
    using Tia = Siemens.Welrator.Safety.Tia;

    internal class PasswordCompare : QuickCompareElementBase
    {
        /// <summary>
        /// Supplies the project protection flag that selects the UMAC-active variants of the
        /// results where no offline password exists.
        /// </summary>
        private readonly Tia.AccessControl.UMAC.ISafetyUmac m_SafetyUmac;

        public PasswordCompare(
            Interface.IFOnlineDlc fOnlineDlc,
            Tia.AccessControl.UMAC.ISafetyUmac safetyUmac)
            : base(fOnlineDlc)
        {
            m_SafetyUmac = safetyUmac ?? throw new ArgumentNullException(nameof(safetyUmac));
        }

        protected override FailsafeCompareResult Compare(Interface.FOM.ICpuBase offlineCpu, Interface.FOM.IUnspecificOnlineCpu onlineCpu)
        {
            // Only F-CPUs carry a failsafe program, so any other offline CPU is rejected with an
            // exception rather than given a result.
            var offlinefCpu = offlineCpu as Interface.FOM.IFCpu;
            if (offlinefCpu == null)
            {
                throw new ArgumentException("no offline f-cpu");
            }

            var passwordUtilities = GetPasswordUtilities(onlineCpu);
            // Null means the online utilities could not be obtained, including a connection
            // failure caught in GetPasswordUtilities. That case is reported as Discrepancy, not as
            // a missing password.
            if (passwordUtilities == null)
            {
                return new FailsafeCompareResult
                {
                    PasswordResult = FailsafeProtectionLeafComparisonResult.Discrepancy
                };
            }

            var IsOnlinePasswordAvailable = passwordUtilities.TryGetFProgramPasswordFromDevice(out var onlinePassword, true);
            var isOfflinePasswordAvailable = offlinefCpu.FailsafeProgram.HasPassword;
            // The four availability cases are handled in order: neither side, online only, offline
            // only, then both, where the values themselves are compared.
            if (!isOfflinePasswordAvailable && !IsOnlinePasswordAvailable)
            {
                return m_SafetyUmac.IsProjectProtected
                ? new FailsafeCompareResult
                {
                    PasswordResult = FailsafeProtectionLeafComparisonResult.PasswordOfflineNotAvailableUmacActive
                }
                : new FailsafeCompareResult
                {
                    PasswordResult = FailsafeProtectionLeafComparisonResult.PasswordOfflineNotAvailable
                }; ;
            }

            if (!isOfflinePasswordAvailable && IsOnlinePasswordAvailable)
            {
                return m_SafetyUmac.IsProjectProtected
                ? new FailsafeCompareResult
                {
                    PasswordResult = FailsafeProtectionLeafComparisonResult.NoPasswordOfflineUmacActive_AD
                }
                : new FailsafeCompareResult
                {
                    PasswordResult = FailsafeProtectionLeafComparisonResult.NoPasswordOffline_AD
                }; ;
            }

            if (isOfflinePasswordAvailable && !IsOnlinePasswordAvailable)
            {
                return new FailsafeCompareResult
                {
                    PasswordResult = FailsafeProtectionLeafComparisonResult.NoPasswordOnline
                };
            }

            // Reached only when both sides have a password, and any inequality yields Discrepancy.
            var passwordComaparison = offlinefCpu.FailsafeProgram.Password.Equals(onlinePassword);
            if (passwordComaparison)
            {
                return new FailsafeCompareResult
                {
                    PasswordResult = FailsafeProtectionLeafComparisonResult.PasswordIdentical
                };
            }
            return new FailsafeCompareResult
            {
                PasswordResult = FailsafeProtectionLeafComparisonResult.Discrepancy
            };
        }

        /// <summary>
        /// Returns null when the connection fails. The temporary connections opened for the read
        /// are closed in every case, including when another exception propagates.
        /// </summary>
        private Interface.IFOnlinePasswordUtilities GetPasswordUtilities(Interface.FOM.IUnspecificOnlineCpu onlineCpu)
        {
            Interface.IFOnlinePasswordUtilities passwordUtilities = null;

            var onlineService = FOnlineDlc.GetOrCreateFailsafeOnlineService(onlineCpu);
            try
            {
                passwordUtilities = onlineService.GetOnlineFPasswordUtilities();
            }
            catch (Interface.Exceptions.FOnlineConnectionException)
            {
            }
            finally
            {
                onlineService.CloseTemporaryConnections();
            }
            return passwordUtilities;
        }
    }
}
