/*
 * Exposes a base action named "CheckAssetManagementEnabled" for as long as this model is attached
 * to an ACF manager. InitAcf registers the handler and PrepareRemove unregisters it, so the two
 * calls bracket the action's lifetime. The handler reads the boolean attribute
 * "PnAssetManagementSupported" from the config object of the calling config object's manager. It
 * returns that value through the method data, and false when the attribute is absent.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.AssetManagement.Logic
{
    [AcfAttribute("AcfIDeviceAssetManagementModel", 14, 0, 0, 0)]
    public class AcfIDeviceAssetManagementModel : AcfBase
    {
        public AcfIDeviceAssetManagementModel(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager acfManager)
        {
            // A null manager leaves the model uninitialised: neither the base initialisation nor
            // the action registration happens.
            if (acfManager == null)
                return;

            base.InitAcf(acfManager);

            RegisterForBaseActions();
        }

        public override void PrepareRemove()
        {
            base.PrepareRemove();

            UnregisterForBaseActions();
        }

        private void RegisterForBaseActions()
        {
            var baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.RegisterMethod("CheckAssetManagementEnabled", GenericMethodCheckAssetManagementEnabled);
            }
        }

        private void UnregisterForBaseActions()
        {
            var baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.UnregisterMethod("CheckAssetManagementEnabled");
            }
        }

        /// <summary>
        /// The attribute is read through the caller's config object, methodData.ConfigObject, and
        /// not through this model's own AcfManager, so the answer belongs to whichever object
        /// invoked the action.
        /// </summary>
        private void GenericMethodCheckAssetManagementEnabled(IMethodData methodData)
        {
            var pnAssetManagementSupport = methodData.ConfigObject.AcfManager.ConfigObject.
                AttributeAccess.GetAnyAttribute<bool>("PnAssetManagementSupported", new AttributeAccessCode(), false);
            methodData.ReturnValue = pnAssetManagementSupport;
        }
    }
}   
