/*
 * On activation, switches the core object's signature mode to fingerprint through the shared
 * utility. Objects whose mode is Unknown, Standard or Derived are left untouched. Any other mode,
 * such as Nonvolatile, is switched.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    class MemoryLayoutSignatureResetService : IMemoryLayoutSignatureReset
    {
        private readonly ICoreObject m_CoreObject;
        public MemoryLayoutSignatureResetService(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        void IMemoryLayoutSignatureReset.ActivateSignatureUsage()
        {
            var mode = MemoryLayoutSignatureServiceUtil.Instance.GetSignatureMode(m_CoreObject);
            // An undeterminable mode is left alone rather than overwritten.
            if (mode == MemoryLayoutSignatureMode.Unknown)
            {
                return;
            }
            if (mode == MemoryLayoutSignatureMode.Standard || mode == MemoryLayoutSignatureMode.Derived)
            {
                return;
            }

            MemoryLayoutSignatureServiceUtil.Instance.SetSignatureModeToFingerprint(m_CoreObject);
        }
    }
}
