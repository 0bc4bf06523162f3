/*
 * Builds the safety-program printout for one controller and tells the documentation framework
 * which content objects and sub-parts exist. GetSubstructure creates content objects (a summary
 * plus optional block, UDT and NVT parts) for a failsafe info object. GetContent later receives
 * one of them and dispatches by type: the summary starts a full extraction, NVT contents print one
 * table per type, and single block or UDT core objects get only a footer. A full extraction first
 * loads DLCs and per-controller data into instance fields, then runs an ordered checklist of
 * Structure builders. Each builder reads that shared state back through the
 * IPrintComponentProvider members this class implements, so the controller target must be set
 * before those members are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Client;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Printing;
using Siemens.Welrator.Safety.Printing.Core;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Common.Substitutions.Pou;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.HwConfiguration.FHwcn.Enums;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// The class is a DLC and also the provider passed to every Structure. Structures reach the
    /// loaded services through IPrintComponentProvider instead of receiving them as arguments.
    /// </summary>
    public class FailsafeContentExtractor : AbstractDlc, IFailsafeContentExtractor, IDocumentationContentExtractor, IServiceProvider, IIecplClientPrintingExtension, IPrintComponentProvider
    {
        #region Private Properties
        /// <summary>
        /// Loaded by TryLoadDlcs. TryLoadFailsafeProperties casts it to the internal interface kept
        /// in the next field.
        /// </summary>
        private IFailsafeData m_FailsafeData;
        private IFailsafeDataInternal m_FailsafeDataInternal;
        private IFailsafePrintServer m_FailsafePrintServer;
        private IFailsafePrintDataEngine m_FailsafePrintDataEngine;
        private IFailsafePrintDataFactory m_FailsafePrintDataFactory;
        /// <summary>
        /// The controller that owns the failsafe info. GetContent or ExtractFooterOnly sets it
        /// before TryInitBasicServices runs, and most provider members read it.
        /// </summary>
        private ICoreObject m_ControllerTarget;
        private ICoreObject m_FailsafeInfo;
        /// <summary>
        /// Print data from the hardware-configuration print client for this controller. Structures
        /// receive it unchanged through FailsafeHwcnPrintNode.
        /// </summary>
        private IPrintNode m_FailsafeHwcnPrintNode;
        private IFailsafeKnowHowFactory m_KnowHowFactory;
        private ILibraryKnowHow m_LibraryKnowHow;
        private IFailsafeReleaseManagementService m_ReleaseManagementService;
        /// <summary>
        /// Created on first use by BlockPrintingEvaluator. ClearEnvironment does not reset it.
        /// </summary>
        private IPrintingEvaluator m_BlockPrintingEvaluator;
        /// <summary>
        /// Set in OnAttach to either the DLC's own working context or the project context.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        private IUserQualifierHelper m_QualifierHelper;
        /// <summary>
        /// Taken from the print data engine after its Init call.
        /// </summary>
        private IFailsafeBlockTable m_FailsafeBlockTable;
        /// <summary>
        /// Built only for Plus controllers. It is disposed and replaced on every initialization and
        /// disposed again in ClearEnvironment.
        /// </summary>
        private IFailsafeUdtTable m_FailsafeUdtTable;
        private IGenericBrowser m_GenericBrowser;

        /// <summary>
        /// Created on first access from the qualifier identifier factory that OnPostAttach
        /// registers. The same instance is then kept.
        /// </summary>
        private IUserQualifierHelper UserQualifierHelper
        {
            get
            {
                return m_QualifierHelper ?? (m_QualifierHelper = new UserQualifierHelper(Resolve<IUserInterfaceQualifierIdentifierFactory>()));
            }
        }

        /// <summary>
        /// True only when the program uses pre-released library blocks and the developer setting
        /// that disables this check is off. GetRestrictiveConsistencyState then reports
        /// Inconsistent.
        /// </summary>
        private bool AreUnreleasedInstructionsUsed()
        {
            return ((IPrintComponentProvider)this).ProgramUsesUnreleasedLibraryBlocks
                && !DeveloperSetting.DisableCheckUnreleasedLibraryBlocks;
        }

        /// <summary>
        /// Assigned in the constructor to a working-context scope check. IsResponsible calls it for
        /// every non-null object.
        /// </summary>
        public Func<IIECPLObject, bool> IsInLifelistContext { get; private set; }

        /// <summary>
        /// If still null, TryInitBasicServices fills it from the registered product extender. A
        /// list assigned beforehand is kept as it is.
        /// </summary>
        public List<ISafetyPrintingExtension> PrintingProductExtensions { get; set; }

        /// <summary>
        /// Keyed by the DataObjectId that extensions return from the data request. It is cleared on
        /// each initialization and handed back to the extensions in the layout request.
        /// </summary>
        public Dictionary<string, object> ExtensionDataTable { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// A release management service that cannot be loaded counts as missing products.
        /// GetContent then prints only the product lock page.
        /// </summary>
        private bool AreRequiredProductsMissing()
        {
            if (((IPrintComponentProvider)this).ReleaseManagementService == null)
                return true;

            return !((IPrintComponentProvider)this).ReleaseManagementService.AreProductsInstalled(m_ControllerTarget);
        }

        /// <summary>
        /// The order matters. DLCs load first because TryLoadFailsafeProperties uses the failsafe
        /// data and know-how factory. The Plus flag must be known before InitPrintableTables
        /// decides whether to build the UDT table. The method stops with false at the first missing
        /// service, so later fields keep their previous values.
        /// </summary>
        private bool TryInitBasicServices()
        {
            m_GenericBrowser = BusinessLogicHelper.GetGenericBrowser(WorkingContext);

            if (!TryLoadDlcs())
                return false;
            if (!TryLoadFailsafeProperties())
                return false;

            // The same flag chooses between the Plus and Classic structure variants in the
            // checklist.
            m_IsPlusPlc = IecplUtilities.IsPlusPLC(m_ControllerTarget);

            InitPrintableTables();

            InitRuntimeGroupAssociator();

            // Extensions are resolved only once per instance. The data table is emptied so results
            // from a previous extraction do not reach this document.
            PrintingProductExtensions = PrintingProductExtensions ?? Resolve<IProductExtender>().Get<ISafetyPrintingExtension>().ToList();
            ExtensionDataTable.Clear();

            // Success also requires general data from the engine. The KHP structure and
            // GetRestrictiveConsistencyState both read it.
            return m_FailsafePrintDataEngine.GeneralData != null;
        }

        private void InitPrintableTables()
        {
            // The UDT table exists only for Plus controllers, and StructureUdtTable is run only
            // for Plus controllers in the checklist.
            if (m_IsPlusPlc)
            {
                InitFUdtTable();
            }

            InitGlobalUserConstantsTable();
        }

        private void InitFUdtTable()
        {
            // The previous table is disposed before it is replaced, so repeated extractions do not
            // leave the old table undisposed.
            m_FailsafeUdtTable?.Dispose();
            m_FailsafeUdtTable = new FailsafeUdtTable(WorkingContext, FailsafeObjectFactory);
            m_FailsafeUdtTable.Init(m_ControllerTarget);
        }

        private void InitGlobalUserConstantsTable()
        {
            // A new collector is created on each initialization. PrintingConstantsCollector
            // returns null until this runs.
            m_PrintingConstantsCollector = new PrintingConstantsCollector(FailsafeObjectFactory);
        }

        private bool TryLoadFailsafeProperties()
        {
            // The method fails when the loaded failsafe data does not implement the internal
            // interface.
            m_FailsafeDataInternal = m_FailsafeData as IFailsafeDataInternal;
            if (m_FailsafeDataInternal == null)
                return false;

            // GetPrintDataEngine loads the print data factory again through m_WorkingContext and
            // asks it for an engine bound to the controller.
            m_FailsafePrintDataEngine = GetPrintDataEngine(m_WorkingContext, m_ControllerTarget);
            if (m_FailsafePrintDataEngine == null)
                return false;

            // Init must run before BlockTable is read, because the block table is taken from the
            // initialized engine.
            m_FailsafePrintDataEngine.Init(m_ControllerTarget);
            m_FailsafeBlockTable = m_FailsafePrintDataEngine.BlockTable;
            if (m_FailsafeBlockTable == null)
                return false;

            m_LibraryKnowHow = m_KnowHowFactory.LibraryKnowHow;
            if (m_LibraryKnowHow == null)
                return false;

            return true;
        }

        private bool TryLoadDlcs()
        {
            // The getter loads the print server lazily. A null result here ends initialization
            // before anything else is loaded.
            if (((IPrintComponentProvider)this).FailsafePrintServer == null)
                return false;

            // Each load is cast to the expected interface. A failed load or a mismatched type
            // returns false.
            m_FailsafeData = WorkingContext.DlcManager.Load(Dlcs.Failsafe, false) as IFailsafeData;
            if (m_FailsafeData == null)
                return false;

            m_KnowHowFactory = WorkingContext.DlcManager.Load(Dlcs.FailsafeKnowHowFactory) as IFailsafeKnowHowFactory;
            if (m_KnowHowFactory == null)
                return false;

            m_FailsafePrintDataFactory = WorkingContext.DlcManager.Load(Dlcs.FailsafePrintDataFactory, false) as IFailsafePrintDataFactory;
            if (m_FailsafePrintDataFactory == null)
                return false;

            // The hardware print client is loaded by its full name through m_WorkingContext.
            IFailsafePrintClient hwcnPrintClient = m_WorkingContext.DlcManager.Load("Siemens.Welrator.Hwcn.FHwcn.FEngineItf.Printing.FHwcnPrintLogic") as IFailsafePrintClient;
            if (hwcnPrintClient == null)
                return false;

            // The direct cast throws InvalidCastException if the client returns a non-null object
            // that is not an IPrintNode.
            m_FailsafeHwcnPrintNode = (IPrintNode)hwcnPrintClient.GetPrintData(m_ControllerTarget);

            // The release management getter loads the service lazily, so this check also triggers
            // its first load.
            if (((IPrintComponentProvider)this).ReleaseManagementService == null)
                return false;
            return true;
        }

        /// <summary>
        /// Maps runtime group names to their objects for the runtime group structures. A fresh
        /// associator is built each time, so groups from a previously printed controller are not
        /// kept.
        /// </summary>
        private void InitRuntimeGroupAssociator()
        {
            m_RuntimegroupAssociator = new RuntimegroupAssociator();

            IFCpu fCpu = FailsafeObjectFactory.Create<IFCpu>(m_ControllerTarget);
            foreach (IFRuntimegroup runtimegroup in m_FailsafeData.GetRuntimegroupInfos(fCpu))
            {
                string runtimegroupName = runtimegroup.Name;

                m_RuntimegroupAssociator.AddAssociation(runtimegroupName, runtimegroup);
            }
        }

        /// <summary>
        /// Chooses the Plus or Classic structure type from m_IsPlusPlc, which TryInitBasicServices
        /// must already have set.
        /// </summary>
        private void AddPlcTypeDependentStructure<TPlusStructure, TClassicStructure>(IClientContentDocument clientContentDocument)
            where TPlusStructure : Structure, new()
            where TClassicStructure : Structure, new()
        {
            if (m_IsPlusPlc)
            {
                AddStructure<TPlusStructure>(clientContentDocument);
            }
            else
            {
                AddStructure<TClassicStructure>(clientContentDocument);
            }
        }

        /// <summary>
        /// Each structure is created, writes itself into the document with this object as provider,
        /// and is then discarded. Instances are never reused.
        /// </summary>
        private void AddStructure<TStructure>(IClientContentDocument clientContentDocument) where TStructure : Structure, new()
        {
            TStructure structure = new TStructure();
            structure.CreateStructure(clientContentDocument, WorkingContext, this);
            structure.DiscardStructure();
            structure.Discard();
        }

        private void Extract(IClientContentDocument clientContentDocument)
        {
            // When initialization fails, nothing is written to the document, not even a footer.
            if (!TryInitBasicServices())
                return;

            // Every condition is evaluated while the list is built, before any action runs. A
            // condition therefore cannot depend on what earlier actions wrote or collected.
            List<Tuple<Action, bool>> checkList = PopulateCheckList(clientContentDocument);

            foreach (Tuple<Action, bool> checkItem in checkList)
            {
                if (checkItem.Item2)
                {
                    checkItem.Item1();
                }
            }
        }

        /// <summary>
        /// List order is the section order of the printout. The extension data request comes first
        /// so ExtensionDataTable is filled before the layout request near the end reads it.
        /// Conditional entries: system NVT overview when any system NVT is used, Classic-only data
        /// transfer, Plus-only UDT table, and the NVT table only for PlcScope.Plc controllers.
        /// </summary>
        private List<Tuple<Action, bool>> PopulateCheckList(IClientContentDocument clientContentDocument)
        {
            return new List<Tuple<Action, bool>>
            {
                new Tuple<Action, bool>(() => ProductExtensionHandleDataRequest(), true),

                new Tuple<Action, bool>(() => AddStructure<StructureFooter>(clientContentDocument), true),
                new Tuple<Action, bool>(() => AddStructure<StructureGeneralInfo>(clientContentDocument), true),
                new Tuple<Action, bool>(() => AddStructure<StructureSettings>(clientContentDocument), true),
                new Tuple<Action, bool>(() => AddPlcTypeDependentStructure<StructureLibraryPlus, StructureLibraryClassic>(clientContentDocument), true),

                new Tuple<Action, bool>(() => AddStructure<StructureSystemNvtOverviewTable>(clientContentDocument), PrintComponentProvider.PrintingNvtCollector.GetUsedSystemNvts(PrintComponentProvider.FCpuToPrint).Any()),

                new Tuple<Action, bool>(() => AddStructure<StructureCustomerSpecificSettings>(clientContentDocument), true),

                new Tuple<Action, bool>(() => AddPlcTypeDependentStructure<StructureRuntimeGroupInfoPlus, StructureRuntimeGroupInfoClassic>(clientContentDocument), true),
                new Tuple<Action, bool>(() => AddStructure<StructureRuntimeGroupDataTransferClassic>(clientContentDocument), !m_IsPlusPlc),

                new Tuple<Action, bool>(() => AddPlcTypeDependentStructure<StructureBlockTablePlus, StructureBlockTableClassic>(clientContentDocument), true),

                new Tuple<Action, bool>(() => PrintKhpBlockContent(clientContentDocument), true),

                new Tuple<Action, bool>(() => AddStructure<StructureUdtTable>(clientContentDocument), m_IsPlusPlc),
                new Tuple<Action, bool>(() => AddStructure<StructureNvtTable>(clientContentDocument), PrintComponentProvider.FCpuToPrint.TypeInformation.PlcType == PlcScope.Plc),
                new Tuple<Action, bool>(() => AddStructure<StructureConstantsTable>(clientContentDocument), true),

                new Tuple<Action, bool>(() => AddPlcTypeDependentStructure<StructureStandardDataUsagePlus, StructureStandardDataUsageClassic>(clientContentDocument),true),
                new Tuple<Action, bool>(() => AddStructure<StructureCpuCommunication>(clientContentDocument), true),
                new Tuple<Action, bool>(() => PrintHFlexCommunicationContent(clientContentDocument), true),
                new Tuple<Action, bool>(() => ProductExtensionHandleLayoutRequest(clientContentDocument), true),
                new Tuple<Action, bool>(() => AddStructure<StructureGlobInfo>(clientContentDocument), true),

                new Tuple<Action, bool>(() => AddPlcTypeDependentStructure<StructureHardwareConfigurationPlus, StructureHardwareConfigurationClassic>(clientContentDocument), true),

                new Tuple<Action, bool>(() => AddStructure<StructureSupplementaryInfo>(clientContentDocument), true),
            };
        }

        /// <summary>
        /// Writes one user NVT table per child, built from the child's Type. Cast throws if any
        /// child is not a FailsafeNvtData.
        /// </summary>
        private void PrintUserNvts(IClientContentDocument clientContentDocument, PrintingUserNvtContent printingSystemNvtContent)
        {
            foreach (FailsafeNvtData nvtData in printingSystemNvtContent.Childs.Cast<FailsafeNvtData>())
            {
                StructureUserNvtTable structureUserNvtTable = new StructureUserNvtTable(nvtData.Type);
                structureUserNvtTable.CreateStructure(clientContentDocument, WorkingContext, this);
                structureUserNvtTable.DiscardStructure();
                structureUserNvtTable.Discard();
            }
        }

        /// <summary>
        /// Writes one system NVT table per child, built from the child's NamedValueType. Cast
        /// throws if any child is not a SystemNvtData.
        /// </summary>
        private void PrintSystemNvts(IClientContentDocument clientContentDocument, PrintingSystemNvtContent printingSystemNvtContent)
        {
            foreach (SystemNvtData nvtData in printingSystemNvtContent.Childs.Cast<SystemNvtData>())
            {
                StructureSystemNvtTable structureSystemNvtTable = new StructureSystemNvtTable(nvtData.NamedValueType);
                structureSystemNvtTable.CreateStructure(clientContentDocument, WorkingContext, this);
                structureSystemNvtTable.DiscardStructure();
                structureSystemNvtTable.Discard();
            }
        }

        /// <summary>
        /// Each extension receives only the CPU. Results are stored only when they are a dictionary
        /// holding a string DataObjectId and a DataObject entry. A later extension returning the
        /// same id overwrites the earlier entry.
        /// </summary>
        private void ProductExtensionHandleDataRequest()
        {
            if (PrintingProductExtensions != null && PrintingProductExtensions.Any())
            {
                Dictionary<string, object> parameters = new Dictionary<string, object> { ["Cpu"] = PrintComponentProvider.FCpuToPrint };

                foreach (ISafetyPrintingExtension item in PrintingProductExtensions)
                {
                    Object result;
                    item.HandleDataRequest(parameters, out result);
                    var resultAsDictionary = result as Dictionary<string, object>;
                    object objId, obj;
                    if (resultAsDictionary != null && resultAsDictionary.TryGetValue("DataObjectId", out objId))
                    {
                        string dataObjectId = objId as string;
                        if (dataObjectId != null && resultAsDictionary.TryGetValue("DataObject", out obj))
                        {
                            ExtensionDataTable[dataObjectId] = obj;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extensions receive this extractor, the document, the CPU and the collected data table so
        /// they can add their own layout. Their results are ignored.
        /// </summary>
        private void ProductExtensionHandleLayoutRequest(IClientContentDocument clientContentDocument)
        {
            if (PrintingProductExtensions != null && PrintingProductExtensions.Any())
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    ["Request"] = "Layout",
                    ["Extractor"] = this,
                    ["Document"] = clientContentDocument,
                    ["Cpu"] = PrintComponentProvider.FCpuToPrint,
                    ["DataTable"] = ExtensionDataTable
                };

                foreach (ISafetyPrintingExtension item in PrintingProductExtensions)
                {
                    Object result;
                    item.HandleLayoutRequest(parameters, out result);
                }
            }
        }

        /// <summary>
        /// Used for a single block or UDT. It sets the controller from the block's target,
        /// initializes the services, and adds a footer only when the document has none yet.
        /// </summary>
        private void ExtractFooterOnly(ICoreObject coBlock, IClientContentDocument ccd)
        {
            if (coBlock == null)
                return;

            m_ControllerTarget = GetController(coBlock);
            if (m_ControllerTarget == null)
                return;

            if (!TryInitBasicServices())
                return;

            // Prevents a second footer when several objects write into the same document.
            if (StructureFooter.Exists(ccd))
                return;

            // UDTs get a footer even when the block evaluator does not rate them as relevant to
            // print.
            if (BlockPrintingEvaluator.IsRelevantToPrint(coBlock) || coBlock.GetObjectType().Name == "UserTypeData")
            {
                AddStructure<StructureFooter>(ccd);
            }
        }

        /// <summary>
        /// Writes the product lock page only when the print server can be loaded. Otherwise the
        /// document stays empty.
        /// </summary>
        private void ExtractProductLockOnly(IClientContentDocument ccd)
        {
            if (PrintComponentProvider.FailsafePrintServer == null)
                return;

            AddStructure<StructureProductLock>(ccd);
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Returns the target of the given object, which is the controller. Returns null for a null
        /// argument.
        /// </summary>
        private ICoreObject GetController(ICoreObject coFailsafeInfo)
        {
            if (coFailsafeInfo == null)
                return null;
            return coFailsafeInfo.GetTarget();
        }

        /// <summary>
        /// Returns null when the context is null or the factory DLC cannot be loaded. Otherwise a
        /// new engine is created for the given controller on each call.
        /// </summary>
        private IFailsafePrintDataEngine GetPrintDataEngine(IWorkingContext workingContext, ICoreObject coController)
        {
            IFailsafePrintDataFactory printDataFactory = workingContext?.DlcManager.Load(Siemens.Welrator.Safety.Interface.Dlcs.FailsafePrintDataFactory) as IFailsafePrintDataFactory;
            if (printDataFactory == null)
            {
                return null;
            }

            IFailsafePrintDataEngine printDataEngine = printDataFactory.CreatePrintDataEngine(coController);
            return printDataEngine;
        }
        #endregion

        #region Members
        /// <summary>
        /// Called on pre-detach. It drops the loaded services and per-controller state and disposes
        /// the UDT table. It keeps the evaluator, qualifier helper, extension list, developer
        /// setting, collectors, generic browser, content objects and the Plus flag.
        /// </summary>
        private void ClearEnvironment()
        {
            m_FailsafeData = null;
            m_FailsafePrintServer = null;
            m_ControllerTarget = null;
            m_FailsafeDataInternal = null;
            m_FailsafeInfo = null;
            m_FailsafePrintDataEngine = null;
            m_FailsafePrintDataFactory = null;
            m_FailsafeBlockTable = null;
            m_FailsafeUdtTable?.Dispose();
            m_FailsafeUdtTable = null;
            m_FailsafeHwcnPrintNode = null;
            m_KnowHowFactory = null;
            m_LibraryKnowHow = null;
            m_ReleaseManagementService = null;
            m_WorkingContext = null;
            m_RuntimegroupAssociator = null;
        }

        #endregion

        #region IIecplClientPrintingExtension

        /// <summary>
        /// Forwards to GetContent with the wrapped core object. A null object becomes null, which
        /// GetContent ignores.
        /// </summary>
        void IIecplClientPrintingExtension.PrintExtentedContent(IIECPLObject iecplObject, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
            ((IDocumentationContentExtractor)this).GetContent(iecplObject?.CoreObject, document, eventLogger);
        }

        /// <summary>
        /// The extractor is responsible only outside the lifelist context. It accepts any failsafe
        /// block, and UDTs only when they are failsafe-compliant. Objects the factory cannot wrap
        /// return false.
        /// </summary>
        bool IIecplClientPrintingExtension.IsResponsible(IIECPLObject iecplObject)
        {
            if (iecplObject == null || IsInLifelistContext(iecplObject))
                return false;

            IFObject foreignObject;
            if (FailsafeObjectFactory.TryCreate(iecplObject.CoreObject, out foreignObject))
            {
                if (foreignObject is IFBlock)
                {
                    return true;
                }
                var foreignUdt = foreignObject as IUdt;
                if (foreignUdt != null)
                {
                    return foreignUdt.IsFailsafeCompliant;
                }
            }

            return false;
        }

        private bool IsInLifelistContextbyIecpl(IIECPLObject iecplObject)
        {
            // Compares the context scope string with the enum member's name.
            return iecplObject.GetWorkingContext().Scope == WorkingContextScope.LifelistContext.ToString();
        }

        #endregion

        #region IDocumentationContentExtractor

        /// <summary>
        /// Dispatches on the runtime type of the content object that GetSubstructure created.
        /// Objects of any other type are ignored silently.
        /// </summary>
        void IDocumentationContentExtractor.GetContent(object contentProviderObject, IClientContentDocument clientContentDocument, IDocumentationEventLogger documentationEventLogger)
        {
            if (contentProviderObject == null || clientContentDocument == null)
            {
                return;
            }

            // Reset on every call. TryInitBasicServices sets it again from the controller on the
            // paths that initialize.
            m_IsPlusPlc = false;

            PrintingSummaryContent printingSummaryContent = contentProviderObject as PrintingSummaryContent;
            if (printingSummaryContent != null)
            {
                m_FailsafeInfo = printingSummaryContent.FailsafeInfo;
                if (m_FailsafeInfo == null)
                    return;

                m_ControllerTarget = GetController(m_FailsafeInfo);
                if (m_ControllerTarget == null)
                    return;

                // When products are missing, only the product lock page is written. Extract and
                // its checklist are skipped.
                if (AreRequiredProductsMissing())
                {
                    ExtractProductLockOnly(clientContentDocument);
                    return;
                }

                Extract(clientContentDocument);
                return;
            }

            // The NVT paths do not call TryInitBasicServices. The provider members keep whatever
            // state an earlier call left.
            var userNvtContent = contentProviderObject as PrintingUserNvtContent;
            if (userNvtContent != null)
            {
                PrintUserNvts(clientContentDocument, userNvtContent);
                return;
            }

            var systemNvtContent = contentProviderObject as PrintingSystemNvtContent;
            if (systemNvtContent != null)
            {
                PrintSystemNvts(clientContentDocument, systemNvtContent);
                return;
            }

            // Code blocks, data blocks and UDTs get only a footer. Other core objects are ignored.
            ICoreObject coreObject = contentProviderObject as ICoreObject;
            if (coreObject != null)
            {
                IObjectTypeInfo objectTypeInfo = coreObject.GetObjectType();
                if (objectTypeInfo.IsTypeOf(typeof(CodeBlockData)) ||
                    objectTypeInfo.IsTypeOf(typeof(DataBlockData)) ||
                    objectTypeInfo.IsTypeOf(typeof(UserTypeData)))
                {
                    ExtractFooterOnly(coreObject, clientContentDocument);
                }
            }
        }


        /// <summary>
        /// Throws for null arguments. Unknown content types return null rather than an empty array.
        /// </summary>
        object[] IDocumentationContentExtractor.GetSubstructure(object contentProvidingObject, IDocumentationAttributes documentationAttributes)
        {
            if (contentProvidingObject == null)
                throw new ArgumentNullException(nameof(contentProvidingObject));
            if (documentationAttributes == null)
                throw new ArgumentNullException(nameof(documentationAttributes));

            // Matching is by simple type name only. The failsafe info case matches a class name
            // given as a string and then casts the object to ICoreObject.
            string cpoTypeName = contentProvidingObject.GetType().Name;
            switch (cpoTypeName)
            {
                case nameof(PrintingBlockContent):
                {
                    // Returns the children of the block content stored by an earlier failsafe info
                    // call. If no such content was created, an empty array is returned.
                    return m_PrintingBlockContent?.Childs.ToArray() ?? new object[0];
                }

                case nameof(PrintingUdtContent):
                {
                    return m_PrintingUdtContent?.Childs.ToArray() ?? new object[0];
                }

                case "FailsafeInfoImplementation":
                {
                    var failsafeInfo = (ICoreObject)contentProvidingObject;
                    // Reading the attribute assumes the SelectedOptions entry exists and holds a
                    // DocumentationOption.
                    var selectedOptions = (DocumentationOption)documentationAttributes["SelectedOptions"].Value;
                    // The summary descriptor is always the first element. Example: with the Parts
                    // bit set on a Plc controller using blocks, UDTs and both NVT kinds, five
                    // descriptors are returned, and without it only one.
                    m_PrintingSummaryContent = new PrintingSummaryContent(failsafeInfo);

                    var parts = new List<object>() { m_PrintingSummaryContent.GetDocObjectDescriptor() };
                    if ((selectedOptions & DocumentationOption.Parts) == DocumentationOption.Parts)
                    {
                        AddPrintableParts(failsafeInfo, parts);
                    }
                    return parts.ToArray();
                }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds block, UDT, user NVT and system NVT parts in that order, each only when non-empty.
        /// User NVTs are added only for PlcScope.Plc controllers. If the target cannot be wrapped
        /// as an F-CPU, no parts are added.
        /// </summary>
        private void AddPrintableParts(ICoreObject failsafeInfo, List<object> parts)
        {
            var coCpu = failsafeInfo.GetTarget();
            IFCpu fCpu;
            if (!FailsafeObjectFactory.TryCreate(coCpu, out fCpu))
                return;

            var safetyBlocks = GetPrintableSafetyBlocks(fCpu);
            if (safetyBlocks.Any())
            {
                // Stored so a later GetSubstructure call for PrintingBlockContent can return its
                // children. The same applies to the UDT content below.
                m_PrintingBlockContent = new PrintingBlockContent(failsafeInfo, safetyBlocks);
                parts.Add(m_PrintingBlockContent.GetDocObjectDescriptor());
            }

            var safetyUdts = GetPrintableSafetyUdts(fCpu);
            if (safetyUdts.Any())
            {
                m_PrintingUdtContent = new PrintingUdtContent(failsafeInfo, safetyUdts);
                parts.Add(m_PrintingUdtContent.GetDocObjectDescriptor());
            }

            if (fCpu.TypeInformation.PlcType == PlcScope.Plc)
            {
                var userNvts = PrintComponentProvider.PrintingNvtCollector.GetUsedUserNvts(fCpu);
                if (userNvts.Any())
                {
                    parts.Add(new PrintingUserNvtContent(failsafeInfo, userNvts).GetDocObjectDescriptor());
                }
            }

            var systemNvts = PrintComponentProvider.PrintingNvtCollector.GetUsedSystemNvts(fCpu);
            if (systemNvts.Any())
            {
                parts.Add(new PrintingSystemNvtContent(failsafeInfo, systemNvts).GetDocObjectDescriptor());
            }
        }

        /// <summary>
        /// Plus only. The program consistency state from general data is passed along, so
        /// initialization must have succeeded.
        /// </summary>
        private void PrintKhpBlockContent(IClientContentDocument ccd)
        {
            var fCpu = PrintComponentProvider.FCpuToPrint;
            if (fCpu.TypeInformation.IsPlus)
            {
                StructureKhpBlockDetails structureHfc = new StructureKhpBlockDetails(ccd, this, UserQualifierHelper);
                structureHfc.Print(fCpu, m_FailsafePrintDataEngine.GeneralData.ProgramConsistencyState);
            }
        }

        /// <summary>
        /// Plus only. The H-flex structure gets the print server directly rather than this
        /// provider.
        /// </summary>
        private void PrintHFlexCommunicationContent(IClientContentDocument ccd)
        {
            if (PrintComponentProvider.FCpuToPrint.TypeInformation.IsPlus)
            {
                StructureHFlexDetails structureHfc = new StructureHFlexDetails(ccd, PrintComponentProvider.FailsafePrintServer);
                structureHfc.Print(PrintComponentProvider.FCpuToPrint);
            }
        }

        /// <summary>
        /// Instance DBs are printed only for Plus CPUs that have compilation info whose "Safety"
        /// version is at least V15. Example: a Plus CPU compiled with V14 returns false. Throws for
        /// null.
        /// </summary>
        private bool IsPrintingOfFailsafeIdbsRequired(IFCpu fCpu)
        {
            if (fCpu == null)
                throw new ArgumentNullException(nameof(fCpu));
            FailsafeVersionElement failsafeVersionElement;
            return
                fCpu.TypeInformation.IsPlus
                && fCpu.FailsafeProgram.HasCompilationInfo
                && fCpu.FailsafeProgram.CompilationInfo.TryGetFailsafeVersion(new[] { "Safety" }, out failsafeVersionElement)
                && new FailsafeVersion(failsafeVersionElement) >= FailsafeVersion.V15;
        }

        /// <summary>
        /// Keeps library blocks whose role is Fcode and whose group is Safety or PreRelease.
        /// Instance DBs are skipped before that check unless IsPrintingOfFailsafeIdbsRequired
        /// allows them.
        /// </summary>
        private List<ICoreObject> GetPrintableSafetyBlocks(IFCpu fCpu)
        {
            List<ICoreObject> result = new List<ICoreObject>();
            bool isPrintingIdbsRequired = IsPrintingOfFailsafeIdbsRequired(fCpu);

            foreach (IFBlock fBlock in fCpu.FailsafeProgram.UsedFBlocks)
            {
                if (fBlock is IFInstanceDataBlock && !isPrintingIdbsRequired)
                {
                    continue;
                }
                if (fBlock.FBlockExtension.Role == BlockMainRole.Fcode &&
                    fBlock.FBlockExtension.Origin == BlockOrigin.Library &&
                    (fBlock.FBlockExtension.Group == BlockGroup.Safety || fBlock.FBlockExtension.Group == BlockGroup.PreRelease))
                {
                    result.Add(fBlock.ExtractEncapsulatedCoreObject());
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps UDTs from UdtsDeep that are failsafe-compliant and used in the F program.
        /// </summary>
        private List<ICoreObject> GetPrintableSafetyUdts(IFCpu fCpu)
        {
            List<ICoreObject> result = new List<ICoreObject>();
            foreach (IUdt fUdt in fCpu.UserDataTypeFolder.UdtsDeep.Where(t => t.IsFailsafeCompliant).Where(t => t.UsedInFProgram).ToList())
            {
                result.Add(fUdt.ExtractEncapsulatedCoreObject());
            }
            return result;
        }

        #endregion    

        #region IServiceProvider
        /// <summary>
        /// Serves only the content extractor interface, as this instance. Every other type returns
        /// null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IDocumentationContentExtractor))
                return this;

            return null;
        }
        #endregion

        #region IPrintComponentProvider

        /// <summary>
        /// The controller target is wrapped again on each access. Returns null when the factory
        /// cannot wrap it.
        /// </summary>
        IFCpu IPrintComponentProvider.FCpuToPrint
        {
            get
            {
                IFCpu fCpu;
                if (!FailsafeObjectFactory.TryCreate(m_ControllerTarget, out fCpu))
                    return null;
                return fCpu;
            }
        }

        /// <summary>
        /// Resolved from the service container on every access. Nothing is cached.
        /// </summary>
        IFailsafeObjectFactory IPrintComponentProvider.FailsafeObjectFactory
        {
            get { return ServiceContainer.Resolve<IFailsafeObjectFactory>(); }
        }

        IGenericBrowser IPrintComponentProvider.GenericBrowser
        {
            get { return m_GenericBrowser; }
        }

        IFailsafeData IPrintComponentProvider.FailsafeData
        {
            get { return m_FailsafeData; }
        }

        IFailsafePrintServer IPrintComponentProvider.FailsafePrintServer
        {
            // Loaded on first access and cached until ClearEnvironment. A failed load leaves null,
            // so the next access tries again.
            get { return m_FailsafePrintServer ?? (m_FailsafePrintServer = WorkingContext.DlcManager.Load(Dlcs.FailsafePrintServer, false) as IFailsafePrintServer); }
        }

        ICoreObject IPrintComponentProvider.ControllerTarget
        {
            get { return m_ControllerTarget; }
        }

        IFailsafeDataInternal IPrintComponentProvider.FailsafeDataInternal
        {
            get { return m_FailsafeDataInternal; }
        }

        ICoreObject IPrintComponentProvider.FailsafeInfo
        {
            get { return m_FailsafeInfo; }
        }

        IFailsafePrintDataEngine IPrintComponentProvider.FailsafePrintDataEngine
        {
            get { return m_FailsafePrintDataEngine; }
        }

        IFailsafePrintDataFactory IPrintComponentProvider.FailsafePrintDataFactory
        {
            get { return m_FailsafePrintDataFactory; }
        }

        IFailsafeBlockTable IPrintComponentProvider.FailsafeBlockTable
        {
            get { return m_FailsafeBlockTable; }
        }

        IFailsafeUdtTable IPrintComponentProvider.FailsafeUdtList
        {
            get { return m_FailsafeUdtTable; }
        }

        PrintingNvtCollector IPrintComponentProvider.PrintingNvtCollector
        {
            // Created on first access and kept across ClearEnvironment. The new context wrapper is
            // bound to the current WorkingContext.
            get { return m_PrintingNvtCollector ?? (m_PrintingNvtCollector = new PrintingNvtCollector(new FailsafeNvtCollector(), this.WorkingContext, new DomainEntitiyAccessWrapper())); }
        }

        PrintingConstantsCollector IPrintComponentProvider.PrintingConstantsCollector
        {
            // Null until InitGlobalUserConstantsTable has run during initialization.
            get { return m_PrintingConstantsCollector; }
        }

        private RuntimegroupAssociator m_RuntimegroupAssociator;

        RuntimegroupAssociator IPrintComponentProvider.RuntimegroupAssociator
        {
            get
            {
                return m_RuntimegroupAssociator;
            }
        }

        private DeveloperSetting m_DeveloperSetting;

        private DeveloperSetting DeveloperSetting
        {
            get
            {
                // Created once from the DLC's working context and never reset.
                return m_DeveloperSetting ?? (m_DeveloperSetting = new DeveloperSetting(WorkingContext));
            }
        }

        private PrintingSummaryContent m_PrintingSummaryContent;
        private PrintingBlockContent m_PrintingBlockContent;
        private PrintingUdtContent m_PrintingUdtContent;
        private PrintingNvtCollector m_PrintingNvtCollector;
        private PrintingConstantsCollector m_PrintingConstantsCollector;

        IPrintNode IPrintComponentProvider.FailsafeHwcnPrintNode
        {
            get { return m_FailsafeHwcnPrintNode; }
        }

        ILibraryKnowHow IPrintComponentProvider.LibraryKnowHow
        {
            get { return m_LibraryKnowHow; }
        }

        IFailsafeReleaseManagementService IPrintComponentProvider.ReleaseManagementService
        {
            get
            {
                // Not loaded while WorkingContext is null. A failed load stays null and is retried
                // on the next access.
                if (m_ReleaseManagementService == null && WorkingContext != null)
                {
                    m_ReleaseManagementService = WorkingContext.DlcManager.Load(Dlcs.FailsafeReleaseManagementService) as IFailsafeReleaseManagementService;
                }
                return m_ReleaseManagementService;
            }
        }

        /// <summary>
        /// Classic controllers always report false. For other controllers, the library service
        /// checks the program for pre-released blocks.
        /// </summary>
        bool IPrintComponentProvider.ProgramUsesUnreleasedLibraryBlocks
        {
            get
            {
                if (IecplUtilities.IsClassicPLC(m_ControllerTarget))
                    return false;

                var fCpu = FailsafeObjectFactory.Create<IFCpu>(m_ControllerTarget);
                return FailsafeLibraryService.CommonServices.IsPreReleasedBlockInProgram(fCpu);
            }
        }

        /// <summary>
        /// A clearance document is allowed when the program has no unreleased library blocks, was
        /// not compiled with a prototype, and has no prototype KHP block. It is also allowed
        /// whenever the developer setting disables the check. Example: one pre-released block with
        /// the setting off gives false, and with it on gives true.
        /// </summary>
        bool IPrintComponentProvider.CanGenerateClearanceDocument
        {
            get
            {
                return (!PrintComponentProvider.ProgramUsesUnreleasedLibraryBlocks &&
                    !PrintComponentProvider.IsProgramCompiledWithSafetyPrototype &&
                    !PrintComponentProvider.HavePrototypeKhpBlock) ||
                    DeveloperSetting.DisableCheckUnreleasedLibraryBlocks;
            }
        }

        bool IPrintComponentProvider.IsProgramCompiledWithSafetyPrototype
        {
            get
            {
                // A developer setting can make the prototype flag read as removed.
                // IsProgramCompiledWithSafetyPrototypePlain ignores that setting.
                return IsProgramCompiledWithSafetyPrototypePlain && !DeveloperSetting.SimulatePrototypeFlagRemoved;
            }
        }

        bool IPrintComponentProvider.HavePrototypeKhpBlock
        {
            get
            {
                // Checks know-how-protected blocks that have a coded block. True when any coded
                // block has a stored compiler version that is a prototype safety product version.
                // Cast throws if a coded block is not an IFCodeBlock.
                return
                    (KhpBlocksOfCpuToPrint
                                           .OfType<IFPlainSourceBlock>()
                                           .Where(t => t.HasCodedBlock)
                                           .Select(t => t.CodedBlock.FBlock)
                                           .Cast<IFCodeBlock>()
                                           .Any(t => t.CompilerBlockVersion.Has && IsCompiledWithPrototypeVersion(t)));
            }
        }

        private IEnumerable<IFBlockExtension> KhpBlocksOfCpuToPrint
        {
            get
            {
                // Only extension blocks whose block is used in the F program and protected by user
                // know-how are included.
                return PrintComponentProvider.FCpuToPrint.FailsafeProgram.GetAllFExtensionBlocks().Where(x => x.FBlock.UsedInFProgram && x.FBlock.IsUserKnowHowProtected);
            }
        }

        string IPrintComponentProvider.SafetyVersionOfProgramString
        {
            get
            {
                // A null or empty version gives the no-signature resource text. Example: "X V18"
                // becomes "X V18 SP1", and a prototype compilation then adds the prototype label
                // after a space.
                var signatureName = m_FailsafePrintDataEngine.SafetyVersionOfLastCompile;
                if (signatureName.IsNullOrEmpty())
                {
                    return Resources.Master.NoSignature;
                }

                if (signatureName.EndsWith("V18"))
                {
                    signatureName = signatureName + " SP1";
                }

                if (IsProgramCompiledWithSafetyPrototypePlain)
                {
                    return signatureName + " " + Resources.Master.GeneralInfo_PrototypeVersionLabel;
                }

                return signatureName;
            }
        }

        /// <summary>
        /// Inconsistent when there is no general data or unreleased instructions are used.
        /// Pre-analyze consistent states, with or without filters, drop to Inconsistent when any
        /// code block has identifiers that do not match the library. Every other state is returned
        /// as the engine reports it.
        /// </summary>
        FailsafeConsistencyState IPrintComponentProvider.GetRestrictiveConsistencyState()
        {
            if (m_FailsafePrintDataEngine.GeneralData == null ||
                AreUnreleasedInstructionsUsed())
            {
                return FailsafeConsistencyState.Inconsistent;
            }

            FailsafeConsistencyState restrictiveState = m_FailsafePrintDataEngine.GeneralData.ProgramConsistencyState;
            if (restrictiveState == FailsafeConsistencyState.PreAnalyzeConsistent ||
                restrictiveState == FailsafeConsistencyState.PreAnalyzeConsistentWithFilters)
            {
                if (HasCpuInconsistentIdents())
                {
                    return FailsafeConsistencyState.Inconsistent;
                }
            }

            return restrictiveState;
        }

        private IPrintingEvaluator BlockPrintingEvaluator
        {
            get
            {
                // Created once from the printing object factory registered in OnPostAttach. It
                // uses LibraryKnowHow, so initialization must have loaded that first.
                return m_BlockPrintingEvaluator ?? (m_BlockPrintingEvaluator = Resolve<IPrintingObjectFactory>().CreateBlockCodePrintingEvaluator(PrintComponentProvider.LibraryKnowHow, FailsafeObjectFactory));
            }
        }

        /// <summary>
        /// Set by TryInitBasicServices and reset to false at the start of each GetContent call.
        /// </summary>
        private bool m_IsPlusPlc;
        private bool IsProgramCompiledWithSafetyPrototypePlain
        {
            get
            {
                // Release management decides whether the safety version type of the last compile
                // is a prototype. This needs the engine, so it works only after initialization.
                return PrintComponentProvider.ReleaseManagementService.IsPrototypeVersion(((IPrintComponentProvider)this).FailsafePrintDataEngine.GetSafetyVersionTypeOfLastCompile());
            }
        }

        private IFailsafeLibraryService FailsafeLibraryService
        {
            get
            {
                return ServiceContainer.Resolve<IFailsafeLibraryService>();
            }
        }

        private bool IsCompiledWithPrototypeVersion(IFCodeBlock codeBlock)
        {
            // The stored compiler block version is loaded on every call.
            return CompilerBlockVersionStoreProcessor.IsPrototypeSafetyProductVersion(codeBlock.CompilerBlockVersion.Load().SafetyProductVersion);
        }

        /// <summary>
        /// A missing controller, F-CPU wrapper or library service counts as inconsistent. A
        /// pre-analyze state is therefore downgraded whenever the check cannot run.
        /// </summary>
        private bool HasCpuInconsistentIdents()
        {
            // get PLCLibraryService
            if (m_ControllerTarget == null)
                return true;

            IFCpu fCpu;
            if (!FailsafeObjectFactory.TryCreate(m_ControllerTarget, out fCpu))
                return true;

            // The loaded service is only checked for presence. The lookups below go through the
            // CPU's library target access.
            var libServ = WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService") as VELVOTROLibraryService;
            if (libServ == null)
                return true;

            // check fblocks
            foreach (var fBlock in fCpu.FailsafeProgram.UsedFBlocks.OfType<IFCodeBlock>())
            {
                // An ident manager is registered for each code block and disposed by the using
                // block. The loop stops at the first inconsistent block.
                using (var failsafeIdentManager = fBlock.RegisterIdentManager(false))
                {
                    if (HasBlockInconsistentIdents(failsafeIdentManager, fCpu))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool HasBlockInconsistentIdents(IFailsafeIdentManager failsafeIdentManager, IFCpu fCpu)
        {
            // For every instruction identifier, the library element with exactly its version id is
            // looked up. The version id is unboxed as a Guid.
            foreach (var instIdent in failsafeIdentManager.IdentManager.GetIdentsByType(typeof(IInstruction),
                                                                                        false,
                                                                                        IdentManagerConstants.DefaultIdentSearchMode).OfType<IInstruction>())
            {
                var lookedUpInstruction = PlcLibUtilities.LookupInstruction(fCpu.LibTargetAccess,
                                                                            new LookupExactVersion(new PlcLibElementVersionId((Guid)instIdent.VersionId)),
                                                                            null) as VelvoTroLibElement;


                // A missing library element, or a name that differs from the element's display
                // name, counts as inconsistent.
                if (lookedUpInstruction == null || instIdent.Name != lookedUpInstruction.DisplayName)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Constructor/Destructor
        private FailsafeContentExtractor()
        {
            // IsResponsible depends on this predicate being set.
            IsInLifelistContext = iecplObject => IsInLifelistContextbyIecpl(iecplObject);
        }

        private IPrintComponentProvider PrintComponentProvider
        {
            // Returns this instance typed as the interface, so the explicitly implemented members
            // can be called without a cast.
            get { return this; }
        }

        #endregion

        #region DlcSpecific
        /// <summary>
        /// Attach fails without a working context. Outside the offline environment, the project
        /// context from the primary project manager becomes m_WorkingContext, and attach fails if
        /// none is found.
        /// </summary>
        protected override bool OnAttach()
        {
            // Set member fields
            if (WorkingContext == null)
                return false;
            if (WorkingContext.WorkingContextEnvironment != WorkingContextEnvironment.Offline)
            {
                var coProject = Siemens.Welrator.Safety.Interface.Utilities.ModelUtilities.GetProjectContext(WorkingContext.DlcResolver.Get<IPrimaryProjectManager>());
                if (coProject == null)
                    return false;
                m_WorkingContext = coProject;
            }
            else
            {
                m_WorkingContext = WorkingContext;
            }

            return true;
        }

        protected override void OnPostAttach()
        {
            // Registers the services that later Resolve calls depend on: the printing object
            // factory for BlockPrintingEvaluator, the qualifier factory for UserQualifierHelper,
            // and the product extender for PrintingProductExtensions.
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);

            Register<IPrintingObjectFactory, PrintingObjectFactory>();
            Register<IUserInterfaceQualifierIdentifierFactory, UserQualifierIdentifierFactory>();

            Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");
        }

        protected override void OnPreDetach()
        {
            // Drops the per-controller state before the DLC detaches.
            ClearEnvironment();
        }

        protected override void OnDetach()
        {
        }

        protected override PreDetachResults OnCanUnload()
        {
            // Unloading is always accepted.
            return PreDetachResults.Accept;
        }
        #endregion
    }
}
