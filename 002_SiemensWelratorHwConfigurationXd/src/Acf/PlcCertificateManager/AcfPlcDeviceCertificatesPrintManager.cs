/*
 * Prints certificate grids into a project report by registering ProcessPrintAnchor as a multicast
 * print method with priority 5000. On each call, the handler checks that the print item, the root
 * section and the anchor id are present. It then builds a controller factory over the config
 * object captured in InitAcf and lets the controller chosen by the anchor id add the certificates.
 * PrepareRemove unregisters the method by name and needs InitAcf to have stored the manager.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PlcCertificateManager
{
    /// <summary>
    /// This class provides PlcDeviceTrustedClientCertificates  grid print functionality
    /// </summary>
    [AcfAttribute("AcfPlcDeviceCertificatesPrintManager", AcfProfileBitValues.HideForSitpAddOnProducts)]
    internal class AcfPlcDeviceCertificatesPrintManager : AcfBase
    {
        /// <summary>
        /// Passed to the controller factory, which resolves the certificate carrier from it.
        /// </summary>
        private IConfigBase m_ConfigObject;
        private IAcfManager m_AcfManager;

        public AcfPlcDeviceCertificatesPrintManager(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>  
        /// Called by the ACF manager's InitAcf method to initialize the ACF.  
        /// </summary>  
        /// <param name="acfManager"></param>  
        public override void InitAcf(IAcfManager acfManager)
        {
            if (acfManager == null)
            {
                // Unlike a silent return, a null manager here stops initialisation with an
                // exception.
                throw new ArgumentException("Acf manager cannot be null", nameof(acfManager));
            }
            // invoke baseclass implementation  
            base.InitAcf(acfManager);

            m_AcfManager = acfManager;
            IBaseActions ba = ((IConfigObject)m_AcfManager).BaseActions;
            m_ConfigObject = acfManager.ConfigObject;
            // Register Service method for print  
            if (ba != null)
            {
                ba.RegisterMulticastMethod(
                    PredefinedMethodNames.ProcessPrintAnchor,
                    5000,
                    ProcessPrintAnchor);
            }
        }

        internal void ProcessPrintAnchor(IMethodData methodData)
        {
            IActionDataPrintItem printItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;

            if (printItem == null)
            {
                return;
            }

            IPrintingSection printingRootSection = methodData.Arguments["PrintSection"] as IPrintingSection;

            string anchorId = methodData.Arguments["AnchorId"] as string;

            if (printingRootSection == null)
            {
                return;
            }

            if (anchorId == null)
            {
                return;
            }
            CertificatePrintControllerFactory certificatePrintControllerFactory = new CertificatePrintControllerFactory(m_ConfigObject);
            // The factory returns null for anchor ids other than its three known ones, so for any
            // other anchor nothing is printed.
            ICertificatePrintController printController = certificatePrintControllerFactory.GetCertificatePrintController(anchorId);
            printController?.Print(printItem, printingRootSection);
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
                // Unregistering uses only the method name, without the priority and handler given
                // at registration.
                ba.UnregisterMethod(PredefinedMethodNames.ProcessPrintAnchor);
            }
        }
        private string GetMultiLangauageString(string resourceId)
        {
            return new MultiLanguageString(resourceId, typeof(OpcUaServerCertificate.OpcUaResources)).ToString();
        }
    }
}
