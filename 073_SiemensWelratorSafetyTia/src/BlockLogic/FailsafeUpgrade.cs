/*
 * Hooks object conversion: when a converted core object can be wrapped as an F block, a factory
 * registered at attach time picks an upgrader for it and runs that upgrader immediately.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal class FailsafeUpgrade : AbstractDlc, IIECPLConvertHook
    {
        #region Properties

        private IFailsafeUpgradeFactory FailsafeUpgradeFactory
        {
            get
            {
                // Resolved from the container on each access, so it works only after OnPostAttach
                // has registered the factory.
                return Resolve<IFailsafeUpgradeFactory>();
            }
        }

        #endregion Properties

        private FailsafeUpgrade()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IFailsafeUpgradeFactory, FailsafeUpgradeFactory>();
        }

        public void OnConvert(ICoreObject convertedObject, IConvertInfo conversionInfo)
        {
            IFBlock fBlock;
            // Converted objects that cannot be wrapped as F blocks are left untouched.
            if (FailsafeObjectFactory.TryCreate(convertedObject, out fBlock))
            {
                FailsafeUpgradeFactory
                    .CreateBlockUpdater(fBlock, conversionInfo)
                    .Upgrade();
            }
        }
    }
}
