using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController;
using System;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate;
using Siemens.Welrator.HwConfiguration.Basics.Acf;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PlcCertificateManager
{
    /// <summary>
    /// Provides printing certificates
    /// </summary>
    internal class CertificatePrintControllerFactory
    {
        private readonly IConfigBase m_configBase;

        internal CertificatePrintControllerFactory(IConfigBase configBase)
        {
            m_configBase = configBase;
        }
        /// <summary>
        /// Maps three anchor ids to controllers. Any other id, including a case variant, returns
        /// null.
        /// </summary>
        internal ICertificatePrintController GetCertificatePrintController(string anchorId)
        {
            ICertificatePrintController result = null;
            switch (anchorId)
            {
                case "CurrentCertificateManagerMenu_Print":
                    result = new DeviceCertificatePrintController(m_configBase);
                    break;
                case "PartnerCertificateManagerMenu_Print":
                    result = new PartnerCertificatePrintController(m_configBase);
                    break;
                case "TrustworthyClientCertificateManagerMenu_Print":
                    result = new TrustedClientCertificatePrintController(m_configBase);
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Provides printing device certificates
    /// </summary>
    internal class DeviceCertificatePrintController : CertificatePrintControllerBase
    {
        internal DeviceCertificatePrintController(IConfigBase configBase) : base(configBase)
        {
        }

        /// <summary>
        ///  Declares the properties which will be printed and matches them with the corresponding resource id
        /// </summary>
        /// <returns>The list of browser properties and its higher level column name</returns>
        protected override IEnumerable<CertificatePropertiesPair> GetPropertiesToPrint()
        {
            // The list order is the column order. Device certificates add the CertificateService
            // column between applicant and issuer, for five rows per certificate numbered 0 to 4.
            List<CertificatePropertiesPair> propertiesToPrint = new()
            {
                new () { PropertyName = "OpcCertificateId", HelpId = "Column_Id" },
                new () { PropertyName = "OpcCertificateApplicant", HelpId = "Column_Applicant" },
                new () { PropertyName = "CertificateService", HelpId = "Column_Service" },
                new () { PropertyName = "OpcCertificateIssuer", HelpId = "Column_Issuer" },
                new () { PropertyName = "OpcCertificateValidTo", HelpId = "Column_ValidTo" },
            };
            return propertiesToPrint;
        }
        /// <summary>
        /// Gets the list of the certificates
        /// </summary>
        /// <param name="wrapper">Extracts the certificate information</param>
        /// <returns>The collection of certificates</returns>
        protected override BrowsableCollection GetCertificates(CertificateWrapper wrapper)
        {
            // CertificateCarrier repeats its lookup on every access. A null carrier yields an
            // empty collection, so Print adds no section.
            if (CertificateCarrier is null)
            {
                return new BrowsableCollection();
            }

            // Only the carrier's own device certificates are selected.
            return wrapper.GetCertificates(CertificateCarrier, PkiContainerCacheMethods.CertificateKeyType.DeviceOwnCertificate, CertificateIcon);
        }
    }

    /// <summary>
    /// Base class which provides log of data grid in project report
    /// </summary>
    internal abstract class CertificatePrintControllerBase : ICertificatePrintController
    {
        /// <summary>
        /// Indicates the owner of certificates - it's the the PLC
        /// </summary>
        private const string c_CertificateManager = "AcfPlcCertificateManager";

        /// <summary>
        /// Exposes the certificate icon to derived classes
        /// </summary>
        protected Icon CertificateIcon { get; }

        /// <summary>
        /// Represents the grid which ownes the certificates data
        /// </summary>
        protected IConfigBase CertificateGridOwner { get; }

        /// <summary>
        /// This will be either PLC or cpu depending on whether certifcate manager anchor opened from user settings 
        ///of plc  which has its own certificate manager or from cpu specific properties
        /// </summary>
        protected IConfigObject CertificateCarrier
        {
            get
            {
                // The grid owner carries the certificates itself only if it has the
                // "AcfPlcCertificateManager" ACF. Otherwise the CPU found by navigation carries
                // them, which may be null.
                IAcf accessControlObject = CertificateGridOwner.AcfManager.GetAcfByName(c_CertificateManager);
                if (accessControlObject is not null)
                {
                    return (IConfigObject)CertificateGridOwner;
                }
                else
                {
                    return NavigationUtilities.GetCpu(CertificateGridOwner);
                }
            }
        }

        /// <summary>
        /// Retrieves the certificate items from the data collection.
        /// This methos must be overridden by the derived class, according to the type of the data grid
        /// </summary>
        /// <param name="wrapper">Holds object to the certification collection</param>
        /// <returns>The collection of certificates</returns>
        protected abstract BrowsableCollection GetCertificates(CertificateWrapper wrapper);

        /// <summary>
        /// Initializes the controller for the given owner of the certificate grid.
        /// </summary>
        internal CertificatePrintControllerBase(IConfigBase certificateGridOwner)
        {
            // A null owner is rejected with ArgumentException, so CertificateCarrier can
            // dereference CertificateGridOwner.
            CertificateGridOwner = certificateGridOwner ?? throw new ArgumentException("configBase should not be null", nameof(certificateGridOwner));
            // Every controller uses the same icon for its certificate entries.
            CertificateIcon = OpcUaResources.ICO_HWCN_TabTrustedRootCertification;
            CertificateGridOwner = certificateGridOwner;
        }

        /// <summary>
        /// Prints certificate data
        /// </summary>
        /// <param name="printItem">Declares the type of printing</param>
        /// <param name="printingRootSection">The printing section, where the certificates will be added</param>
        void ICertificatePrintController.Print(IActionDataPrintItem printItem, IPrintingSection printingRootSection)
        {
            // sectionId starts at 0, so the first certificate is written directly into the header
            // box. For example, with three certificates the first goes in the header box and the
            // second and third go in sub-boxes 1 and 2.
            int sectionId = 0;
            // The wrapper and the collection are disposed once printing ends, so nothing may keep
            // a reference to the certificates after this block.
            using (CertificateWrapper wrapper = new CertificateWrapper())
            using (BrowsableCollection deviceCertificates = GetCertificates(wrapper))
            {
                // Without certificates not even the empty header box is added.
                if (deviceCertificates.Count > 0)
                {
                    IPrintingSection currentSection = PrintGridHeaders(printingRootSection, printItem, sectionId);
                    PrintGridItems(deviceCertificates, currentSection, printItem, sectionId);
                }
            }
        }
        /// <summary>
        ///  Declares the properties which will be printed and matches them with the corresponding resource id
        /// </summary>
        /// <returns>The list of browser properties and its higher level column name</returns>
        protected virtual IEnumerable<CertificatePropertiesPair> GetPropertiesToPrint()
        {
            // This is the default four-column layout. Partner certificates use it unchanged.
            List<CertificatePropertiesPair> propertiesToPrint = new()
            {
                new CertificatePropertiesPair { PropertyName = "OpcCertificateId", HelpId = "Column_Id" },
                new CertificatePropertiesPair { PropertyName = "OpcCertificateApplicant", HelpId = "Column_Applicant" },
                new CertificatePropertiesPair { PropertyName = "OpcCertificateIssuer", HelpId = "Column_Issuer" },
                new CertificatePropertiesPair { PropertyName = "OpcCertificateValidTo", HelpId = "Column_ValidTo" },
            };
            return propertiesToPrint;
        }
        /// <summary>
        /// Prints the header of the certificate section in project report
        /// </summary>
        /// <param name="printingRootSection">The header section. It is the root section to which the data sections will be associated</param>
        /// <param name="printItem">The print item</param>
        /// <param name="sectionId">Defines the section type for printing</param>
        /// <returns>The section, where the header is printed </returns>
        private IPrintingSection PrintGridHeaders(IPrintingSection printingRootSection, IActionDataPrintItem printItem, int sectionId)
        {
            // The header box has an empty title and is added under the section passed in by the
            // print anchor.
            printingRootSection = printingRootSection.AddSubSection(Guid.NewGuid().ToString(),
                string.Empty,
                sectionId,
                PrintingSectionStyle.BoxStyle,
                int.MaxValue,
                printItem);
            return printingRootSection;
        }
        /// <summary>
        /// Prints the data-grid itself
        /// </summary>
        /// <param name="deviceCertificates">The certificates which will be printed</param>
        /// <param name="printingRootSection">The root section where the certificates information will be added</param>
        /// <param name="printItem">Declares the print action</param>
        /// <param name="sectionId">The section identificaion, where the certificates will be printed</param>
        private void PrintGridItems(BrowsableCollection deviceCertificates, IPrintingSection printingRootSection, IActionDataPrintItem printItem, int sectionId)
        {
            int propertiesCounter;
            IEnumerable<CertificatePropertiesPair> propertiesToPrint = GetPropertiesToPrint();
            foreach (IBrowsable certificate in deviceCertificates)
            {
                // Property order restarts at 0 for each certificate.
                propertiesCounter = 0;
                IPrintingSection certificateSection;
                if (sectionId > 0)
                {
                    certificateSection = printingRootSection.AddSubSection(Guid.NewGuid().ToString(),
                        string.Empty,
                        sectionId,
                        PrintingSectionStyle.BoxStyle,
                        int.MaxValue,
                        printItem);
                }
                else
                {
                    certificateSection = printingRootSection;
                }
                foreach (var property in propertiesToPrint)
                {
                    string propertyValue = certificate.PropertyAdapter(property.PropertyName).PropertyValue.ToString();
                    // Each row gets a new Guid as its id, so printing twice adds duplicate rows.
                    certificateSection.AddProperty(Guid.NewGuid().ToString(),
                        GetMultiLangauageString(property.HelpId),
                        propertyValue,
                        null,
                        propertiesCounter++,
                        false,
                        int.MaxValue,
                        printItem);
                }
                // Incrementing after the first certificate makes every later certificate get its
                // own box.
                sectionId++;
            }
        }
        /// <summary>
        /// Get Multilanguage String
        /// </summary>
        /// <param name="resourceId">Resource Id of text string</param>
        /// <returns></returns>
        private string GetMultiLangauageString(string resourceId)
        {
            return new MultiLanguageString(resourceId, typeof(OpcUaResources)).ToString();
        }
    }

    /// <summary>
    /// Provides printing partner certificates
    /// </summary>
    internal class PartnerCertificatePrintController : CertificatePrintControllerBase
    {
        internal PartnerCertificatePrintController(IConfigBase configBase) : base(configBase)
        {
        }

        /// <summary>
        /// Gets the list of the certificates
        /// </summary>
        /// <param name="wrapper">Extracts the certificate information</param>
        /// <returns>The collection of certificates</returns>
        protected override BrowsableCollection GetCertificates(CertificateWrapper wrapper)
        {
            if (CertificateCarrier is null)
            {
                return new BrowsableCollection();
            }

            // Only accepted partner certificates of the carrier are selected.
            return wrapper.GetCertificates(CertificateCarrier, PkiContainerCacheMethods.CertificateKeyType.AcceptedPartnerCertificate, CertificateIcon);
        }
    }
}
