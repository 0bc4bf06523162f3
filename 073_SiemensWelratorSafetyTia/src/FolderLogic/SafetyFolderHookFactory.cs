/*
 * Creates the folder copy and cut hooks for safety programs. On attach it registers the
 * dev-setting service from Dlcs.DevSettingDispatch and the interface-common factory, then resolves
 * the settings and both link logics once. Each hook it creates is a new SafetyFolderServiceHook
 * that shares these instances.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FolderLogic
{
    internal class SafetyFolderHookFactory : AbstractDlc, IFolderHookFactory
    {
        private IFailsafeDevSetting m_FailsafeDevSetting;
        private IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        private ICodedCorrectionLinkLogic m_CodedCorrectionLinkLogic;

        private SafetyFolderHookFactory()
        {
            //empty private constructor in DLC
        }

        protected override void OnPostAttach()
        {
            // Both registrations must come before the Resolve calls below in this method.
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
            m_FailsafeDevSetting = Resolve<IFailsafeDevSetting>();
            m_PlainCodedLinkLogic = Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic();
            m_CodedCorrectionLinkLogic = Resolve<IInterfaceCommonFactory>().CreateCodedCorrectionLinkLogic();
        }

        public IFolderCopyHook CreateCopyHook(ICoreObject coreObject)
        {
            // Copy and cut hooks are built the same way, because one class implements both hook
            // interfaces.
            return new SafetyFolderServiceHook(coreObject, FailsafeObjectFactory, m_FailsafeDevSetting, m_PlainCodedLinkLogic,
                m_CodedCorrectionLinkLogic);
        }

        public IFolderCutHook CreateCutHook(ICoreObject coreObject)
        {
            return new SafetyFolderServiceHook(coreObject, FailsafeObjectFactory, m_FailsafeDevSetting, m_PlainCodedLinkLogic,
                m_CodedCorrectionLinkLogic);
        }
    }
}
