using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PlcCertificateManager
{
    /// <summary>
    /// This class provides print support for Certificate manager user settings
    /// </summary>
    [AcfAttribute("AcfPlcCertificateGlobalSecuritySettingsPrintManager", AcfProfileBitValues.HideForSitpAddOnProducts)]
    internal class AcfPlcCertificateGlobalSecuritySettingsPrintManager : AcfBase
    {
        /// <summary>  
        /// Instance of Configobject class.  
        /// </summary> 
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Both fields are set only by InitAcf.
        /// </summary>
        private IAcfManager m_AcfManager;
        public AcfPlcCertificateGlobalSecuritySettingsPrintManager(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        ///  Called by the ACF manager's InitAcf method to initialize the ACF.
        /// </summary>
        /// <param name="acfManager"></param>
        public override void InitAcf(IAcfManager acfManager)
        {
            // Unlike the motor starter ACF, a null manager is rejected with an exception instead
            // of being ignored.
            if (acfManager == null)
            {
                throw new ArgumentException("Acf manager cannot be null", nameof(acfManager));
            }
            // invoke base classes implementation
            base.InitAcf(acfManager);

            m_AcfManager = acfManager;
            IBaseActions ba = ((IConfigObject)m_AcfManager).BaseActions;
            m_ConfigObject = acfManager.ConfigObject;
            // Register Service method for print  
            if (ba != null)
            {
                // AcfPlcDeviceCertificatesPrintManager registers ProcessPrintAnchor with the same
                // priority 5000.
                ba.RegisterMulticastMethod(
                    PredefinedMethodNames.ProcessPrintAnchor,
                    5000,
                    ProcessPrintAnchor);
            }
        }

        /// <summary>
        /// Process print anchor
        /// </summary>
        /// <param name="methodData"></param>
        internal void ProcessPrintAnchor(IMethodData methodData)
        {
            // Handles only the "CurrentCertificateManagerMenu_Print" anchor. For that anchor
            // AcfPlcDeviceCertificatesPrintManager also prints the device certificate grid, and
            // this handler adds the global security row. A missing argument of any kind ends the
            // call without output.
            IActionDataPrintItem printItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;

            if (printItem == null)
            {
                return;
            }

            IPrintingSection printingRootSection = methodData.Arguments["PrintSection"] as IPrintingSection;
            //Anchor ID which needs to be print.
            string anchorId = methodData.Arguments["AnchorId"] as string;
            //return if the root  printing section is null
            if (printingRootSection == null)
            {
                return;
            }
            if (anchorId == null)
            {
                return;
            }
            if (!anchorId.Equals("CurrentCertificateManagerMenu_Print"))
            {
                return;
            }
            // The lookup uses the localized title, which is the same text used as the label of the
            // row added below.
            IPrintingSection sectionToAdd = printingRootSection.GetSubSection(GetMultiLangauageString("Text_UseGlobalSecuritySettings"));
            // if subsection is already there return
            if(sectionToAdd is not null)
            {
                return;
            }
            // The value is bool.ToString(), so the report shows "True" or "False" whatever the UI
            // language.
            printingRootSection.AddProperty(Guid.NewGuid().ToString(),
                                     GetMultiLangauageString("Text_UseGlobalSecuritySettings"),
                                     IsGlobalSecurityEnabled().ToString(),
                                     null,
                                     0,
                                     true,
                                     int.MaxValue,
                                     printItem);
        }

        /// <summary>
        /// Get Multilanguage String
        /// </summary>
        /// <param name="resourceId">Resource Id of text string</param>
        /// <returns></returns>
        private string GetMultiLangauageString(string resourceId)
        {
            return new MultiLanguageString(resourceId, typeof(OpcUaServerCertificate.OpcUaResources)).ToString();
        }

        /// <summary>
        /// Prepares the ACF for removal.
        /// </summary>
        public override void PrepareRemove()
        {
            IBaseActions ba = null;
            ba = ((IConfigObject)m_AcfManager).BaseActions;

            if (ba != null)
            {
                ba.UnregisterMethod(PredefinedMethodNames.ProcessPrintAnchor);
            }
        }

        /// <summary>
        /// Returns global security setting attribute for PLC
        /// </summary>
        /// <returns></returns>
        private bool IsGlobalSecurityEnabled()
        {
            AttributeAccessCode aac = new AttributeAccessCode();
            // If the attribute is missing it reads as false and is printed as "False".
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("UseGlobalSecuritySettings", aac, false);
        }
    }
}
