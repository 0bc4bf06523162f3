using System;
using System.IO;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.CodeBlocks;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.RSE.Gui.Common;
using Siemens.Welrator.PlcLanguages.Model.SW.Blocks;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.RSE.Logic.SystemFunctions
{
    /// <summary>
    /// Baseclass for the PrintingManager
    /// </summary>
    public abstract class PrintingManager : IDisposable
    {
        #region Member variables

        /// <summary>
        /// String from RSE.resx
        /// </summary>
        private string m_sRseStringFromResx = (new MultiLanguageString("Rse", "Siemens.Welrator.RSE.Gui", "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// String from RSE.resx
        /// </summary>
        private string m_sGeneralSettingsStringFromResx = (new MultiLanguageString("RseGeneralSettings", "Siemens.Welrator.RSE.Gui", "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// These are the section ids of the report. cRSE3SectionId and cRSE4SectionId are the ids
        /// given to the subsections built below.
        /// </summary>
        protected const string cRSEMainSectionId = "RSE_System_Diagnostics";
        protected const string cRSE1GeneralSectionId = "RSE1_System_Diagnostics_General";
        protected const string cRSE3SectionId = "RSE3_Diagnostic_Support";
        protected const string cRSE4SectionId = "RSE4_Blocks";
        protected const string cRSE5SectionId = "RSE5_CyclicAndStartupOBs";
        protected const string cRSE6SectionId = "RSE6_PLCinStop";

        /// <summary>
        /// Object required for doing the printings
        /// </summary>
        private IActionDataPrintItem m_PrintItem;

        /// <summary>
        /// Activated CPU CoreObject
        /// </summary>
        private IRSECoreObject m_CpuCoreObject;

        /// <summary>
        /// ServiceProvider
        /// </summary>
        private IServiceProvider m_ServiceProvider;

        /// <summary>
        /// Simple data container for the RSE properties
        /// </summary>
        private RsePropertyContainer m_RsePropertyContainer = null;

        /// <summary>
        /// Holds the <see cref="IRseInstanceData"/> core object of the associated CPU.
        /// </summary>
        private IRseInstanceData m_rseInstanceData = null;

        /// <summary>
        /// WorkingContext
        /// </summary>
        private IWorkingContext m_WorkingContext;
        #endregion

        #region Properties

        /// <summary>
        /// Like cRseStringFromResx, this is resolved once per instance in the invariant culture
        /// when the object is constructed. It is a property, not a constant, despite the prefix.
        /// </summary>
        protected string cGeneralSettingsStringFromResx { get { return m_sGeneralSettingsStringFromResx; } }

        /// <summary>
        /// String from Resx
        /// </summary>
        protected string cRseStringFromResx { get { return m_sRseStringFromResx; } }

        /// <summary>
        /// Object required for doing the printings
        /// </summary>
        protected IActionDataPrintItem PrintItem { get { return m_PrintItem; } }

        /// <summary>
        /// Activated CPU CoreObject
        /// </summary>
        public IRSECoreObject CpuCoreObject { get { return m_CpuCoreObject; } }

        /// <summary>
        /// ServiceProvider
        /// </summary>
        public IServiceProvider ServiceProvider { get { return m_ServiceProvider; } }

        /// <summary>
        /// Simple data container for the RSE properties
        /// </summary>
        public RsePropertyContainer RsePropertyContainer { get { return m_RsePropertyContainer; } }

        /// <summary>
        /// Object that is holding the datacontainer of the <see cref="IRseInstanceData"/>
        /// </summary>
        public IRseInstanceData RseInstanceData { get { return m_rseInstanceData; } }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// This is the baseclass constructor of printing manager
        /// </summary>
        /// <param name="printItem">Object of IActionDataPrintItem</param>
        /// <param name="cpuCoreObject">Holds the <see cref="IRSECoreObject"/> of the activated RSE engineering station</param>
        /// <param name="serviceProvider">ServiceProvider to get services from</param>
        /// <param name="workingContext">WorkingContext</param>
        protected PrintingManager(IActionDataPrintItem printItem, IRSECoreObject cpuCoreObject, IServiceProvider serviceProvider, IWorkingContext workingContext)
        {
            // All four arguments are required. They are checked before the facade and the instance
            // data are created.
            if (printItem == null)
            {
                throw new ArgumentNullException("printItem");
            }
            if (cpuCoreObject == null)
            {
                throw new ArgumentNullException("cpuCoreObject");
            }
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Init member variables
            m_PrintItem = printItem;
            // These fields must be set before RseInstanceData is created, because it is handed
            // m_CpuCoreObject and m_ServiceProvider.
            m_CpuCoreObject = cpuCoreObject;
            m_ServiceProvider = serviceProvider;
            m_WorkingContext = workingContext;

            // Get IRSEIecplFacade from Service Provider
            IRSEIecplFacade rseIecplFacade = GetRseIecplFacade(serviceProvider);
            //  Instantiates the RSE instance data, that is needed in order to getting all RSE properties
            m_rseInstanceData = new RseInstanceData(rseIecplFacade, m_CpuCoreObject, new ObjectFrameAccessorService(), m_ServiceProvider, true);

            // The cast throws InvalidCastException if the service is some other
            // IPropertyContainer. If GetService returns null, the cast yields null and every later
            // indexer lookup on m_RsePropertyContainer fails.
            m_RsePropertyContainer = ((RsePropertyContainer)m_rseInstanceData.GetService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer)));
        }

        /// <summary>
        /// Gets the IRSEIecplFacade from Service Provider
        /// </summary>
        /// <param name="serviceProvider">Service Provider</param>
        /// <returns>IRSEIecplFacade</returns>
        private IRSEIecplFacade GetRseIecplFacade(IServiceProvider serviceProvider)
        {
            // Stays null unless the provider is an RseBusinessLogic.
            IRSEIecplFacade rseIecplFacade = null;

            // Get IRSEIecplFacade from Service Provider
            Siemens.Welrator.Rse.Logic.Services.RseBusinessLogic rseBusinessLogic = serviceProvider as Siemens.Welrator.Rse.Logic.Services.RseBusinessLogic;
            // A facade is only built when the provider is itself an RseBusinessLogic instance. For
            // any other IServiceProvider this method returns null, and that null is what
            // RseInstanceData receives.
            if (rseBusinessLogic != null)
            {
                // This uses the business logic's own WorkingContext, not the workingContext passed
                // to the constructor.
                rseIecplFacade = new RseIecplFacade(rseBusinessLogic.WorkingContext);
            }

            return rseIecplFacade;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Sets all the printing structures.
        /// </summary>
        public abstract void BuildPrintingStructure();

        #endregion Public Methods

        #region IDisposable Members

        /// <summary>
        /// This is the Dispose method which called the dispose method with parameter = true.
        /// The method will make sure that all object which are disposeable are freed of their memory.
        /// </summary>
        public void Dispose()
        {
            // Call the Dispose method that takes a parameter
            Dispose(true);
            // Suppress finalization
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is protected virtual Dispose method which called the dispose method with parameter 
        /// "disposing" = true. This method has the main logic of releasing diposable objects
        /// </summary>
        /// <param name="disposing">true if disposed is called from Client</param>
        protected virtual void Dispose(bool disposing)
        {
            // Once disposed, a later call releases nothing again.
            if (!disposed)
            {
                if (disposing)
                {
                    if (m_rseInstanceData != null)
                    {
                        // The instance data is the only member disposed here. Clearing it
                        // afterwards makes RseInstanceData return null after disposal.
                        m_rseInstanceData.Dispose();
                        m_rseInstanceData = null;
                    }

                    // After Dispose, CpuCoreObject, ServiceProvider and RsePropertyContainer
                    // return null, so the print methods must not be called after disposal.
                    m_CpuCoreObject = null;
                    m_ServiceProvider = null;
                    m_RsePropertyContainer = null;
                    m_WorkingContext = null;
                }
            }
            // The flag is set whether disposing is true or false, so a second Dispose call is a
            // no-op.
            disposed = true;
        }

        /// <summary>
        /// private member to represent disposed flag.
        /// </summary>
        private bool disposed;

        #endregion IDisposable Members

        #region Printing of diagnostic support and diagnostic data block groups

        /// <summary>
        /// This method is used to print the diagnostic support input properties.
        /// </summary>
        /// <param name="rootRsePrintingSection">The root print section for diagnostic support.</param>
        /// <param name="pvcLevel">The pvc level at which the diagnostic support properties has to be printed.</param>
        /// <returns>It returns the table row section holding the diagnostic status block properties.</returns>
        protected RsePrintingSection PrintRseDiagnosticSupport(RsePrintingSection rootRsePrintingSection, int pvcLevel)
        {
            // A null root yields null without touching the property container.
            if (rootRsePrintingSection == null)
            {
                return null;
            }

            // This id is reused below as the id of the table row for the status block entries.
            const string cRseDiagnosticSupportStringId = "RseDiagnosticSupport";
            const string cRSEUseDiagnosticStatusDBs = "RseUseDiagnosticStatusDBs";

            // get the category texts from resource manager
            string sRseDiagnosticSupportcategoryText = (new MultiLanguageString(cRseDiagnosticSupportStringId,
                                                          "Siemens.Welrator.RSE.Gui", "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);

            // first create a sub section 
            RsePrintingSection rseDiagnosticSupport = rootRsePrintingSection.AddSubSection(cRSE3SectionId,
                                                                                                    sRseDiagnosticSupportcategoryText,
                                                                                                    pvcLevel,
                                                                                                    PrintingSectionStyle.NameOnly,
                                                                                                    (int)RSEPrintingSectionSorting.RseSystemDiagnostics,
                                                                                                    m_PrintItem);

            // The printed property id differs from the container key read below
            // ("EvalDeviceDeactivated"). Renaming one does not rename the other.
            const string cRseEvaluateDeviceDeactivatedID = "EvaluateDeviceActivatedOrDeactivated";

            // doing the printing of evaluation of device deactivated
            rseDiagnosticSupport.SetProperty(cRseEvaluateDeviceDeactivatedID,
                                                m_RsePropertyContainer["EvalDeviceDeactivated"], string.Empty, 1,
                                                false, (int)PrintingContentPvc.Priority1);

            // const for diagnostics alarm name
            const string cRseDiagnosticAlarmName = "SendAlarmDeviceDeactivated";

            // doing the printing of alarm name
            rseDiagnosticSupport.SetProperty(cRseDiagnosticAlarmName,
                                                m_RsePropertyContainer["SendAlarmDeviceDeactivated"], string.Empty, 1,
                                                false, (int)PrintingContentPvc.Priority1);

            // holds the section wherein the properties need to printed
            RsePrintingSection rseDiagnosticSupportSubSection = rseDiagnosticSupport;

            // The two-column table holds the status block entries. These are passed the indices 0
            // to 3 in the order category, create flag, name, number, so keep that numbering when
            // inserting an entry.
            const int cTableColumnCount = 2;
            // The working section is replaced twice: first by the table and then by its first row.
            // The value finally returned is that row, not rseDiagnosticSupport.
            rseDiagnosticSupportSubSection = rseDiagnosticSupportSubSection.AddSubSectionTable(
                "RseDiagnosticSupportTable", cTableColumnCount,
                                              (int)PrintingContentPvc.Priority1, m_PrintItem);

            // create table row for diagnostic status block groups
            rseDiagnosticSupportSubSection = rseDiagnosticSupportSubSection.AddTableRow(cRSEUseDiagnosticStatusDBs,
                                                                            (int)RsePrintingTableRowIndex.RowZero,
                                                                            (int)PrintingContentPvc.Priority1);

            // Set the values 
            string sCategoryName = (new MultiLanguageString("RseUseDiagnosticStatusDB",
                                                            "Siemens.Welrator.RSE.Gui", "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture); ;

            // Use card 'Diagnostic status blocks'
            rseDiagnosticSupportSubSection.SetPropertyTableEntry("RseUseDiagnosticStatusDB",
                                                    "RseDiagnosticStatusDBsCategory",
                                                    sCategoryName, string.Empty,
                                                    0, false, (int)PrintingContentPvc.Priority1);

            // doing the printing of CreateDiagnosticStatusDB
            rseDiagnosticSupportSubSection.SetPropertyTableEntry("CreateDiagnosticStatusDB",
                                                                "RseCreateBlock",
                                                                m_RsePropertyContainer["CreateDiagnosticStatusDB"], string.Empty,
                                                                1, false, (int)PrintingContentPvc.Priority1);

            // doing the printing of DiagnosticStatusDBName
            rseDiagnosticSupportSubSection.SetPropertyTableEntry("RseDiagnosticStatusDBName",
                                                                    "RseBlockName",
                                                                    m_RsePropertyContainer["DiagnosticStatusDBName"], string.Empty,
                                                                    2, false, (int)PrintingContentPvc.Priority1);

            // The number is compared as text, so only a value whose string form is exactly "-1" is
            // caught. In that case an empty string is printed in its place, and any other value is
            // printed as it stands. PropertyValue must not be null here, or ToString throws.
            if (m_RsePropertyContainer["DiagnosticStatusDBNumber"].PropertyValue.ToString() == "-1")
            {
                // the value of the property will be "" instead of -1
                rseDiagnosticSupportSubSection.SetPropertyTableEntry("RseDiagnosticStatusDBNumber", "RseBlockNumber", "", string.Empty,
                                                   3, false, (int)PrintingContentPvc.Priority1);
            }
            else
            {
                // doing the printing of DiagnosticStatusDBNumber
                rseDiagnosticSupportSubSection.SetPropertyTableEntry("RseDiagnosticStatusDBNumber",
                                                                     "RseBlockNumber",
                                                                     m_RsePropertyContainer["DiagnosticStatusDBNumber"], string.Empty,
                                                                     3, false, (int)PrintingContentPvc.Priority1);
            }
            // Callers receive the table row holding the status block entries, so anything they add
            // lands in that row.
            return rseDiagnosticSupportSubSection;
        }

        /// <summary>
        /// This method is used to print the diagnostic group properties.
        /// All properties confined to diagnostic data blocks will be printed in this section.
        /// </summary>
        /// <param name="rootRsePrintingSection">The print section of diagnostic data block gruops.</param>
        /// <param name="pvcLevel">The pvc level at which the diagnostic data block group properties has to printed</param>
        /// <returns>It returns the last table row section of the diagnostic blocks table.</returns>
        protected RsePrintingSection PrintRseDiagnosticBlocks(RsePrintingSection rootRsePrintingSection, int pvcLevel)
        {
            // These ids double as resource keys for the category texts. The block name and number
            // ids also serve as keys into m_RsePropertyContainer, so they must match the
            // container's property names exactly.
            const string cRseDiagnosticModulesStringId = "RseDiagnosticModules";
            const string cRSEFBStringId = "RseFB";
            const string cRSEDBStringId = "RseDB";
            // The resource and row ids keep the hyphen ("RseGlobal-DB"), while the block name and
            // number keys below are written without it.
            const string cRSEGlobalDBStringId = "RseGlobal-DB";
            const string cRSEFCStringId = "RseFC";

            const string cRSEFBID = "RseFB";
            const string cRSEDBID = "RseDB";
            const string cRSEGlobalDBID = "RseGlobal-DB";
            const string cRSEFCID = "RseFC";
            const string cRSEFBBlockNameID = "RseFBBlockName";
            const string cRSEFBBlockNumberID = "RseFBBlockNumber";
            const string cRSEDBBlockNameID = "RseDBBlockName";
            const string cRSEDBBlockNumberID = "RseDBBlockNumber";
            const string cRSEGlobalDBBlockNameID = "RseGlobalDBBlockName";
            const string cRSEGlobalDBBlockNumberID = "RseGlobalDBBlockNumber";
            const string cRSEFCBlockNameID = "RseFCBlockName";
            const string cRSEFCBlockNumberID = "RseFCBlockNumber";

            // A null root yields null and no subsection is added. Callers must handle the null
            // return.
            if (rootRsePrintingSection == null)
            {
                return null;
            }

            // get the category texts from resource manager
            string sRseDiagnosticModulescategoryText = (new MultiLanguageString(cRseDiagnosticModulesStringId,
                                                         "Siemens.Welrator.RSE.Gui", "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);
            // Each category text is looked up once per call in the invariant culture. It becomes
            // the visible label of its row.
            string sRseFBcategoryText = (new MultiLanguageString(cRSEFBStringId, "Siemens.Welrator.RSE.Gui",
                                                                        "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);

            string sRseDBcategoryText = (new MultiLanguageString(cRSEDBStringId, "Siemens.Welrator.RSE.Gui",
                                                                       "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);
            string sGlobalDBcategoryText = (new MultiLanguageString(cRSEGlobalDBStringId, "Siemens.Welrator.RSE.Gui",
                                                                      "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);
            string sRseFCcategoryText = (new MultiLanguageString(cRSEFCStringId, "Siemens.Welrator.RSE.Gui",
                                                                        "Siemens.Welrator.RSE.Gui.Resources")).ToString(CultureInfo.InvariantCulture);
            // first create a sub section for the diagnostic blocks
            RsePrintingSection rseDiagnosticBlocksSubSection = rootRsePrintingSection.AddSubSection(cRSE4SectionId,
                                                                                                    sRseDiagnosticModulescategoryText,
                                                                                                    pvcLevel,
                                                                                                    PrintingSectionStyle.NameOnly,
                                                                                                    (int)RSEPrintingSectionSorting.RseSystemDiagnostics,
                                                                                                    m_PrintItem);
            // This is the table that holds the four block rows. Only its first row is added
            // directly to it.
            RsePrintingSection parentSection = rseDiagnosticBlocksSubSection.AddSubSectionTable("RSE_DiagnosticBlocks", 0, (int)PrintingContentPvc.Priority1,
                                                                                                m_PrintItem);

            // Rows are chained: the FB row is added to the table, and each later row is added to
            // the section returned for the row before it. The rows must therefore be built in this
            // order (FB 0, DB 1, Global-DB 2, FC 3), and the section returned at the end is the FC
            // row.
            rseDiagnosticBlocksSubSection = parentSection.AddTableRow("RseFBs", (int)RsePrintingTableRowIndex.RowZero,
                                                                       (int)PrintingContentPvc.Priority1);
            // The FB row is given the localized category text as its second argument, whereas the
            // DB, Global-DB and FC rows below pass the id "RseDiagnosticModules".
            rseDiagnosticBlocksSubSection.SetPropertyDirect(cRSEFBID, sRseDiagnosticModulescategoryText, sRseFBcategoryText, null, 1,
                                                                            false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEFBBlockNameID, "RseBlockName", m_RsePropertyContainer[cRSEFBBlockNameID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEFBBlockNumberID, "RseBlockNumber", m_RsePropertyContainer[cRSEFBBlockNumberID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);

            rseDiagnosticBlocksSubSection = rseDiagnosticBlocksSubSection.AddTableRow("RseDBs", 1,
                                                                      (int)PrintingContentPvc.Priority1);

            // Second row, index 1. It is added from the FB row's section.
            rseDiagnosticBlocksSubSection.SetPropertyDirect(cRSEDBID, "RseDiagnosticModules", sRseDBcategoryText, null, 1,
                                                                            false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEDBBlockNameID, "RseBlockName", m_RsePropertyContainer[cRSEDBBlockNameID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEDBBlockNumberID, "RseBlockNumber", m_RsePropertyContainer[cRSEDBBlockNumberID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);

            // Third row, index 2. It is added from the DB row's section.
            rseDiagnosticBlocksSubSection = rseDiagnosticBlocksSubSection.AddTableRow("RseGlobal-DBs", 2,
                                                                      (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyDirect(cRSEGlobalDBID, "RseDiagnosticModules", sGlobalDBcategoryText, null, 1,
                                                                            false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEGlobalDBBlockNameID, "RseBlockName", m_RsePropertyContainer[cRSEGlobalDBBlockNameID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEGlobalDBBlockNumberID, "RseBlockNumber", m_RsePropertyContainer[cRSEGlobalDBBlockNumberID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);

            // Last row, index 3. Its section is the return value.
            rseDiagnosticBlocksSubSection = rseDiagnosticBlocksSubSection.AddTableRow("RseFCs", 3,
                                                                      (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyDirect(cRSEFCID, "RseDiagnosticModules", sRseFCcategoryText, null, 1,
                                                                            false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEFCBlockNameID, "RseBlockName", m_RsePropertyContainer[cRSEFCBlockNameID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);
            rseDiagnosticBlocksSubSection.SetPropertyWithName(cRSEFCBlockNumberID, "RseBlockNumber", m_RsePropertyContainer[cRSEFCBlockNumberID], string.Empty,
                                                              1, false, (int)PrintingContentPvc.Priority1);
            return rseDiagnosticBlocksSubSection;
        }
        #endregion Printing of diagnostic support and diagnostic data block groups

        /// <summary>
        /// Reader eligibilities of software that allows the printing
        /// of project data are assigned an anchor section, whose properties
        /// are printed when the printing action is executed.As a result
        /// of this anchor, the printed data are output to the stream 
        /// stored in the IActionDataPrintItem.Stream property.
        /// Attention:
        /// According to release management the anchor section must be deleted before printing
        ///  takes place to avoid erroneous results.We solve this
        /// issue by setting the section value of the anchor which is
        /// printed later in this CPU principal section that will be
        /// printed earlier to subsection that are invisible.
        /// </summary>
        /// <param name="printSection">section tobe deleted</param>
        /// <param name="sectionName">Name of the new subsection</param>
        /// <param name="sortIndex">Sorting index of the new subsection</param>
        protected static void RemoveAnchor(Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting.IPrintingSection printSection, string sectionName, int sortIndex)
        {
            // A null section is ignored, so callers can pass a lookup result without checking it.
            if (printSection == null)
            {
                return;
            }

            // Only a section with this exact id, a name containing "Anchor" (case-sensitive) and
            // not yet serialized is changed. Every other section passes through untouched.
            if (printSection.SectionId == "ReportSystemErrors")
            {
                if (printSection.Name.Contains("Anchor") && printSection.IsSerialized == false)
                {
                    // The anchor is not removed from the tree. It is renamed, given the new sort
                    // index and moved under the hidden sorting, so it no longer shows as an anchor
                    // output.
                    printSection.SetSectionValues(sectionName, sortIndex, PrintingSectionStyle.NameOnly, (int)RSEPrintingSectionSorting.RseHiddenSection);
                }
            }
        }
    }
}
