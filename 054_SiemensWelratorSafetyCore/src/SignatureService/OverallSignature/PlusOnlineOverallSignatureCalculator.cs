/*
 * Reads the overall signature directly from the online fail-safe service of one online CPU fixed
 * at construction, instead of building it from block entries. The service is obtained once on
 * first use and then reused. Every Calculate call closes the service's temporary connections
 * afterwards, and a connection failure is reported as 0.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    internal class PlusOnlineOverallSignatureCalculator : OverallSignatureCalculatorBase
    {
        private readonly IUnspecificOnlineCpu m_OnlineCpu;
        private readonly IFOnlineDlc m_OnlineDlc;
        private IFailsafeOnlineService m_FailsafeOnlineService;

        public PlusOnlineOverallSignatureCalculator(IFOnlineDlc onlineDlc, IUnspecificOnlineCpu onlineCpu)
        {
            if (onlineDlc == null)
            {
                throw new ArgumentNullException("onlineDlc");
            }

            if (onlineCpu == null)
            {
                throw new ArgumentNullException("onlineCpu");
            }

            m_OnlineDlc = onlineDlc;
            m_OnlineCpu = onlineCpu;
        }

        private IFailsafeOnlineService FailsafeOnlineService
        {
            get
            {
                // The service is fetched on first use and kept for the lifetime of this
                // calculator.
                if (m_FailsafeOnlineService == null)
                {
                    m_FailsafeOnlineService = m_OnlineDlc.GetOrCreateFailsafeOnlineService(m_OnlineCpu);
                }

                return m_FailsafeOnlineService;
            }
        }

        /// <summary>
        /// The cpu argument is not consulted, and the CPU given to the constructor is always the
        /// one used.
        /// </summary>
        public override uint Calculate(IFObject cpu, bool useCachingIfPossible = true)
        {
            try
            {
                return FailsafeOnlineService.GetOverallSignature(useCachingIfPossible);
            }
            catch (FOnlineConnectionException)
            {
                return 0;
            }
            finally
            {
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        /// <summary>
        /// The overload that takes a connection is not supported and always throws
        /// InvalidOperationException.
        /// </summary>
        public override uint Calculate(IFObject cpu, IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            throw new InvalidOperationException("Not supported");
        }
    }
}
