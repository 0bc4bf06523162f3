/*
 * An ACF bound to the virtual NCM PROFIsafe submodule that gets an IFUtilizer on demand and, when
 * removed, drops two F-parameter CRC methods from the config object's base actions. FUtilizer
 * loads a DLC by its full type name on first use and keeps the utilizer it returns. PrepareRemove
 * first runs the base cleanup and then unregisters both methods by name.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.HwConfiguration.Basics.AttributeRangeAndDepComp.AttribRuleDE;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.ActionHelper;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.ModuleModel;
using Siemens.Welrator.HwConfiguration.Basics.Catalog;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Devices;
using Siemens.Welrator.HwConfiguration.Devices.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.ModuleModel.IPar;
using Siemens.Welrator.HwConfiguration.PNFunctions.NCM;
using Siemens.Welrator.HwConfiguration.PNFunctions.TopologyAccessMethods;
using Siemens.Welrator.HwConfiguration.PNPR.Functions.AttributePlugins.IPar;
using Siemens.Welrator.HwConfiguration.PNPR.Functions.AttributePlugins.PROFIsafe;
using Siemens.Welrator.HwConfiguration.FDevices.Constants;
using Siemens.Welrator.HwConfiguration.FDevices.Utilities;
using Siemens.Welrator.HwConfiguration.FDevices.Services;
using Siemens.Welrator.HwConfiguration.FCommon.FStrings;
using Siemens.Welrator.HwConfiguration.FHwcn.Services;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.HwConfiguration.FRTInterface.AttributePlugins.F_Par;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Abstraction.CommandAdapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.NCM.PnUtilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.NCM.PROFIsafeModule
{
    /// <summary>
    /// Class for IDevPNNcmProfiSafeSubmodule
    /// </summary>
    [Acf("AcfNcmPROFIsafeVirtualSubmodule", 14, 0, 0, 0)]
    public class AcfNcmPROFIsafeVirtualSubmodule : AcfSingletonBase
    {
        /// <summary>
        /// Cache for FUtilizer; it stays null until the getter gets a non-null utilizer.
        /// </summary>
        private IFUtilizer m_FUtilizer;

        /// <summary>
        /// If Load returns nothing of type IFailsafeUtilityLoaderDlc, the as cast and ?. both give
        /// null, so the property returns null, the field stays null and the next read tries the
        /// load again.
        /// </summary>
        public IFUtilizer FUtilizer =>
            m_FUtilizer ??
            (m_FUtilizer = (WorkingContext.DlcManager.Load("Siemens.Simatic.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc") as IFailsafeUtilityLoaderDlc)
            ?.Utilizer);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">The acf info.</param>
        public AcfNcmPROFIsafeVirtualSubmodule(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// The PrepareRemove event 
        /// </summary>
        /// <param name="mgr">The AcfManager</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            // With a null manager nothing runs, not even the base PrepareRemove, and both methods
            // stay registered.
            if (mgr != null)
            {
                base.PrepareRemove(mgr);
                // Unregistering goes by name only, so these strings have to match the names the
                // methods were registered under exactly.
                mgr.ConfigObject.BaseActions.UnregisterMethod("Compute_F_Par_CRC");
                mgr.ConfigObject.BaseActions.UnregisterMethod("Compute_F_Par_CRC_withoutAddresses");
            }
        }
    }
}
