/*
 * Picks the update logic for a hardware configuration update mode: copy, upload or compile. The
 * signature and access-control services are registered once and resolved on each call, while the
 * upload and compile logics take their services from the context object.
 */
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Core
{
    internal class HwcnUpdateLogicFactory : AbstractFactory, IHwcnUpdateLogicFactory
    {
        #region Private Member Fields

        private HashSet<IHwcnUpdateLogic> m_Logics;

        #endregion

        #region Construction

        public HwcnUpdateLogicFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IFailsafeSignatureService>(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeSignatureService);
            Register<ISafetyUmac>(Interface.Dlcs.SafetyUmacServiceDlc);
            Register<ISafetyUmacAction>(Interface.Dlcs.SafetyUmacActionDlc);
        }

        #endregion

        #region IHwcnUpdateLogicFactory Members

        public IHwcnUpdateLogic CreateLogicFor(HwcnUpdateMode mode, HwcnUpdateLogicContextDto contextDto)
        {
            // All three logics are built on every call, whatever the mode. The context must
            // therefore carry a non-null model environment, default block ranges, hardware
            // feedback and periphery service even for Copy, or a constructor throws
            // ArgumentNullException.
            m_Logics = new HashSet<IHwcnUpdateLogic>
                           {
                               new HwcnUpdateLogicOnCopy(Resolve<IFailsafeSignatureService>(), Resolve<ISafetyUmac>(), Resolve<ISafetyUmacAction>()),
                               new HwcnUpdateLogicOnUpload(contextDto.ModelEnvironment, contextDto.DefaultBlockRanges),
                               new HwcnUpdateLogicOnCompile(mode, contextDto.CpuHardwareFeedback, contextDto.FEnginePeripheryBl)
                           };

            // The modes the logics accept do not overlap (Copy; Upload; HardwareCompile or
            // SoftwareCompile), so at most one matches and the set's enumeration order does not
            // matter.
            var logic = m_Logics.FirstOrDefault(t => t.CanHandleMode(mode));

            if (logic == null)
            {
                throw new FailsafeException("no logic defined for update mode " + mode.ToString());
            }

            return logic;
        }

        #endregion
    }
}
