/*
 * Compares the overall signature of an offline F-CPU's safety program with the one read from the
 * online CPU, after a chain of checks. Compare returns at the first failing check, so the order of
 * the checks decides which result is reported. The offline CPU must be an F-CPU with failsafe
 * functionality active. Then, as the derived class's flags select, the online CPU must run an
 * active supported F-PLC and the cached consistency state must hold. Only after that are both
 * signatures fetched, and zero on either side counts as not calculated rather than as a mismatch.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    using global::Siemens.Welrator.Safety.Interface;
    using global::Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
    using global::System;

    /// <summary>
    /// Base class for all classes that compare safety program parts (e.g. signatures)
    /// </summary>
    internal abstract class ProgramCompareBase : QuickCompareElementBase
    {
        /// <summary>
        /// Derived classes set these flags to choose which checks Compare runs, whether the offline
        /// signature is recalculated, and whether the online signature read may use a cache.
        /// </summary>
        protected abstract bool IsOnlineConsistencyCheckNeeded { get; }
        protected abstract bool IsConsistencyCheckNeeded { get; }
        protected abstract bool IsDiverseOverallSignatureDeterminationNeeded { get; }
        protected abstract bool NeedsOnlineFActivationCheck { get; }
        protected abstract bool CanCacheOnlineOverallSignature { get; }

        private readonly Interface.SignatureService.IFailsafeSignatureService m_FailsafeSignatureService;
        private readonly IConsistencyCheckService m_ConsistencyCheckService;

        protected ProgramCompareBase(
            IConsistencyCheckService consistencyCheckService,
            Interface.IFOnlineDlc fOnlineDlc,
            Interface.SignatureService.IFailsafeSignatureService signatureService)
            : base(fOnlineDlc)
        {
            m_ConsistencyCheckService = consistencyCheckService ?? throw new ArgumentNullException(nameof(consistencyCheckService));
            m_FailsafeSignatureService = signatureService ?? throw new ArgumentNullException(nameof(signatureService));
        }

        protected override FailsafeCompareResult Compare(Interface.FOM.ICpuBase offlineCpu, Interface.FOM.IUnspecificOnlineCpu onlineCpu)
        {
            var offlinefCpu = offlineCpu as Interface.FOM.IFCpu;
            // A CPU that is not an F-CPU and an F-CPU with failsafe functionality switched off
            // both yield NoFCpu.
            if (offlinefCpu == null || !offlinefCpu.CpuInformation.IsFailsafeFunctionalityActive)
            {
                return new FailsafeCompareResult
                {
                    ConsistencyResult = FailsafeGeneralLeafComparisonResult.NoFCpu
                };
            }
            if (NeedsOnlineFActivationCheck)
            {
                if (!IsOnlineFCpu(onlineCpu))
                {
                    return new FailsafeCompareResult
                    {
                        ConsistencyResult = FailsafeGeneralLeafComparisonResult.NoOnlineFCpu
                    };
                }
            }
            if (IsConsistencyCheckNeeded)
            {
                // The online consistency state is checked only when IsOnlineConsistencyCheckNeeded
                // is set as well. Because of the short-circuit, an inconsistent offline CPU alone
                // gives ConsistentInconsistent and the online state is not queried.
                if (!m_ConsistencyCheckService.GetIsConsistentCached(offlineCpu) ||
                    (IsOnlineConsistencyCheckNeeded && !m_ConsistencyCheckService.GetIsConsistentCached(onlineCpu)))
                {
                    return new FailsafeCompareResult
                    {
                        ConsistencyResult = FailsafeGeneralLeafComparisonResult.ConsistentInconsistent
                    };
                }
            }

            var offlineSignature = DetermineOverallSignature(offlinefCpu);
            var onlineSignature = GetOnlineOverallSignature(onlineCpu);
            // Zero is what the code yields for an uncompiled offline program on the non-diverse
            // path and for an online read that fails to connect. For example, an offline signature
            // of 5 with an online signature of 0 gives ConsistentNoOverallSignatureCalculated, not
            // Discrepancy.
            if (offlineSignature == 0 || onlineSignature == 0)
            {
                return new FailsafeCompareResult
                {
                    ConsistencyResult = FailsafeGeneralLeafComparisonResult.ConsistentNoOverallSignatureCalculated
                };
            }

            if (offlineSignature != onlineSignature)
            {
                return new FailsafeCompareResult
                {
                    ConsistencyResult = FailsafeGeneralLeafComparisonResult.Discrepancy
                };
            }
            return new FailsafeCompareResult
            {
                ConsistencyResult = FailsafeGeneralLeafComparisonResult.AreEqual
            };
        }

        private Interface.IFailsafeOnlineService GetFailsafeOnlineService(Interface.FOM.IUnspecificOnlineCpu onlineCpu)
        {
            return FOnlineDlc.GetOrCreateFailsafeOnlineService(onlineCpu);

        }

        /// <summary>
        /// Returns 0 when the connection fails, which Compare then reports as no overall signature.
        /// The temporary connections are closed in all cases.
        /// </summary>
        private uint GetOnlineOverallSignature(Interface.FOM.IUnspecificOnlineCpu onlineCpu)
        {
            uint overallSignature = 0;
            var onlineService = GetFailsafeOnlineService(onlineCpu);
            try
            {
                overallSignature = onlineService.GetOverallSignature(CanCacheOnlineOverallSignature);
            }
            catch (Interface.Exceptions.FOnlineConnectionException)
            {
            }
            finally
            {
                onlineService.CloseTemporaryConnections();
            }
            return overallSignature;
        }

        /// <summary>
        /// Only OMS access failures are turned into false, which Compare reports as NoOnlineFCpu.
        /// Other exceptions propagate after the temporary connections are closed.
        /// </summary>
        private bool IsOnlineFCpu(Interface.FOM.IUnspecificOnlineCpu onlineCpu)
        {
            var onlineService = GetFailsafeOnlineService(onlineCpu);
            try
            {

                return onlineService.HasActiveSupportedFPlc(true);
            }
            catch (Interface.Exceptions.OMS.FOnlineOmsAccessException) // NOSONAR - must be catched, everything else forwarded
            {
                return false;
            }
            finally
            {
                onlineService.CloseTemporaryConnections();
            }
        }

        /// <summary>
        /// With diverse determination the signature is recalculated through the signature service.
        /// Otherwise the stored signature is used, and only if the program is compiled; an
        /// uncompiled program gives 0.
        /// </summary>
        private uint DetermineOverallSignature(Interface.FOM.IFCpu offlinefCpu)
        {
            if (IsDiverseOverallSignatureDeterminationNeeded)
            {
                return m_FailsafeSignatureService.CalculateOverallSignature(offlinefCpu, true);
            }
            else
            {
                return offlinefCpu.FailsafeProgram.Compiled 
                       ? offlinefCpu.FailsafeProgram.OverallSignature 
                       : 0;
            }
        }
    }
}
