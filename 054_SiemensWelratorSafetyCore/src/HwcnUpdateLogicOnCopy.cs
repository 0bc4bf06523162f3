using System;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Handles Copy only. All three services are required; a null throws at construction.
    /// </summary>
    internal class HwcnUpdateLogicOnCopy : IHwcnUpdateLogic
    {
        #region Private Member Fields

        private readonly ISafetyUmac m_SafetyUmac;
        private readonly ISafetyUmacAction m_SafetyUmacAction;

        private readonly IFailsafeSignatureService m_SignatureService;

        #endregion

        #region Construction

        public HwcnUpdateLogicOnCopy(IFailsafeSignatureService signatureService, ISafetyUmac safetyUmac, ISafetyUmacAction safetyUmacAction)
        {
            if (signatureService == null)
            {
                throw new ArgumentNullException("signatureService");
            }

            m_SignatureService = signatureService;
            m_SafetyUmac = safetyUmac ?? throw new ArgumentNullException("safetyUmac");
            m_SafetyUmacAction = safetyUmacAction ?? throw new ArgumentNullException("safetyUmacAction");
        }

        #endregion

        #region IHwcnUpdateLogic Members

        public bool CanHandleMode(HwcnUpdateMode mode)
        {
            return mode == HwcnUpdateMode.Copy;
        }

        public void HandleUpdate(IFCpu fCpu)
        {
            // CreateOverallSignature <=> update the 'collected signature' from the complete F-Program
            // If copy into another CPU (within the same or in another hardware configuration)
            // the CPU needs to be 'signed' either by compiling or 'collected signature' needs an update
            m_SignatureService.ResetOverallSignature(fCpu);

            // Without project protection the F-password is left as it is.
            if (m_SafetyUmac.IsProjectProtected)
            {
                // Remove F-Password from Fcpu
                m_SafetyUmacAction.RemoveFPassword(fCpu);
            }
        }
        #endregion
    }
}
