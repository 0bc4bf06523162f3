/*
 * Hooks LDB file generation into the "PostGenerate" method of the configuration object this
 * component is attached to. InitAcf registers LDBFileGenerate and PrepareRemove unregisters it,
 * and both are skipped in a temporary context, so the two conditions must stay matched. When
 * called, LDBFileGenerate checks the DP master mode, the OPC server assignment and the
 * PcLdbFileGenerate attribute before handing the work to LdbManager, then reports success on the
 * status bar.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Ldb
{
    [AcfAttribute("AcfLdbGeneration", 11, 0, 0, 0)]
    public class AcfLdbGeneration : AcfBase
    {
        /// <summary>
        /// Resolved through AcfManager, so it is only usable once InitAcf has supplied the manager.
        /// </summary>
        private IConfigBase ConfigObject
        {
            get { return ((IConfigObject)AcfManager).ConfigObject; }
        }

        public AcfLdbGeneration(IAcfInfo info) : base(info) { }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);

            // A null manager skips registration, while base.InitAcf has already run.
            if (mgr != null && !((IConfigObject)mgr).ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                ((IConfigObject)((IConfigObject)mgr).ConfigObject).BaseActions.RegisterMethod("PostGenerate", LDBFileGenerate);
            }
        }

        public override void PrepareRemove()
        {
            if (!ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                ((IConfigObject)ConfigObject).BaseActions.UnregisterMethod("PostGenerate");
            }

            base.PrepareRemove();
        }

        private void LDBFileGenerate(IMethodData data)
        {
            IConfigBase module = NavigationUtilities.GetParent((IConfigObject)ConfigObject);

            AttributeAccessCode code = new AttributeAccessCode();
            uint pcIsAssignedToOpcServer = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PcIsAssignedToOpcServer", code, 0u);

            // Generation is skipped for a passive DP master, or when the device has an OPC server
            // and PcIsAssignedToOpcServer is 1; a missing attribute reads as 0.
            if ((AttributeUtilities.GetDPMasterMode((IConfigObject)ConfigObject) == AttributeValues.DpMasterMode.Passive) ||
                ((NavigationUtilities.GetOpcServer(module) != null) && (pcIsAssignedToOpcServer == 1)))
            {
                return;
            }

            // Only the value 1 enables generation; 0, which is also the default when the attribute
            // is absent, or any other value leaves ReturnValue untouched.
            if (CheckLdbConfigurationEnable(ConfigObject) == 1)
            {
                IConfigBase node = NavigationUtilities.GetNode(ConfigObject, 1);
                // With no node found, generation is skipped but ReturnValue is still set to true
                // and success is logged.
                if (node != null)
                {
                    LdbManager ldbManager = new LdbManager();

                    // A failure in either LdbManager step returns without setting ReturnValue or
                    // logging anything.
                    if (!ldbManager.InitializeMembers(ConfigObject))
                    {
                        return;
                    }

                    if (!ldbManager.GenerateLdb())
                    {
                        return;
                    }
                }

                data.ReturnValue = true;

                FeedBackHelper helper = new FeedBackHelper(ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext, "XdbFeedbackServiceId");
                helper.Log("CC_LDB_GENERATE_SUCESS", DisplayStrategy.StatusBar, null);
            }
        }

        private uint CheckLdbConfigurationEnable(IConfigBase module)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            return ((IConfigObject)module).AttributeAccess.GetAnyAttribute<uint>("PcLdbFileGenerate", code, 0u);
        }
    }
}
