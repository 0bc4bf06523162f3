/*
 * Implements the behavior that all code blocks share on top of Block: lookup and lazy creation of
 * language services, renumbering that flags dependent objects for rebuild, the implicit register
 * passing compiler setting, and XML export and import in three layouts (device XML, library XML
 * and library archive). BaseImportXML reads the sibling elements of an export in a fixed order and
 * hands each one to a helper, advancing the reader between sections. The export methods write the
 * same elements in the matching order. Several virtual hooks do nothing or throw here unless a
 * derived class overrides them. The instance caches debug information, the library element
 * namespace, label definitions and a compiling flag that raises property-change events.
 */
using static Siemens.Welrator.PlcLanguages.Extensions.TypeOfInstructionImplementationExtension;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using UpdateAllCallsFacade = Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls.UpdateAllCallsFacade;
using EAMTZTagTableData = Siemens.Automation.DomainModel.EAMTZTagTableData;
using SWObjectData = Siemens.Automation.DomainModel.SWObjectData;
using IECPLDataBagAccess = Siemens.Welrator.PlcLanguages.DataBag.IECPLDataBagAccess;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Categories;
using Siemens.Automation.DomainServices.ConvertSync;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.Online.Int.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Attributes.Extensions;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.UI.UndoRedo;
using Siemens.Automation.Umac.BL;
using Siemens.Automation.Utilities.VersionInformation;
using Siemens.Automation.Utilities.VersionInformation.External;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.I_A_Bus_Intf;
using Siemens.Welrator.IPI;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Binding.DAC;
using Siemens.Welrator.Lang.Binding.Diag;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOL.Check;
using Siemens.Welrator.Lang.Blocks.DOL.Compiler;
using Siemens.Welrator.Lang.Blocks.DOL.V11_0;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Plus;
using Siemens.Welrator.Lang.Blocks.Diag;
using Siemens.Welrator.Lang.Blocks.Documents;
using Siemens.Welrator.Lang.Blocks.Documents.DOL;
using Siemens.Welrator.Lang.BlockService.DAC.Facade;
using Siemens.Welrator.Lang.BlockService.Diag.DAC;
using Siemens.Welrator.Lang.CGeneral;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.DataBag;
using Siemens.Welrator.Lang.FeedbackTransactionContext.FeedbackKeys;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.Lang.Hwcn.Hardware;
using Siemens.Welrator.Lang.Hwcn.Hardware.Adapters;
using Siemens.Welrator.Lang.Hwcn.Hardware.DOL;
using Siemens.Welrator.Lang.Hwcn.Hardware.ObjectFrameWrappers;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.CallDependencies;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Load;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOC;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.Lang.ModelAccess.DBInterface;
using Siemens.Welrator.Lang.ObjectFrameDataTools;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.OOC.DOLInternal;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.ClassificationServices;
using Siemens.Welrator.Lang.PLInternal.Fingerprints;
using Siemens.Welrator.Lang.PLInternal.KOConversion;
using Siemens.Welrator.Lang.PLInternal.OOC;
using Siemens.Welrator.Lang.PLInternal.Online;
using Siemens.Welrator.Lang.ProDiagSv;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.SystemFunctions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.TypeSystem.Public;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.DataBag.Sets;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.InternalTagExchange;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Runtime.Library.Feedback;
using Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.StatementTextEditor;
using ILibraryTypeHelper = Siemens.Welrator.PlcLanguages.LibraryTypes.ILibraryTypeHelper;
using EnumConverter = Siemens.Welrator.Lang.Toolbox.EnumConverter;

// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

// ICodeBlockInternal stands in 036's PlcLanguages/BlockLogic/ICodeBlockInternal.cs, which also
// holds LibraryConformanceProvider.

[SuppressMessage("Meta.GUI.Rules.XmlEntryDlcPublishedInterface.Rules",
    "DlcCodeAnalysis0010:XmlEntryDlc - Not published as XmlEntryDlcAttribute")]
[SuppressMessage("Meta.GUI.Rules.XmlEntryDlcNoServiceId.Rules", "DlcCodeAnalysis0003:XmlEntryDlc - No ServiceId")]
internal abstract class CodeBlockBase : Block, ICodeBlockInternal, ICodeBlock, ITestInspectionCodeBlock, IBrowsable, IMoveHook, ICoreHook, IMovingHook
{
    /// <summary>
    /// Holds the debug information once it has been created. The DebugBlockInformation getter fills
    /// it on first read. The setter disposes the old value before replacing it, and Dispose clears
    /// it through that setter.
    /// </summary>
    private IDebugBlockInformation m_DebugBlockInformation;

    /// <summary>
    /// The block class is passed as Undefined at construction. The actual type is set later, for
    /// example by SetBlockType while the import header is read.
    /// </summary>
    protected CodeBlockBase(ICoreObject coreObject, int serviceCookie, bool isOnlineObject = false)
        : base(coreObject, BlockClass.Undefined, serviceCookie, isOnlineObject)
    {
    }

    public abstract uint LocalClassicDataLength { get; set; }

    public abstract uint LocalTypesafeDataLength { get; set; }

    public abstract bool ConvertTo(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language);

    protected override void Dispose(bool disposing)
    {
        // Assigning null goes through the protected DebugBlockInformation setter, so any cached
        // debug object that implements IDisposable is disposed before the base class releases the
        // block.
        DebugBlockInformation = null;
        base.Dispose(disposing);
    }

    #region IGlobal

    /// <summary>
    /// Reads true only when the block can currently use implicit register passing and the stored
    /// compiler setting is enabled. A stored "True" is therefore hidden once the block stops
    /// qualifying, for example after its language changes away from STL.
    /// </summary>
    [Category("Feature"), DisplayName("Implicit passing through registers"), Description("Implicit passing through registers"), SettableWhile("SettableWhenOffline")]
    public bool IsGlobal
    {
        get => SupportsImplicitRegisterPassing() && UsesImplicitRegisterPassingDirect;

        set
        {
            // A request to enable is downgraded to false when the block does not qualify, so the
            // setter never stores an enabled flag for an unsupported block. Example: setting true
            // on a block with call parameters stores "False".
            var newValue = value && SupportsImplicitRegisterPassing();

            // The value is stored as the text from bool.ToString ("True" or "False"). WriteXml
            // persists the container, and UsesImplicitRegisterPassingDirect compares against the
            // same text.
            var compilerSettings = GetCompilerSettings();
            compilerSettings.Set("STL.V12_0.ImplicitRegisterPassing", newValue.ToString());
            compilerSettings.WriteXml();
            
            // Records in the make state that this setting changed. This is done on every
            // assignment, even when the stored value stays the same.
            MakeUtilities.SetMakeLevel(CoreObject, MakeLevel.CommandImplicitRegisterPassing, true);
        }
    }

    /// <summary>
    /// Reads the raw setting without the support check in SupportsImplicitRegisterPassing. A
    /// missing entry, "False" or any other text yields false; only the exact text of
    /// true.ToString() counts.
    /// </summary>
    public bool UsesImplicitRegisterPassingDirect =>
        GetCompilerSettings().Get("STL.V12_0.ImplicitRegisterPassing") == true.ToString();

    public bool SupportsImplicitRegisterPassing()
    {
        // A missing or deleted core object is answered with false before Language or
        // BlockInterface are touched, because both depend on a live core object.
        if (CoreObject == null || CoreObject.IsDeleted)
        {
            return false;
        }

        // All three conditions must hold: the model language is STL, the block is not limited to
        // symbolic access, and the default structural view of the interface has no call
        // parameters. Example: an STL block with a single input parameter returns false.
        return Language.ToModelLanguage() == ProgrammingLanguage.STL
               && !OnlySymbolicAccess
               && !((IBLBlockInterface)BlockInterface).CreateStructuralView(ViewElements.Default).HasCallParameters();
    }

    #endregion IGlobal

    #region LibraryConformanceProvider
    /// <summary>
    /// The explicit interface member returns the protected property, so every caller gets a newly
    /// built provider.
    /// </summary>
    ILibraryConformanceProvider ICodeBlockInternal.LibraryConformanceProvider => LibraryConformanceProvider;

    /// <summary>
    /// Builds a fresh provider that wraps this block on every access; nothing is cached in this
    /// class.
    /// </summary>
    protected CodeBlockLibraryConformanceProvider LibraryConformanceProvider => new CodeBlockLibraryConformanceProvider(this);

    #endregion

    /// <summary>
    /// Resolved from the core object on each access rather than stored, so it always reflects the
    /// current core object.
    /// </summary>
    protected ICodeBlockDataAccess CodeBlockData => CodeBlockDataAccess.FromCodeBlock(CoreObject).ModelAccess;

    /// <summary>
    /// Forwards to TimeStamps.CompileTime in both directions; this class keeps no copy of its own.
    /// </summary>
    protected DateTime CompileTime
    {
        get => TimeStamps.CompileTime;
        set => TimeStamps.CompileTime = value;
    }

    #region ICodeBlock Members
    /// <summary>
    /// Created lazily by the ICodeBlock.Definitions accessor, so callers of that member never
    /// receive null.
    /// </summary>
    private List<LabelOffset> m_Definitions;
    List<LabelOffset> ICodeBlock.Definitions => m_Definitions ?? (m_Definitions = new List<LabelOffset>());
    #endregion

    /// <summary>
    /// Built by a new provider object on each read. BaseExportLibraryArchiveXML reads it twice,
    /// once for the CRC and once for the Source text.
    /// </summary>
    public override string SyntacticalText =>
        new BlockSyntacticalTextProviderForCodeBlockBase(this).SyntacticalText;

    /// <summary>
    ///     Provides access to our Debug info
    /// </summary>
    /// <value><see cref="IDebugBlockInformation" /></value>
    public IDebugBlockInformation DebugBlockInformation
    {
        get
        {
            // Returns the cached instance when there is one. A null result from CreateDebugInfo is
            // not cached, so the next read asks the service again.
            if (m_DebugBlockInformation != null)
            {
                return m_DebugBlockInformation;
            }

            // The compile support service is resolved from the block's working context, and the
            // debug information it creates is stored in the backing field.
            var blockCompileSupport = this.GetCommonService<IBlockCompileSupport>(BlockWorkingContext);
            return m_DebugBlockInformation = blockCompileSupport.CreateDebugInfo(this);
        }
        protected set
        {
            (m_DebugBlockInformation as IDisposable)?.Dispose();
            m_DebugBlockInformation = value;
        }
    }

    /// <summary>
    /// Resolves the block compiler language service, which must also implement IBlockIFRManager.
    /// The block is attached, the IFR text is read into xml, and the compiler is detached before
    /// the result is returned.
    /// </summary>
    public bool GetIFR(out string xml)
    {
        var blockCompiler = this.GetLanguageService<IIECPLBlockCompiler>();
        var blockIFRManager = blockCompiler as IBlockIFRManager;
        if (!(blockCompiler is IBlockIFRManager))
        {
            // Raised when the compiler service does not also implement the IFR manager interface.
            throw new BlockLogicException("We did not get the IBlockIFRManager. The object that implements the IIECPLBlockCompiler interface has to implement the IBlockIFRManager interface, too.");
        }
        blockCompiler.Attach(this);
        var returnedValue = blockIFRManager.GetIFR(out xml);
        blockCompiler.Detach();
        return returnedValue;
    }


    /// <summary>
    /// Counterpart of GetIFR: the block is attached to the compiler, the given IFR xml is written
    /// through the manager, and the compiler is detached again before the result is returned.
    /// </summary>
    public bool SetIFR(string xml)
    {
        var blockCompiler = this.GetLanguageService<IIECPLBlockCompiler>();
        var blockIFRManager = (IBlockIFRManager)blockCompiler;
        if (blockIFRManager == null)
        {
            throw new BlockLogicException("We did not get the IBlockIFRManager. The object that implements the IIECPLBlockCompiler interface has to implement the IBlockIFRManager interface, too.");
        }
        blockCompiler.Attach(this);
        var returnedValue = blockIFRManager.SetIFR(xml);
        blockCompiler.Detach();
        return returnedValue;
    }


    /// <summary>
    /// Backing flag for IsCompiling. It is changed only through the private setter used by
    /// IndicateCompiling.
    /// </summary>
    private bool m_IsCompiling;

    public bool IsCompiling
    {
        get { return m_IsCompiling; }
        // Every assignment raises a property-changed event named IsCompiling with an empty first
        // argument, even when the value does not change.
        private set
        {
            m_IsCompiling = value;
            FirePropertyChangedEvent("", "IsCompiling");
        }
    }

    /// <summary>
    /// Works as a re-entrant scope. Only the outermost call sets the flag and returns a disposable
    /// that clears it. Nested calls made while the flag is set get a disposable that does nothing.
    /// Example: UpdateAllCalls called inside an outer scope leaves the flag true until the outer
    /// scope is disposed.
    /// </summary>
    public IDisposable IndicateCompiling()
    {
        if (m_IsCompiling)
        {
            return OnDispose.DoNothing();
        }
        IsCompiling = true;
        return OnDispose.Invoke(() => { IsCompiling = false; });
    }

    public IGeneralBindingData GeneralBindingData => CoreObject.GetAttributeSet<IGeneralBindingData>();

    /// <summary>
    /// Maps directly to OriginalPartName of the block's general source data, in both directions.
    /// </summary>
    public string OriginalLibraryName
    {
        get
        {
            return CoreObject.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;
        }

        set
        {
            CoreObject.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName = value;
        }
    }

    /// <summary>
    /// Created anew on each access. ImportHeader checks the result for null before using it.
    /// </summary>
    protected IPlusOBDataInternal OBInfoData => PlusOBData.Create(this);

    /// <summary>
    ///     Providing the possibility to BibEngine programmer to extend <see cref="ChangeNumber" /> method with <br />
    ///     necessary implementation, which could take place before or after the original <br />
    ///     <see cref="Block.ChangeNumber" /> method was called.
    /// </summary>
    /// <param name="newNumber"></param>
    /// <param name="oldNumber"></param>
    protected override void ChangeNumber(int newNumber, int oldNumber)
    {
        // The library service renumbers the block's library data and reports whether client
        // components must be told. Only in that case are timestamp changes locked out for the rest
        // of the method.
        bool informClientComponents = PLCLibraryService.PerformRenumberingInPnv(this, newNumber);
        IDisposable lockout = informClientComponents ? TimeStamps.LockoutChanges() : null;

        // The change state is captured before renumbering so that, once the number has changed,
        // the compile artifacts can be rebuilt from the earlier state in compile-needed form.
        var oldCompileArtifacts = CurrentChangeState;

        base.ChangeNumber(newNumber, oldNumber);

        if (informClientComponents)
        {
            // For function blocks and system function blocks, the code timestamp of each instance
            // DB is reset to default(DateTime). This is skipped while the conversion service
            // ignores model notifications.
            if (Blocktype == BlockClass.FunctionBlock || Blocktype == BlockClass.SysFunctionBlock)
            {
                if (!DlcLocater.LoadDlc<IConvertSync>("Siemens.Automation.DomainServices.ConvertSync").IgnoreIecplModelNotifications)
                {
                    foreach (var dataBlock in InstanceDBs)
                    {
                        ((IIECPLObject)dataBlock).TimeStamps.Set(TimestampType.Code, default(DateTime));
                    }
                }
            }

            //If the library part is already used by other blocks we inform this blocks about this number change
            if (GlobalContext.CurrentContext != OperationContext.ImportExport)
            {
                // A null IsDerivedFrom link means the block does not derive from a library proxy
                // definition, so there are no usages to flag.
                var libraryProxyDefinition = CoreObject.GetLinkedObject(Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom);
                if (libraryProxyDefinition != null)
                {
                    var identManager = this.GetCommonService<IIdentManagerProgramXRef>(BlockWorkingContext);
                    // Every usage of the proxy is checked. An object is flagged for a make-block
                    // pass only when it is a software object, is not flagged already, and actually
                    // uses this block's library element.
                    IEnumerable<ICoreObject> usages =
                        identManager.DetermineUsagesOfInstructionProxy(libraryProxyDefinition);
                    foreach (var usageObject in usages)
                    {
                        if (usageObject.IsTypeOf(SWObjectData.FullName) &&
                            !usageObject.IsMakeBlockSet() && PLCLibraryUtilities.IsLibElementUsedByBlock(usageObject, CoreObject))
                        {
                            MakeUtilities.SetMakeBlock(usageObject, true);
                        }
                    }
                }
            }
        }

        // The derived-class hook runs after the number change and before the compile artifacts are
        // written back.
        UpdateNumberDependentData(newNumber);

        // The artifact state captured before the base renumbering is stored back in compile-needed
        // form.
        GeneralBlockSourceData.CompileArtifacts = oldCompileArtifacts.ToCompileNeededFor();

        lockout?.Dispose();
    }

    /// <summary>
    /// Derived block classes should override thios in order to update respective derived data after a potential block number change
    /// </summary>
    /// <param name="newNumber"></param>
    protected virtual void UpdateNumberDependentData(int newNumber)
    {
    }

    /// <summary>
    ///     Allows to read attribute values according to the block attribute settings in the editor.
    ///     This interface can be implemented/specialized for code blocks according to the provided attribute values.
    /// </summary>
    /// <param name="attribute">Attribute of interest</param>
    /// <param name="defaultValue">Default if attribute is not set</param>
    /// <returns>Getting the value of the attribute or the default value</returns>
    public override bool GetBlockAttribute(BlockAttribute attribute, bool defaultValue)
    {
        // The IEC check flag is kept in the code block data access rather than in the base
        // attribute storage. All other attributes fall through to the base class.
        if (BlockAttribute.IECCheck == attribute)
        {
            return CodeBlockData.IecCheck;
        }

        return base.GetBlockAttribute(attribute, defaultValue);
    }

    /// <summary>
    ///     Allows to set attribute values according to the block attribute settings in the editor.
    ///     This interface can be implemented/specialized for code blocks according to the provided attribute values.
    /// </summary>
    /// <param name="attribute">Attribute of interest</param>
    /// <param name="newValue">New value of attribute</param>
    public override void SetBlockAttribute(BlockAttribute attribute, bool newValue)
    {
        if (BlockAttribute.IECCheck == attribute)
        {
            // Mirrors GetBlockAttribute: the IEC check value is written to the code block data,
            // and the early return keeps the base class from storing it a second time.
            CodeBlockData.IecCheck = newValue;
            return;
        }

        base.SetBlockAttribute(attribute, newValue);
    }

    public LibraryElementNamespace LibraryElementNamespace
    {
        get
        {
            // Computed on the first read only. Standard is chosen when a classifier exists and
            // explicitly answers False for IsFailsafeLanguage. A missing classifier or any other
            // answer gives Failsafe. The result is cached, because Undefined only ever appears as
            // the initial value.
            if (m_LibraryElementNamespace == LibraryElementNamespace.Undefined)
            {
                //Ask Safety Fingerprint Manager if block fingerprint is classified by safety
                var classifier = this.GetCommonService<IClassifier>(BlockWorkingContext);
                m_LibraryElementNamespace = classifier != null &&
                                            classifier.HasDomainProperty(this, "IsFailsafeLanguage") == ClassifierResult.False ?
                    LibraryElementNamespace.Standard : LibraryElementNamespace.Failsafe;
            }

            return m_LibraryElementNamespace;
        }
    }

    /// <summary>
    /// Undefined marks the value as not yet computed by the LibraryElementNamespace getter.
    /// </summary>
    private LibraryElementNamespace m_LibraryElementNamespace = LibraryElementNamespace.Undefined;

    /// <summary>
    /// Update all network local API calls in this block with new versions of callees.
    /// </summary>
    /// <param name="modifiedCompileUnit"></param>
    /// <returns></returns>
    public bool UpdateAllCalls(out IList<int> modifiedCompileUnit)
    {
        // The update runs inside a compiling scope, so IsCompiling reads true while calls are
        // updated, unless an outer scope already set it.
        using (IndicateCompiling())
        {
            return UpdateAllCallsFacade.UpdateAllCalls(this, out modifiedCompileUnit);
        }
    }

    public override void RefreshLibraryTypeConformance()
    {
        // Works through a newly built conformance provider, because the LibraryConformanceProvider
        // property creates one on every access.
        LibraryConformanceProvider.UpdateLibraryConformance(true);
    }

    protected override void FireWriteNotification(IAttributeChange attributeChange)
    {
        // Thrown before the switch reads AttributeName from the change.
        if (attributeChange == null)
        {
            throw new ArgumentNullException("attributeChange");
        }

        TimestampType timeStamp;
        // Name and HasNamespace changes mark the block name modified, notify
        // interface-name-relevant listeners and count as interface changes; a Name change also
        // raises NameExtension. Mnemonic and ConfiguredFlags count as code changes. Any other
        // attribute goes to the base class and returns, so the timestamped overload runs only for
        // these four names.
        switch (attributeChange.AttributeName)
        {
            case "Name":
                SetBlockNameModified();
                NotifyBlockInterfaceNameRelevantChange();
                timeStamp = TimestampType.Interface;
                FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "NameExtension");
                break;
            case "HasNamespace":
                SetBlockNameModified();
                NotifyBlockInterfaceNameRelevantChange();
                timeStamp = TimestampType.Interface;
                break;
            case "Mnemonic":
            case "ConfiguredFlags":// multiinstancecapability
                timeStamp = TimestampType.Code;
                break;
            default:
                base.FireWriteNotification(attributeChange);
                return;
        }
        FireWriteNotification(attributeChange, timeStamp);
    }

    public override object GetLanguageService(String serviceName)
    {
        // Some services are answered directly, before the container is consulted: the feedback
        // context, the block service, and new helper objects created on each call for the bracket
        // factory, the text FLD supporter and the exporter.
        if (serviceName == typeof(IFeedbackContext).FullName)
        {
            return FeedbackContext;
        }

        if (serviceName == typeof(IBlockService).FullName)
        {
            return this.GetCommonService<IBlockService>(BlockWorkingContext);
        }

        if (serviceName == typeof(IFLDBlockBracketForLanguageConvertOfDebugInfoFactory).FullName)
        {
            return new BlockBracketForLanguageConvertFactory(this);
        }

        if (serviceName == typeof(ICompileContext).FullName)
        {
            // The compile context is returned only when the active context belongs to this block.
            // Otherwise the result is null, even when another block is being compiled.
            var context = ActionContextOfInterface<CodeBlockCompileContext, ICompileContext>.TryGetActiveContext();
            if (context?.CodeBlock != this)
            {
                //not the correct code block context
                return null;
            }
            return context;
        }

        if (serviceName == typeof(ITextFldBlockSupporter).FullName)
        {
            return new TextFldBlockSupporter(this);
        }

        if (serviceName == typeof(ICodeBlockExporter).FullName)
        {
            return new CodeBlockExporter(this);
        }


        //First we ask our DLC container
        object returnService = LanguageServiceContainer.GetLanguageService(serviceName);
        if (returnService != null)
        {
            // A syntax checker taken from the container is given the block's current feedback
            // context on every retrieval, so a cached checker reports into the present context.
            if (returnService is ISyntaxCheck syntaxCheck)
            {
                syntaxCheck.FeedbackContext = FeedbackContext;
            }

            return returnService;
        }

        //Next we try to ask the parent's available services
        returnService = base.GetLanguageService(serviceName);
        if (returnService != null)
        {
            return returnService;
        }

        //If this returns nothing we try to create a new service here and register it with our DLC container
        returnService = LanguageServiceCreatorCodeBlock(serviceName);
        if (returnService != null)
        {
            // Only non-null results are registered. A name that no creator handles runs through
            // the whole chain again on each request.
            LanguageServiceContainer.AddService(serviceName, returnService);
        }
        return returnService;
    }

    private object LanguageServiceCreatorCodeBlock(string serviceName)
    {
        // Creates a service for the requested name, or returns null. Each syntax checker is given
        // the block's ident manager and feedback context at creation.
        if (serviceName == typeof(ISyntaxCheck).FullName)
        {

            return new SyntaxCheck
            {
                IdentManager = IdentManager,
                FeedbackContext = FeedbackContext
            };
        }

        // Both interface names create an STX checker, but each result is cached under the name
        // that was requested. Asking for both names therefore produces two separate checker
        // instances.
        if (serviceName == typeof(ISTXSyntaxCheck).FullName || serviceName == typeof(ISTXCompileSyntaxCheck).FullName)
        {
            return new STXSyntaxCheck
            {
                IdentManager = IdentManager,
                FeedbackContext = FeedbackContext
            };
        }

        if (serviceName == typeof(IFLGSyntaxCheck).FullName || serviceName == typeof(IFLGCompileSyntaxCheck).FullName)
        {
            // The FLG checker is loaded as a component, so it is attached to the block's working
            // context before the ident manager and feedback context are assigned through the
            // ISyntaxCheck interface.
            var flgSyntaxCheck = new FLGSyntaxCheckDlc();
            ((Siemens.Automation.Basics.IDlc)flgSyntaxCheck).Attach(BlockWorkingContext);
            ((ISyntaxCheck)flgSyntaxCheck).IdentManager = IdentManager;
            ((ISyntaxCheck)flgSyntaxCheck).FeedbackContext = FeedbackContext;
            return flgSyntaxCheck;
        }

        if (serviceName == typeof(IBlockSyntaxCheck).FullName)
        {
            return new BlockSyntaxCheck
            {
                IdentManager = IdentManager,
                FeedbackContext = FeedbackContext
            };
        }

        if (serviceName == typeof(IGraphBISBuilder).FullName)
        {
            // The Graph services are loaded by service id through the working context's component
            // manager rather than constructed here.
            return BlockWorkingContext.DlcManager.Load("GraphBlockLogic.GraphBISBuilder");
        }

        if (serviceName == typeof(IGraphOnlineService).FullName)
        {
            return BlockWorkingContext.DlcManager.Load("GraphBlockLogic.GraphOnlineService");
        }

        if (serviceName == typeof(IGraphRenumberNotifier).FullName)
        {
            return BlockWorkingContext.DlcManager.Load("GraphBlockLogic.GraphRenumberNotifier");
        }

        if (serviceName == typeof(IGraphBlockSettingsChangedNotifier).FullName)
        {
            return BlockWorkingContext.DlcManager.Load("GraphBlockLogic.GraphBlockSettingsChangedNotifier");
        }

        // The five OB-related names all map to an OBInfoManager, created separately per name when
        // cached.
        if (serviceName == typeof(IOBEventManager).FullName ||
            serviceName == typeof(IOBConstantManger).FullName ||
            serviceName == typeof(IOBExportImport).FullName ||
            serviceName == typeof(IOBEventManagerImportSupport).FullName ||
            serviceName == typeof(OBInfoManager).FullName)
        {
            // Only blocks on Plus PLCs whose Subtype begins with "OB" get a manager. For any other
            // block the method falls through to null, so nothing is cached and a later request
            // tries again.
            if (PLC.IsPlusPLC && Subtype.StartsWith("OB"))
            {
                return new OBInfoManager(BlockWorkingContext);
            }
        }

        return null;
    }

    /// <summary>
    ///     Block name offset
    /// </summary>
    [WorkflowCategory(RingInfoData.Categories.BlockName)]
    [SettableWhile("SettableWhenOfflineOrInState(SYS_STOP)")]
    [AllowModificationByUser(AllowModificationByUser.Operation.Write)]
    [BlockPropertyAttribute(BlockPropertyKind.BlockProperty)]
    [Alias("@ADDR@")]
    public int BlockNameOffset
    {
        // Both accessors forward to virtual methods, which throw in this class unless a derived
        // class overrides them.
        get => GetBlockNameOffset();
        set => SetBlockNameOffset(value);
    }

    /// <summary>
    ///     Imports the comment dictionary from an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="reader">The <see cref="XmlReader"/>.</param>
    private void ImportComment(XmlReader reader)
    {
        // Without a CultureName attribute the element is left unread and nothing is stored.
        string cultureStr = reader.GetAttribute("CultureName");
        if (cultureStr == null)
        {
            return;
        }
        var culture = new CultureInfo(cultureStr);
        // The culture is activated in the project's culture manager before the comment text is
        // stored under it.
        CommentUtilities.ActivateCulture(CommentUtilities.GetCultureManager(CoreObject.Context), culture);
        // ReadString consumes the element's text content and moves the reader forward.
        string comment = reader.ReadString();
        Header.SetComment(comment, culture);
        // Text for the culture with LCID 1033 is also copied into the default text of the block's
        // general comment, but only when that comment object already exists.
        if (culture.LCID == 1033)
        {
            if (GeneralBlockSourceData.Comment != null)
            {
                GeneralBlockSourceData.Comment.DefaultText = comment;
            }
        }
    }

    /// <summary>
    ///     Creates a new compileunit from
    /// </summary>
    /// <param name="reader"><see cref="XmlReader" /> from which to create a new compile unit.</param>
    /// <param name="flags"><see cref="ImportFlags" /> for controlling the import process.</param>
    private void ImportCompileUnit(XmlReader reader, ImportFlags flags)
    {
        // Defaults used when an attribute is absent: STL as the language, empty strings, reference
        // id 0, and no protection.
        ProgrammingLanguage language = ProgrammingLanguage.STL;
        string comment = "";
        string title = "";
        string programmingContext = "";
        int refID = 0;
        bool knowHowProtection = false;
        string password = "";

        if (reader.MoveToAttribute("Lang"))
        {
            // The language name is parsed ignoring case. A name that matches no enum value throws
            // from Enum.Parse.
            language = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), reader.Value, true);
        }

        if (reader.MoveToAttribute("Title"))
        {
            title = reader.Value;
        }

        if (reader.MoveToAttribute("Comment"))
        {
            comment = reader.Value;
        }

        if (reader.MoveToAttribute("ProgrammingContext"))
        {
            programmingContext = reader.Value;
        }

        // A RefId that is present but not an integer aborts the whole unit: the method returns
        // before any compile unit is created. A missing RefId keeps 0.
        if (reader.MoveToAttribute("RefId")
            && !int.TryParse(reader.Value, out refID))
        {
            return;
        }

        // Know-How-Protection is new in V14 XML import number 0 
        if (reader.MoveToAttribute("Know_How_Protection")
            && String.Equals(reader.Value, bool.TrueString, StringComparison.InvariantCultureIgnoreCase))
        {
            knowHowProtection = true;
        }
        if (reader.MoveToAttribute("Password"))
        {
            password = reader.Value;
        }

        var XmlString = "";
        // MoveToContent returns the reader from the last attribute it visited to the element
        // itself.
        reader.MoveToContent();
        if (!reader.IsEmptyElement)
        {
            // The additional XML data follows directly inside the compile unit element,
            // before any "Titles" or "Comments" element
            reader.Read();
            // The first child element, unless it is Titles or Comments, is taken as raw outer XML
            // carrying the unit's external data. ReadOuterXml then leaves the reader on the
            // following sibling, such as Titles.
            if (XmlNodeType.Element == reader.NodeType && reader.Name != "Titles" &&
                reader.Name != "Comments")
            {
                XmlString = reader.ReadOuterXml();

                // For plain XML, namespace information is stripped: every element is renamed to
                // its local name and its default xmlns attribute removed, then the tree is written
                // back indented. Example: <Network xmlns="urn:x"><Part/></Network> becomes
                // <Network><Part /></Network>.
                if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml &&
                    !String.IsNullOrWhiteSpace(XmlString))
                {
                    var doc = XDocument.Parse(XmlString);
                    foreach (var el in doc.Descendants())
                    {
                        el.Name = XName.Get(el.Name.LocalName);
                        el.Attribute("xmlns")?.Remove();
                    }
                    var stringBuilder = new StringBuilder();
                    var settings = new XmlWriterSettings { Indent = true };
                    using (var writer = XmlWriter.Create(stringBuilder, settings))
                    {
                        doc.WriteTo(writer);
                    }

                    XmlString = stringBuilder.ToString();
                }
            }
        }

        // The builder creates the unit for the parsed reference id and sets title, comment,
        // language, programming context and external XML. The unit inherits the library version.
        var cu = ((Siemens.Welrator.Lang.Blocks.DOLInternal.ICompileUnitCollectionInternal)CompileUnits).GetBuilderForXmlImport(refID).SetTitle(title).SetComment(comment).SetLanguage(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion.ToBlockHandlingLanguage(language))
            .SetProgrammingContext(programmingContext).SetExternalXmlData(XmlString).
            SetInheritLibVersion(true).Instance;

        // Per-culture titles and comments are read only when flags are anything other than exactly
        // PlainXml.
        if (flags != ImportFlags.PlainXml)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Titles")
            {
                // Reads until the closing Titles tag, storing each Title whose Text is non-empty
                // under its culture. The Read after the loop steps past the end tag so the
                // Comments check sees the next sibling.
                while (XmlNodeType.EndElement != reader.NodeType ||
                       !("Titles" == reader.Name))
                {
                    if ("Title" == reader.Name)
                    {
                        if (!string.IsNullOrEmpty(reader.GetAttribute("Text")))
                        {
                            cu.SetTitle(new CultureInfo(reader.GetAttribute("CultureName")),
                                reader.GetAttribute("Text"));
                        }
                    }
                    reader.Read();
                }
                reader.Read();
            }
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Comments")
            {
                // Same pattern as Titles: each Comment with non-empty Text is stored under its
                // culture, and the reader finally steps past the closing Comments tag.
                while (XmlNodeType.EndElement != reader.NodeType ||
                       !("Comments" == reader.Name))
                {
                    if ("Comment" == reader.Name)
                    {
                        if (!string.IsNullOrEmpty(reader.GetAttribute("Text")))
                        {
                            cu.SetComment(new CultureInfo(reader.GetAttribute("CultureName")),
                                reader.GetAttribute("Text"));
                        }
                    }
                    reader.Read();
                }
                reader.Read();
            }
        }

        //Using access method within CompileUnit collection so that backup mechanism is applied 
        if (!CompileUnits.InsertCompileUnitAt(CompileUnits.Count, cu))
        {
            // When insertion is rejected, the created compile unit object is deleted so that no
            // unattached unit stays in the model.
            cu.CoreObject.Delete();
        }
        else
        {
            // Setting KHP at last to assume, that the CU is already set.
            ProtectionMode protVal = knowHowProtection ? ProtectionMode.CompileRuntime : ProtectionMode.Unprotected;
            // Protection is applied only after a successful insertion. CompileRuntime is used when
            // the import asked for know-how protection, Unprotected otherwise, together with the
            // imported password.
            cu.CoreObject.SetProtection(protVal, password);
        }
    }

    /// <summary>
    /// Returns the block name offset. Not supported in classic code blocks
    /// </summary>
    /// <returns>The int</returns>
    protected virtual int GetBlockNameOffset()
    {
        // Throws in this class. Only an overriding derived class can return a value.
        throw new BlockLogicException("BlockNameOffset: Getting this attribute is only allowed at plus code blocks");
    }

    /// <summary>
    /// Sets the block name offset. Not supported in classic code blocks
    /// </summary>
    /// <param name="blockNameOffset">The block name offset.</param>
    protected virtual void SetBlockNameOffset(int blockNameOffset)
    {
        // Throws in this class. Only an overriding derived class can store a value.
        throw new BlockLogicException("BlockNameOffset: Setting this attribute is only allowed at plus code blocks");
    }

    /// <summary>
    /// Returns <code>true</code> if the provided <paramref name="value"/> is a programming language that is equal to the provided <paramref name="value"/>.
    /// </summary>
    /// <param name="value">Either programming language or localized string</param>
    /// <returns><see langword="true" /> if test succeeds.</returns>
    protected bool IsAllCompileUnitsOfSameProgrammingLanguage(object value)
    {
        // The comparison depends on the runtime type of value: strings against the unit's language
        // string text, MultiLanguageString with Equals, and ProgrammingLanguage or int against the
        // model language. A value of any other type never fails a unit, and an empty collection
        // returns true.
        foreach (ICompileUnit cu in CompileUnits)
        {
            if (value is string)
            {
                if (cu.ProgrammingLanguageString.ToString() != (string)value)
                {
                    return false;
                }
            }
            else if (value is MultiLanguageString)
            {
                if (!(cu.ProgrammingLanguageString.Equals((MultiLanguageString)value)))
                {
                    return false;
                }
            }
            else if (value is ProgrammingLanguage || value is int)
            {
                // An int is cast to ProgrammingLanguage, so both forms of the enum match the same
                // units.
                if (cu.ProgrammingLanguage.ToModelLanguage() != (ProgrammingLanguage)value)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Exports the header contents of a code block in an XmlWriter in device configuration xml format.
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected void ExportDevXML(XmlWriter xw, ExportFlags flags)
    {
        // Writes the root code block element with its attributes first. It then adds child
        // elements in this order: title and comment, export version, HEADER, extended header,
        // interface, declaration tree and networks, AdditionalData, compiler settings, client
        // extension data and loadables. Every attribute write has to stay ahead of the first child
        // element.
        if (xw == null)
        {
            throw new ArgumentNullException("xw");
        }

        xw.WriteStartElement("S7CODEBLOCK");
        xw.WriteAttributeString("TargetContext", TargetContext);
        xw.WriteAttributeString("Name", Name);
        ExportNamespaceUsageData(xw);
        // The Unit and Access attributes appear only for blocks that belong to a software unit.
        ISwUnitCodeElement unit = UnitCodeElement;
        if (unit != null)
        {
            xw.WriteAttributeString("Unit", unit.Unit.Name);
            xw.WriteAttributeString("Access", unit.AccessQualifier.ToString());
        }

        xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));
        // Author is always written, always empty.
        xw.WriteAttributeString("Author", string.Empty);

        //Export the OPNS information as attribute.
        object opnsCustomer = CoreExpandoAttributes.GetAttribute("OpnsCustomer");
        if (opnsCustomer != null)
        {
            xw.WriteAttributeString("OpnsCustomer", opnsCustomer.ToString());
        }

        //We have to set this information by ourselves....
        if (PLC.IsPlusPLC && Has(ResourceType.RunAsStandard))
        {
            // The TOBlockSetNumber attribute is written with "1" only for blocks on Plus PLCs that
            // have the RunAsStandard resource.
            xw.WriteAttributeString("TOBlockSetNumber", "1");
        }

        ExportLibrarySpecificXml(xw);

        //Export the comment cultures
        Header.ExportTitleAndComment(xw);

        // The export version, the declaration tree and the compile units are written only in
        // Export mode. Other modes produce header, interface and data only.
        if (flags == ExportFlags.Export)
        {
            ExportCurrentProjectVersion(xw);
        }

        //Export header and total interface
        xw.WriteStartElement("HEADER");
        // ExportHeader writes attributes only, so they end up on the HEADER element opened just
        // before.
        ExportHeader(xw, flags);
        xw.WriteEndElement();

        Header.ExportExtendedHeader(xw);

        XmlExportBlockInterface(xw, flags);

        //Export the networks
        if (flags == ExportFlags.Export)
        {
            XmlExportTEDeclTree(xw);
            ExportCompileUnits(xw, flags);
        }

        //Export block specific additional data
        xw.WriteStartElement("AdditionalData");
        // ExportAdditionalData writes attributes onto the AdditionalData element before any child
        // elements it adds.
        ExportAdditionalData(xw, flags);
        xw.WriteEndElement();

        //Export Compiler settings (only the used ones)
        ExportCompilerSettings(xw, flags);

        //Export client extension data
        ExportClientExtensionData(xw, flags);

        //Export all load:sections
        ExportLoadableBinary(xw, flags);

        xw.WriteEndElement();
    }

    private void ExportPlcTags(XmlWriter xw)
    {
        // Every tag table found as a direct child of the controller tags folder is exported by the
        // tag exchange component into its own string buffer. That text is embedded as CDATA inside
        // a TagTable element.
        var exImportController = DlcLocater.LoadDlc<IInternalTagExchange>("Siemens.Simatic.PlcLanguages.TagTableViewer.FileManager");
        var tagFolder = ControllerTarget.GetIepclFolder("ControllerTagsFolder", true);

        xw.WriteStartElement("TagTables");
        using (var tagTables = tagFolder.GetLinkedObjects(Siemens.Automation.ObjectFrame.CoreObject.Children, GetLinkedObjectsFlags.WorkingVersion))
        {
            foreach (ICoreObject coObject in tagTables)
            {
                // Only objects of the tag table type are exported; other children of the folder
                // are skipped.
                if (coObject.IsTypeOf(EAMTZTagTableData.FullName))
                {
                    xw.WriteStartElement("TagTable");
                    var builder = new StringBuilder();
                    using (var writer = XmlWriter.Create(builder))
                    {
                        exImportController.ExportXML(coObject, writer);
                    }
                    xw.WriteCData(builder.ToString());
                    xw.WriteEndElement();
                }
            }
        }
        xw.WriteEndElement();
    }

    private PEDictionary<string, ICoreObject> GetExportableFolders()
    {
        // Collects the two system folders needed for the archive, keyed by name. A missing folder
        // throws instead of yielding a partial structure.
        var exportableFolders = new PEDictionary<string, ICoreObject>();

        var controllerTagsFolder = ControllerTarget.GetIepclFolder("ControllerTagsFolder", true);
        if (controllerTagsFolder == null)
        {
            throw new BlockLogicException("Couldn't find controller tag system folder to export.");
        }
        exportableFolders.Add("ControllerTagsFolder", controllerTagsFolder);

        var programBlocksFolder = PLC.ProgramBlocksFolder;
        if (programBlocksFolder == null)
        {
            throw new BlockLogicException("Couldn't find program blocks system folder to export.");
        }
        exportableFolders.Add("ProgramBlocksFolder", programBlocksFolder);

        return exportableFolders;
    }

    private void ExportLibraryArchiveFolderStructure(XmlWriter xw, string objectNameToExport)
    {
        var exportableFolders = GetExportableFolders();

        // Invisible folders are included in the exported structure.
        var exchange = new FolderStructureExchange { ExportInvisibleFolders = true };
        XmlNode folderStructure = exchange.ExportFolderStructureToXml(exportableFolders, objectNameToExport);

        // The first child of the returned node is dropped, and the rest is written raw. WriteRaw
        // writes the text without escaping.
        folderStructure.RemoveChild(folderStructure.FirstChild);

        xw.WriteRaw(folderStructure.OuterXml);
    }

    private void ExportConfigObjectTypeName(XmlWriter xw)
    {
        // The controller's configuration type name is written as the Value attribute of its own
        // element.
        var deviceType = ControllerTarget.GetAttributeSet<IConfigBaseData>().ConfigObjectTypeName;
        xw.WriteStartElement("ConfigObjectTypeName");
        xw.WriteAttributeString("Value", deviceType);
        xw.WriteEndElement();
    }

    /// <summary>
    /// Exports all contents of a code block in an xml writer in library xml archive format.
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    protected void BaseExportLibraryArchiveXML(XmlWriter xw)
    {
        if (xw == null)
        {
            throw new ArgumentNullException("xw", "A valid, non null XmlWriter has to be specified!");
        }

        // Nothing at all is written for blocks protected with CompileRuntime. Other blocks get an
        // Archive holding Storage (configuration type, folder structure, tag tables and code)
        // followed by Source.
        if (ProtectionMode.CompileRuntime != ICoreAttributes.Protection)
        {
            xw.WriteStartElement("Archive");

            xw.WriteStartElement("Storage");
            ExportConfigObjectTypeName(xw);
            ExportLibraryArchiveFolderStructure(xw, ICoreAttributes.Name);            
            ExportPlcTags(xw);

            //Export the content of the archive - i.e. all compile unit
            xw.WriteStartElement("Code");
            // The full block export goes into a separate buffer and is embedded as CDATA, so the
            // archive carries it as text rather than as nested elements.
            var blockContent = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(blockContent))
            {
                ExportXML(writer, ExportFlags.Export);
            }
            xw.WriteCData(blockContent.ToString());
            xw.WriteEndElement(); //Code

            //Finish export of archive
            xw.WriteEndElement(); //Storage

            xw.WriteStartElement("Source");
            // The CRC is computed over SyntacticalText alone. The newline placed before the CDATA
            // text is not part of the checksum.
            xw.WriteAttribute("CRC", HexCRC32(SyntacticalText));
            xw.WriteCData("\n" + SyntacticalText);
            xw.WriteEndElement();//Source

            xw.WriteEndElement();//Archive
        }
    }

    /// <summary>
    /// Derived from IEC_TO7, we need to calculate the CRC for the export of modulars.
    /// </summary>
    /// <param name="syntacticalText"></param>
    /// <returns></returns>
    protected string HexCRC32(string syntacticalText)
    {
        // Null or empty text gives "0x00000000" without running the calculator. Other text is
        // formatted as eight uppercase hex digits, so a sum of 0x1A2B becomes "0x00001A2B".
        string crc = "0x00000000";
        if (!string.IsNullOrEmpty(syntacticalText))
        {
            var calc = new CRC32(1);
            calc.adds(syntacticalText);
            crc = string.Format("0x{0}", calc.crc32.ToString("X8"));
        }

        return crc;
    }

    /// <summary>
    /// Extracts the current library part name (differs sometimes) if it has a extendo attrib and exports it
    /// </summary>
    /// <param name="xw">The <see cref="XmlWriter"/>.</param>
    protected void LibraryExportBlockName(XmlWriter xw)
    {
        if (xw == null)
        {
            throw new ArgumentNullException("xw", "A valid, non null XMLWriter needs to be provided!");
        }

        // The LibraryPartName expando is used when it is a non-empty string. Otherwise the block's
        // own Name is written.
        var exportBlockName = ExpandoInformation.GetAttribute("LibraryPartName") as string;
        var libraryElementName = string.IsNullOrEmpty(exportBlockName) ? Name : exportBlockName;
        xw.WriteAttributeString("Name", libraryElementName);
    }

    /// <summary>
    /// Extracts the current library part name (differs sometimes) if it has an extendo attrib and exports it
    /// </summary>
    /// <param name="xw">The <see cref="XmlWriter"/>.</param>
    protected void LibraryExportBlockDisplayName(XmlWriter xw)
    {
        if (xw == null)
        {
            throw new ArgumentNullException("xw", "A valid, non null XmlWriter has to be specified!");
        }

        // Same fallback as LibraryExportBlockName, but it reads the LibraryPartDisplayName expando
        // and writes a DisplayName attribute.
        var exportBlockName = ExpandoInformation.GetAttribute("LibraryPartDisplayName") as string;
        var libraryElementDislayName = string.IsNullOrEmpty(exportBlockName) ? Name : exportBlockName;
        xw.WriteAttributeString("DisplayName", libraryElementDislayName);
    }

    /// <summary>
    /// Determines if references to callees exists and puts them as an list in the expando data 
    /// trough a temporally expando attribute
    /// </summary>
    private void SetCalleeReferences()
    {
        // Counts the callee pairs stored so far. It also names the expando attributes, so the
        // first pair gets index 0.
        int refCount = 0;
        var identManager = IdentManager;
        // The ident manager is registered in guarded mode for the duration of the scan and
        // released when the using block ends.
        using (identManager.Register(IdentManagerRegisterMode.Guarded))
        {

            var refStringList = new List<string>();
            // Only local instruction idents are collected, so external instructions are never
            // examined here.
            IEnumerable<IInstructionInternal> allInstruction =
                identManager.GetIdentsByType(typeof(IInstruction), false, IdentSearchMode.Local).Cast<IInstructionInternal>();
            //External local instructions are not exported as cross reference
            //So we don't need so care about external references               

            foreach (IInstructionInternal instruction in allInstruction)
            {
                var callerReferences = instruction.Locations;


                if (callerReferences.Any())
                {
                    foreach (var callerReference in callerReferences)
                    {
                        // For each location of an instruction, the usage at that network and uid
                        // is resolved to its implementation details, which supply callee name,
                        // block type and number.
                        var implementationDetails =
                            instruction.GetInstructionUsageForLocation(callerReference.NetId,
                                callerReference.UId).InstructionImplementation.GetImplementationDetails();

                        var calleeName = implementationDetails.OriginalPartName;

                        var blockType = implementationDetails.Implementation.ToBlockType();
                        var calleeBlockNumber = implementationDetails.BlockNumber;

                        // Only callees that the library utilities classify as referenced are
                        // recorded. Each is keyed as the uppercased version id of the library
                        // part, a tab, and the callee name.
                        if (PLCLibraryUtilities.IsReferencedCallee(blockType, calleeBlockNumber))
                        {
                            var referencedLibProxy = instruction.GetLinkedLibraryProxy();
                            var calleeRef = PLCLibraryService.GetPartFromPnvInstructionProxy(referencedLibProxy,
                                 calleeName, ControllerTarget).GetAttributeSet<ICoreTypeObjectAttributes>()
                                 .VersionId.ToString().ToUpperInvariant()
                                + "\t" + calleeName;
                            //If the string with the callee reference is new we remember it, otherwise we skip, because the callee is already mentioned
                            if (!refStringList.Contains(calleeRef))
                            {
                                refStringList.Add(calleeRef);
                            }
                        }

                    }
                }
            }

            // Each collected pair becomes two numbered expando attributes. Example: two distinct
            // callees give CalleeRef_0/CalleeName_0 and CalleeRef_1/CalleeName_1, with
            // NumberOfReferencedCallees set to 2.
            foreach (var referencedCallee in refStringList)
            {
                var splittedRef = referencedCallee.Split('\t');

                // Each attribute is declared with string type and an empty default before its
                // value is set.
                ExpandoInformation.AddAttribute("CalleeRef_" + refCount, typeof(string), "");
                ExpandoInformation.AddAttribute("CalleeName_" + refCount, typeof(string), "");

                ExpandoInformation.SetAttribute("CalleeRef_" + refCount, splittedRef[0]);
                ExpandoInformation.SetAttribute("CalleeName_" + refCount, splittedRef[1]);

                refCount++;
            }

            // When no callee was found, NumberOfReferencedCallees is not written at all, so any
            // earlier value remains.
            if (refCount != 0)
            {
                ExpandoInformation.SetAttribute("NumberOfReferencedCallees", refCount);
            }
        }
    }

    /// <summary>
    /// Exports all contents of a code block in an xml writer in library xml format in an correct ordering as preparation for code synthesis
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected void BaseExportLibraryXML(XmlWriter xw, ExportFlags flags)
    {
        if (xw == null)
        {
            throw new ArgumentNullException("xw");
        }

        //Create library header infos from normal definition

        Header.ExportExtendedHeader(xw);
        // The callee references are stored as expando attributes before the interface and the rest
        // of the block are exported.
        SetCalleeReferences();

        XmlExportBlockInterface(xw, ExportFlags.Library);

        //Export the networks, if input parameter in signature is set accordingly
        if ((flags & ExportFlags.Source) == ExportFlags.Source)
        {
            ExportCompileUnits(xw, flags);
        }

        //Export additional data (opns etc...)
        ExportClientExtensionData(xw, flags);

        ExportLoadableBinary(xw, flags);

        BaseExportLibraryArchiveXML(xw);
    }

    /// <summary>
    /// Exports all compiler settings from the code block in an XmlWriter.
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected virtual void ExportCompilerSettings(XmlWriter xw, ExportFlags flags)
    {
        // Settings are written only in Export mode, and only when the settings object is a
        // CompilerSettingsContainer whose text is non-empty. The writer is checked for null only
        // when there is something to write.
        if (flags == ExportFlags.Export)
        {
            string settings = (GetCompilerSettings() as CompilerSettingsContainer)?.Read();
            if (!string.IsNullOrEmpty(settings))
            {
                if (xw == null)
                    throw new ArgumentNullException("xw");
                xw.WriteElementString("CompilerSettings", settings);
            }
        }
    }

    /// <summary>
    /// Exports Safety specific information for safety-blocks
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected virtual void ExportAdditionalData(XmlWriter xw, ExportFlags flags)
    {
        // Only function blocks and data blocks contribute additional data. The two expando values
        // become attributes on the enclosing AdditionalData element, so they must be written
        // before any child element.
        if (Blocktype == BlockClass.FunctionBlock || Blocktype == BlockClass.DataBlock)
        {
            if (GetExpandoBlockAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback") != null)
            {
                xw.WriteAttributeString("EnableVariableReadback", GetExpandoBlockAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback").ToString());
            }

            // BlockAppearance is written only when the expando exists and its text is non-empty.
            if (GetExpandoBlockAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance") != null && !string.IsNullOrEmpty(GetExpandoBlockAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance").ToString()))
            {
                xw.WriteAttributeString("BlockAppearance", GetExpandoBlockAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance").ToString());
            }

            
            var safetyClassifier = PLC.Services.Get<IClassifier>();
            // On safety PLCs, the classifier must report that the block is not a coded type
            // library element, and the block must be an instance of a released library type. Only
            // then is an existing client-specific object exported as an AdditionalObject element
            // with its name and client id.
            if (PLC.IsSafetyPlc && safetyClassifier.HasDomainProperty(CoreObject, "IsTypeLibElementWithCoded") == ClassifierResult.False)
            {
                if (IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(CoreObject))
                {
                    var handleClientSpecificObjectsService = DlcLocater.LoadDlc<IHandleClientSpecificObjects>("Siemens.Simatic.Safety.Runtime.Library.BusinessLogic.HandleClientSpecificObjects");
                    var clientSpecificObject = ((ILibraryTypeHelperAdditionalObjectsFacade)LibraryTypeHelperFacade.Instance).RetrieveAdditionalObjectFromClient(handleClientSpecificObjectsService, CoreObject, AdditionalObjectsRetrivalMode.OnlyExisting);
                    if (clientSpecificObject!=null)
                    {
                        var stream = new XElement("AdditionalObject",
                        new XElement("AdditionalObjectInformation",
                                            new XAttribute("AdditionalObjectName", clientSpecificObject.GetName()),
                                            new XAttribute("AdditionalObjectConnectedClientId", handleClientSpecificObjectsService.ClientID)));

                        stream.WriteTo(xw);
                    }
                }
            }
            // For instance DBs, the data for the know-how protection DB is written only when both
            // salt and IV are present. Salt and IV are Base64 encoded, and the ident XML for
            // online use follows the element.
            if (Kind == BlockKind.DataBlockInstance) // Export data for decryption of KHP-DB
            {
                var info = ProtectionInfo.CreateFromBlock(this);
                var origVersion = info.Version;
                var origSalt = info.Salt;
                var origIv = info.IvValue;
                if (origSalt != null && origIv != null)
                {
                    new XElement("SystemKnowHowProtectionData",
                            new XAttribute("ExpandoAttributeVersionId", origVersion.ToString()),
                            new XAttribute("ExpandoAttributeSalt", Convert.ToBase64String(origSalt)),
                            new XAttribute("ExpandoAttributeIv", Convert.ToBase64String(origIv)),
                            new XAttribute("KHP_BLOCK_MODEL_VERSION", GetExpandoBlockAttribute("KHP_BLOCK_MODEL_VERSION")))
                    .WriteTo(xw);

                    IdentManager.XmlExportImport.GetXmlForIdentsOnline(xw);
                }
            }

            // Every data export/import component found by GetPlcDataExportImportDlc may append its
            // own data for this block at the end.
            this.GetPlcDataExportImportDlc().ForEach(t => t.ExportAdditonalDataFor(CoreObject, xw));
        }
    }

    /// <summary>
    /// Exports the Comments of a block in an xml writer
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    protected void ExportComment(XmlWriter xw)
    {
        // A missing comment object counts as empty, and an empty comment writes nothing. The
        // writer is checked for null only when there is text to write.
        string comment = GeneralBlockSourceData.Comment?.Text;

        if (!string.IsNullOrEmpty(comment))
        {
            if (xw == null)
            {
                throw new ArgumentNullException("xw");
            }

            xw.WriteStartElement("Comments");

            xw.WriteStartElement("Comment");

            // The comment is always written under the culture name "en-us" as a single entry,
            // whatever cultures the block holds.
            xw.WriteAttributeString("CultureName", "en-us");
            xw.WriteValue(comment);

            xw.WriteEndElement();

            xw.WriteEndElement();
        }
    }

    /// <summary>
    /// Import the <see cref="SubtypeLibraryDB"/> information from the xmlReader
    /// </summary>
    /// <param name="reader">The <see cref="XmlReader"/>.</param>
    /// <param name="flags">The <see cref="ImportFlags"/> in use.</param>
    public void ImportInstanceDB(XmlReader reader, ImportFlags flags)
    {
        //Import is only allowed in ECPLInstructionData
        if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml && !CoreObject.GetParent().GetObjectType().IsTypeOf(IECPLInstructionData.FullName))
        {
            throw new BlockLogicException("InstanceDB node is only allowed in instructions.");
        }

        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        // Subtype and CreationLanguage are copied into expando attributes only when present and
        // non-empty.
        if (reader.MoveToAttribute("Subtype") && !string.IsNullOrEmpty(reader.Value))
        {
            SetExpandoBlockAttribute("LibraryDBSubtype", reader.Value);
        }
        if (reader.MoveToAttribute("CreationLanguage") && !string.IsNullOrEmpty(reader.Value))
        {
            SetExpandoBlockAttribute("LibraryDBCreationLanguage", reader.Value);
        }
        // SystemBlockFolderName must be present or the import throws. An empty value is accepted
        // and simply stores nothing.
        if (reader.MoveToAttribute("SystemBlockFolderName"))
        {
            if (!string.IsNullOrEmpty(reader.Value))
            {
                SetExpandoBlockAttribute("LibraryDBSystemBlockFolder", reader.Value);
            }
        }
        else
        {
            throw new BlockLogicException("attribute SystemBlockFolderName in InstanceDB node is missing.");
        }
    }

    /// <summary>
    /// Exports the header contents of a code block in an xml writer.
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected virtual void ExportHeader(XmlWriter xw, ExportFlags flags)
    {
        if (xw == null)
        {
            throw new ArgumentNullException("xw");
        }

        ICoreAttributes coreAttributes = CoreAttributes;
        IGeneralBlockSourceData generalBlockSourceData = GeneralBlockSourceData;

        //Store block header infos
        xw.WriteAttributeString("Type", Blocktype.AsString());
        xw.WriteAttributeString("Subtype", Subtype);

        xw.WriteAttributeString("Number", generalBlockSourceData.Number.ToString());
        xw.WriteAttributeString("AutoNumber", generalBlockSourceData.AutoNumber.ToString());

        ExportSignatureMode(xw, flags);
        var language = generalBlockSourceData.BlockLanguage;
        // The block language is written as its integer value; ImportHeader reads it back with
        // Convert.ToInt32.
        xw.WriteAttributeString("Language", ((int)language).ToString());

        var timeStamps = TimestampData;
        // All timestamps are written in UTC XML format.
        xw.WriteAttributeString("InterfaceModified", XmlConvert.ToString(timeStamps.InterfaceModified, XmlDateTimeSerializationMode.Utc));
        xw.WriteAttributeString("ParameterModified", XmlConvert.ToString(timeStamps.ParameterModified, XmlDateTimeSerializationMode.Utc));
        xw.WriteAttributeString("StructureModified", XmlConvert.ToString(timeStamps.StructureModified, XmlDateTimeSerializationMode.Utc));
        xw.WriteAttributeString("CodeModified", XmlConvert.ToString(timeStamps.CodeModified, XmlDateTimeSerializationMode.Utc));
        xw.WriteAttributeString("OMSpTypeModified", XmlConvert.ToString(timeStamps.OMSpTypeModified, XmlDateTimeSerializationMode.Utc));

        xw.WriteAttributeString("Know_How_Protection", coreAttributes.Protection.ToString());
        // ProtectionVersionId is written only for CompileRuntime protection, taken from the
        // block's expando attribute.
        if (CoreAttributes.Protection == ProtectionMode.CompileRuntime)
        {
            xw.WriteAttributeString("ProtectionVersionId", GetExpandoBlockAttribute("ProtectionVersionId").ToString());
        }
        xw.WriteAttributeString("Password", coreAttributes.Password);

        // The stored flag means "not multi-instance", so it is negated and written lowercase.
        // Example: NotMultiinstance false becomes "true".
        xw.WriteAttributeString("MultiInstanceCapability", (!GetBlockAttribute(BlockAttribute.NotMultiinstance)).ToString().ToLowerInvariant());

        xw.WriteAttributeString("IECCheck", GetBlockAttribute(BlockAttribute.IECCheck).ToString());


        if (Blocktype == BlockClass.OBJ)
        {
            // Only organization blocks carry the OB interface type.
            xw.WriteAttributeString("OBInterfaceType", OBInfoData.OBInterfaceKind.AsString());
        }

        xw.WriteAttributeString("LowLatency", generalBlockSourceData.ResourceHandling.HasFlag(ResourceType.RunAsLowlatency).ToString());

        xw.WriteAttributeString("CopyProtectionSerialNumber", CopyProtectionSerialNumber);

        if (PLC.IsClassicPLC)
        {
            // Library conformance is exported as an integer, and only for classic PLCs;
            // ImportHeader restores it under the same condition.
            xw.WriteAttributeString("LibraryConformance", ((int)LibraryConformanceProvider.LibraryConformance).ToString());
        }
    }

    /// <summary>
    /// Serial number used for copy protection; empty by default.
    /// </summary>
    protected virtual string CopyProtectionSerialNumber { get { return string.Empty; } set { } }

    /// <summary>
    /// Exports the header contents of a code block in an xml writer in Library xml format.
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected virtual void ExportLibraryHeader(XmlWriter xw, ExportFlags flags)
    {
        if (xw == null)
        {
            throw new ArgumentNullException("xw");
        }

        //Store basic header information
        xw.WriteAttributeString("Type", Blocktype.AsString());
        xw.WriteAttributeString("SubType", Subtype);

        xw.WriteAttributeString("Number", Number.ToString());
        xw.WriteAttributeString("Language", ((int)Language).ToString());

        // Derived classes may add timestamps through this hook; it writes nothing here.
        ExportLibaryHeaderTimestamps(xw, flags);

        xw.WriteAttributeString("IECCheck", GetBlockAttribute(BlockAttribute.IECCheck).ToString().ToLowerInvariant());
        xw.WriteAttributeString("OnlySymbolicAccess", OnlySymbolicAccess.ToString().ToLowerInvariant());
        xw.WriteAttributeString("MultiInstanceCapability", (!GetBlockAttribute(BlockAttribute.NotMultiinstance)).ToString().ToLowerInvariant());


        if (Blocktype == BlockClass.OBJ)
        {
            xw.WriteAttributeString("OBInterfaceType", OBInfoData.OBInterfaceKind.AsString());
        }
    }

    /// <summary>
    /// Additional export of library header timestamps.
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected virtual void ExportLibaryHeaderTimestamps(XmlWriter xw, ExportFlags flags)
    {
    }

    /// <summary>
    /// Exports the compile units of a code block in a xml writer. 
    /// </summary>
    /// <param name="xw">The Xml writer to export to.</param>
    /// <param name="flags">The default export flags.</param>
    protected virtual void ExportCompileUnits(XmlWriter xw, ExportFlags flags)
    {
        // Know-how protected blocks export no compile units, except for instance DBs.
        if (IsKnowHowProtected && Kind != BlockKind.DataBlockInstance)
        {
            return;
        }
        if (xw == null)
        {
            throw new ArgumentNullException("xw");
        }

        foreach (ICompileUnitInternal cu in CompileUnits)
        {
            xw.WriteStartElement("CompileUnit");
            xw.WriteAttributeString("Lang", cu.ProgrammingLanguage.ToString());

            // In Library mode, title and comment go into attributes. In other modes they are
            // written as per-culture Titles and Comments elements after the external XML, the
            // order ImportCompileUnit expects.
            if (flags == ExportFlags.Library)
            {
                //Title has no ExpandoAttribute
                xw.WriteAttributeString("Title", cu.Title);
                //Comment has no ExpandoAttribute
                xw.WriteAttributeString("Comment", cu.Comment);
            }

            xw.WriteAttributeString("ProgrammingContext", cu.ProgrammingContext);
            //Ref-IDs is set after block import
            xw.WriteAttributeString("RefId", cu.RefID.ToString());

            //Know-How-Protection is new in V14 XML import number 0 
            var coreAttributes = cu.CoreObject.GetCoreAttributes();
            // Written as the negation of IsUnprotected, so any protection mode exports "True".
            xw.WriteAttributeString("Know_How_Protection", (!cu.IsUnprotected).ToString());
            xw.WriteAttributeString("Password", coreAttributes.Password);

            // The unit's external XML follows the attributes directly, which matches the import
            // side taking the first non-Titles/Comments child as external data.
            cu.WriteExternalXml(xw);

            if (flags != ExportFlags.Library)
            {
                // The Titles wrapper is left out when all entries are empty, and inside it empty
                // entries are skipped.
                if (cu.TitleDictionary.Any(entry => !string.IsNullOrEmpty(entry.Value)))
                {
                    xw.WriteStartElement("Titles");

                    foreach (var titleData in cu.TitleDictionary)
                    {
                        if (!string.IsNullOrEmpty(titleData.Value))
                        {
                            xw.WriteStartElement("Title");
                            xw.WriteAttribute("CultureName", titleData.Key.ToString());
                            xw.WriteAttribute("Text", titleData.Value);
                            xw.WriteEndElement(); // Title
                        }
                    }

                    xw.WriteEndElement(); // Titles
                }

                // Same rule as for titles: an all-empty dictionary writes no Comments element.
                if (cu.CommentDictionary.Any(entry => !string.IsNullOrEmpty(entry.Value)))
                {
                    xw.WriteStartElement("Comments");

                    foreach (var commentData in cu.CommentDictionary)
                    {
                        if (!string.IsNullOrEmpty(commentData.Value))
                        {
                            xw.WriteStartElement("Comment");
                            xw.WriteAttribute("CultureName", commentData.Key.ToString());
                            xw.WriteAttribute("Text", commentData.Value);
                            xw.WriteEndElement(); // Comment
                        }
                    }

                    xw.WriteEndElement(); // Comments
                }
            }

            xw.WriteEndElement();
        }
    }

    /// <summary>
    /// Imports the <see cref="TEDTNODE"/>
    /// </summary>
    /// <param name="reader">The <see cref="XmlReader"/>.</param>
    internal void XmlImportTEDeclTree(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        // current reader element is "TEDeclTree"
        reader.Read();

        string raw = reader.ReadInnerXml();
        // An empty tree changes nothing. Otherwise the raw XML is stored in the data bag, the
        // interface view is marked textual, and the new-block data bag initializer is run with
        // false.
        if (!raw.IsNullOrEmpty())
        {
            IECPLDataBagAccess.SetAttribute(this, "Siemens.Simatic.PlcLanguages.DeclarationEditor.DeclarationEditorView.DeclarationTreeExpando", raw);
            CoreObject.SetExpandoAttribute("IsCurrentInterfaceViewTextual", true);
            BlockWorkingContext.DlcResolver.Get<INewBlockDataBagInitializer>().Initialize(this, false);
        }
    }

    /// <summary>
    /// Exports the <see cref="TEDTNODE"/>
    /// </summary>
    /// <param name="writer">The <see cref="XmlWriter"/>.</param>
    internal void XmlExportTEDeclTree(XmlWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        // The declaration tree is exported only when the block's interface view is textual and the
        // stored XML is non-empty. It is written raw, unescaped, inside a TEDeclTree element.
        if (Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView(this))
        {
            var xml = IECPLDataBagAccess.GetAttribute(this, "Siemens.Simatic.PlcLanguages.DeclarationEditor.DeclarationEditorView.DeclarationTreeExpando");
            if (!xml.IsNullOrEmpty())
            {
                writer.WriteStartElement("TEDeclTree");
                writer.WriteRaw(xml);
                writer.WriteEndElement();
            }
        }
    }

    protected virtual void ExportLibraryUserType(XmlWriter xw, ExportFlags flags)
    {
        // A user library type is exported as the root object of a user library element. A user
        // library type that lives inside a library is exported through the in-library variant, and
        // any other block writes nothing.
        if (((ILibraryTypeHelperCommonFacade)LibraryTypeHelperFacade.Instance).IsUserLibraryType(CoreObject))
        {
            ((ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypeHelperFacade.Instance).ExportLibraryTypeInformation(ExportMode.UserLibraryElementRootObject, CoreObject, xw);
        }
        else if (((ILibraryTypeHelperCommonFacade)LibraryTypeHelperFacade.Instance).IsUserLibraryTypeInLibrary(CoreObject))
        {
            ((ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypeHelperFacade.Instance).ExportLibraryTypeInformationInLibrary(CoreObject, xw);
        }
    }

    /// <summary>
    /// Exports the running information stored in the code block in a xml writer.       
    /// </summary>
    /// <param name="xw">The <see cref="XmlWriter"/>.</param>
    /// <param name="flags">The <see cref="ExportFlags"/> in use.</param>
    protected virtual void ExportLoadableBinary(XmlWriter xw, ExportFlags flags)
    {
    }

    /// <summary>
    /// Gets the plc data export import dlc.
    /// </summary>
    /// <returns>An enumeration of plc data export import dlcs</returns>
    protected IEnumerable<VelvoTroDataExportImport> GetPlcDataExportImportDlc()
    {
        // A new list is built on every call. It holds each data export/import component whose
        // metadata lists the interface id and that loads successfully.
        var resultItems = new List<VelvoTroDataExportImport>();
        var exportFilter = new DlcLoadFilter {InterfaceIds = new[] {typeof (VelvoTroDataExportImport).FullName}};
        foreach (var metaInfo in BlockWorkingContext.DlcManager.FindDlcMetaInfos(exportFilter))
        {
            try
            {
                var dataExportImport = DlcLocater.TryLoadDlc<VelvoTroDataExportImport>(metaInfo.ServiceId);
                if (dataExportImport != null)
                {
                    resultItems.Add(dataExportImport);
                }
            }
            catch (DlcManagerInitException)
            {
                // ignored
            }
        }

        return resultItems;
    }
    #region ICoreHook

    /// <summary>
    /// Exports extra xml sections resulting from expando attributes.
    /// </summary>
    /// <param name="xw">The xmlwriter</param>
    /// <param name="flags">The exportflags</param>
    void ITestInspectionCodeBlock.ExportClientExtensionData(XmlWriter xw, ExportFlags flags)
    {
        ExportClientExtensionData(xw, flags);
    }

    private void ExportClientExtensionData(XmlWriter xw, ExportFlags flags)
    {
        // The count and the numbered blobs are the expando attributes written by
        // ImportClientExtensionData under ToolData. Without a count nothing is exported.
        object extCountObj = GetExpandoBlockAttribute("ClientExtensionData_Count");
        if (extCountObj != null)
        {
            int extCount = (int)extCountObj;

            for (int i = 0; i < extCount; i++)
            {
                CoreXmlBlob blob = GetExpandoBlockAttribute("ClientExtensionData_" + i) as CoreXmlBlob;
                // An index whose expando is not a CoreXmlBlob is skipped without stopping the
                // loop.
                if (blob != null)
                {
                    var xmlReader = blob.GetXmlReader();

                    // In Library mode the node is copied with the reader's default whitespace
                    // handling. Otherwise only significant whitespace is kept so that the stored
                    // data is reproduced without extra whitespace.
                    if ((flags & ExportFlags.Library) == ExportFlags.Library)
                    {
                        xw.WriteNode(xmlReader, true);
                    }
                    else
                    {
                        //Do not add any whitespaces while exporting this binary data
                        xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
                        xw.WriteNode(xmlReader, true);
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Imports the comments of a block from an xml reader.
    /// </summary>
    /// <param name="reader">The <see cref="System.Xml.XmlReader"/> to import from.</param>
    public void ImportComments(XmlReader reader)
    {
        // Accepts two forms. The first is a Comments wrapper whose Comment children are imported,
        // with the reader stepping past the closing tag.
        if ((XmlNodeType.Element == reader.NodeType) && ("Comments" == reader.Name))
        {
            while ((XmlNodeType.EndElement != reader.NodeType) || !("Comments" == reader.Name))
            {
                if ("Comment" == reader.Name)
                {
                    ImportComment(reader);
                }
                reader.Read();
            }
            reader.Read();
        }

        // The second form is a run of bare Comment siblings. Each is passed to ImportComment until
        // a node with another name is reached.
        if ((XmlNodeType.Element == reader.NodeType) && ("Comment" == reader.Name))
        {
            while ("Comment" == reader.Name)
            {
                ImportComment(reader);
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Imports all contents of a block from an xml reader (which is of an exported file). 
    /// </summary>
    /// <param name="reader">The <see cref="XmlReader"/> to import from.</param>
    /// <param name="flags">Flags for import. Definition data is always imported, code data may be imported depending on this flag.</param>
    /// <param name="version">xml version string to define the schema version of the import source</param>
    /// <param name="schemaValid">flag if the xml is schema valid and contained legacy code, which could be resolved </param>
    /// <param name="log">Contain the ObjectFrame information in case of create of library</param>
    protected void BaseImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        String exportVersion;
        Version xmlExportFileVersion = null;

        // Records whether an InstanceDB node preceded the header. A plain XML import of a function
        // block or system function block without it is rejected after the header is read.
        bool neverpresent = false;
        if (XmlNodeType.Element == reader.NodeType
            && reader.Name == "InstanceDB")
        {
            ImportInstanceDB(reader, flags);
            neverpresent = true; // the InstanceDB node was found
            reader.Read();
        }

        // Don't import comments if there is not schema validation. At the moment we don't want to perform
        // schema validation if blocks are imported via copy&paste or otherwise. Comments at this place only
        // occur in old V11 exports which are not schema valid.
        if ((flags & ImportFlags.PlainXml) != ImportFlags.PlainXml)
        {
            if ((XmlNodeType.Element == reader.NodeType) && ("Titles" == reader.Name))
            {
                // Titles go into the core Comment attribute. A category object is fetched or
                // created before the first culture value is set, and the whole text is assigned
                // back after the closing tag.
                var cpuTitle = CoreAttributes.Comment;
                while ((XmlNodeType.EndElement != reader.NodeType) || !("Titles" == reader.Name))
                {
                    if ("Title" == reader.Name)
                    {
                        var cpuCategoryObject = cpuTitle.GetCategory(CoreObject);
                        if (cpuCategoryObject == null)
                        {
                            cpuCategoryObject = CoreObject.Context.GetOrCreateCategory(false);
                            cpuTitle.UseCategory(cpuCategoryObject);
                        }
                        cpuTitle[new CultureInfo(reader.GetAttribute("CultureName"))] = reader.GetAttribute("Text");
                    }

                    reader.Read();
                }
                reader.Read();
                CoreAttributes.Comment = cpuTitle;
            }

            if ((XmlNodeType.Element == reader.NodeType) && ("Comments" == reader.Name))
            {
                // A new categorized text replaces any existing block comment. Each culture met is
                // registered as used in the culture manager, even when its Text is empty.
                GeneralBlockSourceData.Comment = CoreObject.CreateCategorizedCoreText(true);
                var cultureManager = CommentUtilities.GetCultureManager(CoreObject.Context);
                while ((XmlNodeType.EndElement != reader.NodeType) || !("Comments" == reader.Name))
                {
                    if ("Comment" == reader.Name)
                    {
                        CultureInfo culture = new CultureInfo(reader.GetAttribute("CultureName"));
                        if (!cultureManager.IsUsedCulture(culture))
                        {
                            cultureManager.AddUsedCulture(culture);
                        }
                        if (!string.IsNullOrEmpty(reader.GetAttribute("Text")))
                        {
                            GeneralBlockSourceData.Comment[new CultureInfo(reader.GetAttribute("CultureName"))] =
                                reader.GetAttribute("Text");
                        }
                    }
                    reader.Read();
                }
                reader.Read();
            }
        }

        if (XmlNodeType.Element == reader.NodeType && "ExportVersion" == reader.Name)
        {
            exportVersion = reader.ReadElementContentAsString();

            String assemblyVersion;
            // A scratch import checks the export version against the running assembly and throws
            // when they do not fit. A non-empty version is also converted for
            // PostOperationsAfterImportXml.
            if (flags == ImportFlags.Scratch && !ValidateAssemblyVersion(exportVersion, out assemblyVersion))
            {
                throw new InvalidOperationException(String.Format("XML file with version {0} can't be imported "
                + "with assembly version {1}.", exportVersion, assemblyVersion));
            }
            if (string.IsNullOrEmpty(exportVersion) == false)
            {
                xmlExportFileVersion = exportVersion.TransformXmlExportVersion();
            }
        }
        else
        {
            String assemblyVersion;
            // A scratch import without any ExportVersion element is also validated, using an empty
            // version string.
            if (flags == ImportFlags.Scratch && !ValidateAssemblyVersion("", out assemblyVersion))
            {
                throw new InvalidOperationException(String.Format("XML files without export version can "
                + "only be imported with V11.0 increment 6. Current is {0}", assemblyVersion));
            }
        }

        if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml)
        {
            // Plain XML carries its comments after the export version and reads them with
            // ImportComments. The Titles/Comments branch above is skipped for it.
            ImportComments(reader);
        }

        if (XmlNodeType.Element == reader.NodeType && reader.Name == "HEADER")
        {
            ImportHeader(reader, flags);
            // The InstanceDB check runs only for plain XML and only after the header has set the
            // block type.
            if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml && !neverpresent) // only give exception if never present
            {
                if (Blocktype == BlockClass.FunctionBlock || Blocktype == BlockClass.SysFunctionBlock)
                {
                    throw new BlockLogicException("InstanceDB node is mandatory for FBs and SFBs, but is missing.");
                }
            }
            reader.Read();
        }

        if (XmlNodeType.Element == reader.NodeType && reader.Name == "EXTENDED_HEADER")
        {
            Header.ImportExtendedHeader(reader, flags);
        }

        // Interface, declaration tree, compile units, additional data, settings, extension data,
        // loadables and archive are all read under one guarded ident manager registration and one
        // ident transaction.
        using (IdentManager.Register(IdentManagerRegisterMode.Guarded))
        using (IdentManager.OpenTransaction())
        {
            if (XmlNodeType.Element == reader.NodeType && reader.Name == "Interface")
            {
                // Each section is read through a subtree reader. The Read after it moves the outer
                // reader past the section to its next sibling.
                XmlImportBlockInterface(reader.ReadSubtree(), flags, version, schemaValid, log);
                reader.Read();
            }

            // TEDTNODE infos

            if (XmlNodeType.Element == reader.NodeType && "TEDeclTree" == reader.Name)
            {
                XmlImportTEDeclTree(reader.ReadSubtree());
                reader.Read();
            }

            if (XmlNodeType.Element == reader.NodeType && reader.Name == "CompileUnit")
            {
                // ImportCompileUnits consumes all consecutive CompileUnit elements.
                ImportCompileUnits(reader, flags);
            }

            if (XmlNodeType.Element == reader.NodeType && "AdditionalData" == reader.Name)
            {
                ImportAdditionalData(reader, flags);
                reader.Read();
            }

            // In V16 we introduce this xml-node for all compiler settings
            if (XmlNodeType.Element == reader.NodeType && reader.Name == "CompilerSettings")
            {
                // ImportCompilerSettings consumes the element with ReadElementContentAsString, so
                // no extra Read follows it here.
                ImportCompilerSettings(reader, flags);
            }

            if (XmlNodeType.Element == reader.NodeType && "ClientExtensionData" == reader.Name)
            {
                // ImportClientExtensionData reads its own way past all consecutive
                // ClientExtensionData nodes.
                ImportClientExtensionData(reader, flags);
            }

            if (XmlNodeType.Element == reader.NodeType && "LoadableBinary" == reader.Name)
            {
                ImportLoadableBinary(reader, flags);
                reader.Read();
            }



            if (XmlNodeType.Element == reader.NodeType && "LoadableBinary" == reader.Name)
            {
                ImportLoadableBinary(reader, flags);
                reader.Read();
            }

            // backwards compatibility for the name of loadable sections
            if (XmlNodeType.Element == reader.NodeType && "Loadables" == reader.Name)
            {
                // Loadables is accepted as an older element name and imported the same way as
                // LoadableBinary.
                ImportLoadableBinary(reader, flags);
                reader.Read();
            }

            if (XmlNodeType.Element == reader.NodeType && "Archive" == reader.Name)
            {
                // The archive written by BaseExportLibraryArchiveXML is not imported. The reader
                // just reads forward to the closing Archive tag and then steps past it.
                while (XmlNodeType.EndElement != reader.NodeType || !("Archive" == reader.Name))
                {
                    reader.Read();
                }
                // finish Archive Element
                reader.Read();
            }

            // Ignore ToolExtensionData  
            if (XmlNodeType.Element == reader.NodeType && "ToolExtensionData" == reader.Name)
            {
                // ToolExtensionData is skipped as a whole, including its children.
                reader.Skip();
            }
        }
        // Post-import operations and postponed OB event data run after the ident registration and
        // transaction have been closed.
        PostOperationsAfterImportXml(flags, xmlExportFileVersion);

        ApplyPostponedAdditionalData();
    }

    /// <summary>
    /// If well known and missing attributes are available as expando attributes from early exports, they are
    /// applied directly into the respective object frame attributes
    /// </summary>
    private void ApplyPostponedAdditionalData()
    {
        // Without an OB event manager nothing is applied. LanguageServiceCreatorCodeBlock creates
        // one only for OBs on Plus PLCs.
        var eventManager = this.GetLanguageService<IOBEventManager>();
        if (eventManager == null)
        {
            return;
        }

        var events = eventManager.GetEvents(CoreObject);
        // Only the first event of the block receives the imported values. When there is no event,
        // or it has no event attribute set, the expando attributes stay in place.
        if (events.Count > 0)
        {
            var attributeSet = events[0].GetAttributeSet<IOrganizationBlockEventDataAttributes>(false);
            if (attributeSet == null)
            {
                return;
            }

            // Each stored value follows the same steps: parse, assign only if parsing succeeds,
            // then remove the expando. Example: a Priority expando of "abc" leaves Priority
            // unchanged but is still removed.
            if (ExpandoInformation.HasAttribute("ImportedEventValueEnableActual"))
            {
                int value;
                if (int.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValueEnableActual"), out value))
                {
                    attributeSet.EnableActual = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueEnableActual");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValueEnableInitial"))
            {
                int value;
                if (int.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValueEnableInitial"), out value))
                {
                    attributeSet.EnableInitial = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueEnableInitial");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValueEventClassNumber"))
            {
                // The event class number is parsed as a byte, so a value such as "300" fails to
                // parse and is dropped.
                byte value;
                if (byte.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValueEventClassNumber"), out value))
                {
                    attributeSet.EventClassNumber = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueEventClassNumber");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValueEventNumber"))
            {
                uint value;
                if (uint.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValueEventNumber"), out value))
                {
                    attributeSet.EventNumber = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueEventNumber");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValueLastModified"))
            {
                // Unlike the numeric values, a malformed LastModified throws, and because the
                // throw comes first its expando is not removed.
                try
                {
                    attributeSet.LastModified = XmlConvert.ToDateTime(ExpandoInformation.GetAttribute<string>("ImportedEventValueLastModified"),
                                                                        XmlDateTimeSerializationMode.Utc);
                }
                catch (FormatException)
                {
                    throw new BlockLogicException("The LastModified timestamp of event data is in wrong format.");
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueLastModified");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValueMaxBufferedEvents"))
            {
                int value;
                if (int.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValueMaxBufferedEvents"), out value))
                {
                    attributeSet.MaxBufferedEvents = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueMaxBufferedEvents");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValuePriority"))
            {
                int value;
                if (int.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValuePriority"), out value))
                {
                    attributeSet.Priority = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValuePriority");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValueReactionWithoutOb"))
            {
                int value;
                if (int.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValueReactionWithoutOb"), out value))
                {
                    attributeSet.ReactionWithoutOb = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueReactionWithoutOb");
            }

            if (ExpandoInformation.HasAttribute("ImportedEventValueThreshold"))
            {
                int value;
                if (int.TryParse(ExpandoInformation.GetAttribute<string>("ImportedEventValueThreshold"), out value))
                {
                    attributeSet.Threshold = value;
                }
                ExpandoInformation.RemoveAttribute("ImportedEventValueThreshold");
            }
        }
    }

    /// <summary>
    /// Imports the header.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="flags">The flags.</param>
    protected virtual void ImportHeader(XmlReader reader, ImportFlags flags)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        ICoreAttributes coreAttributes = ICoreAttributes;

        // The type is parsed by enum name, and the core subtype is first set to the type's string
        // form. ImportSubtype then runs so it can replace that default.
        if (reader.MoveToAttribute("Type"))
        {
            SetBlockType((BlockClass)Enum.Parse(typeof(BlockClass), reader.Value));
            coreAttributes.Subtype = Blocktype.AsString();
        }

        // import subtype AFTER type
        ImportSubtype(reader, flags);

        if (reader.MoveToAttribute("Number"))
        {
            // The number is parsed as base 10.
            Number = Convert.ToInt32(reader.Value, 10);
        }

        // An explicit true AutoNumber also sets the PreferablyRenumbered expando. When the
        // attribute is missing, plain XML defaults to automatic numbering and other imports to
        // fixed numbering.
        if (reader.MoveToAttribute("AutoNumber"))
        {
            AutoNumber = Convert.ToBoolean(reader.Value);
            if (AutoNumber)
            {
                SetExpandoBlockAttribute("PreferablyRenumbered", true);
            }
        }
        else
        {
            if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml)
            {
                AutoNumber = true;
            }
            else
            {
                AutoNumber = false;
            }
        }

        ImportSignatureMode(reader, flags);

        if (reader.MoveToAttribute("Language"))
        {
            // The language is stored as an integer cast to the enum. The make utilities are told
            // which language is responsible for diagnostic blocks.
            ProgrammingLanguage language = (ProgrammingLanguage)Convert.ToInt32(reader.Value);
            GeneralBlockSourceData.BlockLanguage = language;

            // set information to compilate diagnostic blocks
            MakeUtilities.SetMakeResponsibleOfPDiagBlocks(this, language.ToBlockHandlingLanguage());
        }
        else
        {
            // Plain XML without a language falls back to Ladder for diagnostic blocks and STL for
            // everything else. Other imports leave the language unchanged.
            if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml)
            {
                GeneralBlockSourceData.BlockLanguage = GeneralBlockSourceData.TargetGroup == Siemens.Welrator.Lang.Model.Blocks.TargetGroup.DiagBlock
                    ? ProgrammingLanguage.Ladder
                    : ProgrammingLanguage.STL;
            }
        }
        ImportTimestamps(reader, flags);

        ProtectionMode kreta;

        bool isOnlineProtected;
        // Both attribute spellings are accepted. A boolean value decides protection directly and
        // leaves the mode at CompileRuntime. A mode name is parsed, and CompileRuntime, Readonly
        // or Runtime count as protected. An empty or failed value counts as unprotected.
        if (reader.MoveToAttribute("Know_How_Protection") || reader.MoveToAttribute("KnowHowProtection"))
        {
            kreta = ProtectionMode.CompileRuntime;
            if (!bool.TryParse(reader.Value, out isOnlineProtected)) // is not a bool
            {
                // is a protection mode name
                if (!string.IsNullOrEmpty(reader.Value))
                {
                    kreta = (ProtectionMode)Enum.Parse(typeof(ProtectionMode), reader.Value);
                    switch (kreta)
                    {
                        case ProtectionMode.CompileRuntime:
                        case ProtectionMode.Readonly:
                        case ProtectionMode.Runtime:
                            isOnlineProtected = true;
                            break;
                    }
                }
            }
            // Protected plain XML is imported as Readonly. A protected CompileRuntime block in any
            // other import throws. Examples: "True" in a non-plain import throws, "Readonly" stays
            // Readonly, "False" becomes Unprotected.
            if (isOnlineProtected)
            {
                if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml)
                {
                    kreta = ProtectionMode.Readonly;
                }
                else if (kreta == ProtectionMode.CompileRuntime)
                {
                    throw new InvalidDataException(
                        "User import of protected blocks is not supported");
                }
            }
            else
            {
                kreta = ProtectionMode.Unprotected;
            }
            SetProtection(kreta);
        }
        ProtectionMode protectionMode;
        // ProtectionVersionId is stored as a base-10 integer expando, which ExportHeader writes
        // back for CompileRuntime blocks.
        if (reader.MoveToAttribute("ProtectionVersionId"))
        {
            SetExpandoBlockAttribute("ProtectionVersionId", Convert.ToInt32(reader.Value, 10));
        }

        // PBKCapability is honored only for the text "true", ignoring case. Any other value leaves
        // the attribute untouched.
        if (reader.MoveToAttribute("PBKCapability") && "true".Equals(reader.Value, StringComparison.OrdinalIgnoreCase))
        {
            SetBlockAttribute(BlockAttribute.WillBeStoredInPBK, true);
        }

        // Makes only sense in code blocks but do no harm here
        var obInterfaceType = OBInterfaceKind.Undefined;
        // Diagnostic blocks always get the DiagnosticRepair_Secondary interface, whatever the XML
        // says.
        if (GeneralBlockSourceData.TargetGroup == Siemens.Welrator.Lang.Model.Blocks.TargetGroup.DiagBlock)
        {
            // force DIAGRA interface for diagnostic blocks for all usage contexts
            obInterfaceType = OBInterfaceKind.DiagnosticRepair_Secondary;
        }
        else if (reader.MoveToAttribute("OBInterfaceType") && 0 != reader.Value.Length)
        {
            obInterfaceType = EnumConverter.Parse<OBInterfaceKind>(reader.Value);
        }
        var obInfoData = OBInfoData;
        // When OB info data exists, a parsed interface type is applied. With no type in the XML,
        // the import fails if the block has no interface type yet either.
        if (obInfoData != null)
        {
            if (obInterfaceType != OBInterfaceKind.Undefined)
            {
                obInfoData.SetOBInterfaceType(obInterfaceType);
            }
            else if (obInfoData.OBInterfaceKind == OBInterfaceKind.Undefined)
            {
                throw new InvalidDataException("Empty interface type attribute for organization blocks is not allowed. Please check the XML schema.");
            }
        }

        //Here we can get plain XML from another PLC-Engineering system
        if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml)
        {
            protectionMode = Blocktype == BlockClass.OBJ
                ? ProtectionMode.Unprotected
                : ProtectionMode.Readonly;
            SetProtection(protectionMode);
        }

        if (reader.MoveToAttribute("Password"))
        {
            coreAttributes.Password = reader.Value;
        }

        //Default for type information is false
        if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml)
        {
            SetBlockAttribute(BlockAttribute.IECCheck, false);
        }
        else
        {
            bool defaultIecCheck = SettingsService.GetValue<bool>("Simatic/Lang/Frame/NewBlockDefaults/IecCheck");
            SetBlockAttribute(BlockAttribute.IECCheck, defaultIecCheck);
        }

        if (reader.MoveToAttribute("IECCheck"))
        {
            bool iecCheck;
            if (bool.TryParse(reader.Value, out iecCheck))
            {
                SetBlockAttribute(BlockAttribute.IECCheck, iecCheck);
            }
            else
            {
                throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.IECCheck);
            }
        }

        if (reader.MoveToAttribute("MultiInstanceCapability"))
        {
            // MultiInstanceCapability is applied only when a NotMultiinstance expando already
            // exists. ENO and GRAPH500 blocks are always forced to not multi-instance. Other
            // blocks take the negated value only for plain XML or ToolData imports.
            if (ExpandoInformation.HasAttribute(BlockAttribute.NotMultiinstance.ToString()))
            {
                bool multiInst;
                if (!bool.TryParse(reader.Value, out multiInst))
                {
                    throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.NotMultiinstance);
                }

                if (Language.ToModelLanguage() == ProgrammingLanguage.ENO || Language.ToModelLanguage() == ProgrammingLanguage.GRAPH500)
                {
                    SetBlockAttribute(BlockAttribute.NotMultiinstance, true);
                }
                else
                {
                    if ((((flags & ImportFlags.PlainXml) != 0) || ((flags & ImportFlags.ToolData) == ImportFlags.ToolData)))
                    {
                        SetBlockAttribute(BlockAttribute.NotMultiinstance, !multiInst);
                    }
                }
            }
        }

        if (reader.MoveToAttribute("LowLatency"))
        {
            bool lowlatency;
            // The value is lowercased before parsing. true is rejected on PLCs without jitter
            // reduction support, and any non-boolean text throws.
            if (bool.TryParse(reader.Value.ToLower(CultureInfo.InvariantCulture), out lowlatency))
            {
                if (lowlatency && !IsLowLatencySupported())
                {
                    throw new BlockLogicException("LowLatency: Setting this attribute to true is only allowed on PLCs supporting jitter reduction.");
                }
                LowLatency = lowlatency;
            }
            else
            {
                throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute LowLatency");
            }
        }

        if (reader.MoveToAttribute("CopyProtectionSerialNumber"))
        {
            CopyProtectionSerialNumber = reader.Value;
        }

        //The library conformance is only imported for classic PLCs
        if (PLC.IsClassicPLC && reader.MoveToAttribute("LibraryConformance"))
        {
            // The integer is cast to the conformance state and set through a newly built provider,
            // for classic PLCs only.
            int lc = Convert.ToInt32(reader.Value);
            LibraryConformanceProvider.LibraryConformance = (LibraryConformanceState)lc;
        }
    }

    /// <summary>
    /// Imports compile units.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="flags">The flags.</param>
    protected virtual void ImportCompileUnits(XmlReader reader, ImportFlags flags)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Imports consecutive CompileUnit nodes. The Read after each one moves to the next
        // sibling, and the loop ends at the first node with another name.
        while (reader.Name == "CompileUnit")
        {
            ImportCompileUnit(reader, flags);
            reader.Read();
        }
    }

    /// <summary>
    /// Imports the client extension data.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="flags">The flags.</param>
    void ITestInspectionCodeBlock.ImportClientExtensionData(XmlReader reader, ImportFlags flags)
    {
        ImportClientExtensionData(reader, flags);
    }

    private void ImportClientExtensionData(XmlReader reader, ImportFlags flags)
    {
        int extCount = 0;
        // End tags named ClientExtensionData are passed over by the Read at the bottom of the
        // loop. Only start elements are processed.
        while (reader.Name == "ClientExtensionData")
        {
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                string serviceID = reader.GetAttribute("DLCServiceID");
                // Move our reader to the content of our client extension data,..

                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();

                }

                // The content is read through a subtree reader. Its first Read lands on the
                // element, so ReadInnerXml yields the element's inner XML.
                XmlReader subTreeReader = reader.ReadSubtree();

                // ..fetch the children of our Client extension data.
                subTreeReader.Read();

                // ..and receive the xml content as string.
                string clientDataContent = subTreeReader.ReadInnerXml();

                // create a xml blob out of the raw data
                CoreXmlBlob clientDataBlob = new CoreXmlBlob(clientDataContent);

                // For plain XML or ToolData imports, a DLCServiceID is required and its extension
                // service must load. Otherwise the import throws. The content blob is then passed
                // to that service.
                if ((flags & ImportFlags.PlainXml) == ImportFlags.PlainXml
                    || (flags & ImportFlags.ToolData) == ImportFlags.ToolData)
                {
                    if (serviceID == null)
                    {
                        throw new BlockLogicException("DLCServiceID is null !");
                    }
                    ILibraryElementExtService elementService = DlcLocater.TryLoadDlc<ILibraryElementExtService>(serviceID);

                    if (elementService == null)
                    {
                        throw new BlockLogicException("Error loading ILibraryElementExtService for DLCServiceID '" + serviceID + "' !");
                    }

                    // we delegate the handling for the individual nodes to the client code
                    elementService.HandleClientExtensionData(CoreObject, clientDataBlob);
                }

                //Keep the data as expando attribute for a later export
                if (!string.IsNullOrEmpty(clientDataContent) && ((flags & ImportFlags.ToolData) == ImportFlags.ToolData))
                {
                    var extData = new CoreXmlBlob("<ClientExtensionData DLCServiceID='" + serviceID + "'>" + clientDataContent + "</ClientExtensionData>");
                    SetExpandoBlockAttribute("ClientExtensionData_" + extCount++, extData);
                }
            }
            reader.Read();
        }

        // The count is always stored, even when it is zero. Example: three entries under ToolData
        // give ClientExtensionData_0 to _2 and a count of 3, while a plain XML import stores a
        // count of 0.
        SetExpandoBlockAttribute("ClientExtensionData_Count", extCount);
    }

    /// <summary>
    /// Imports compiler settings from the XML
    /// </summary>
    /// <param name="reader">The XmlReader</param>
    /// <param name="flags">Extra flags for import</param>
    protected void ImportCompilerSettings(XmlReader reader, ImportFlags flags)
    {
        // ReadElementContentAsString consumes the whole element, so the caller does not need
        // another Read.
        string settings = reader.ReadElementContentAsString();

        if (settings == null)
        {
            return;
        }

        // The settings are stored only for scratch imports or when the flags value has bit 8 set,
        // and only when the compiler settings are a CompilerSettingsContainer.
        if ((flags == ImportFlags.Scratch) || ((8 & (int)flags) == 8))
        {
            (GetCompilerSettings() as CompilerSettingsContainer)?.Store(settings);
        }
    }

    /// <summary>
    /// Imports block specific data for loadable binary exchange.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="flags">The flags.</param>
    protected virtual void ImportLoadableBinary(XmlReader reader, ImportFlags flags)
    {
    }

    /// <summary>
    /// Allows reading additional attributes found in the new export format for safety (e.g. ResourceHandling).
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="flags"></param>
    protected virtual void ImportAdditionalData(XmlReader reader, ImportFlags flags)
    {
        // Only function blocks and data blocks read these attributes. They are the counterparts of
        // the two attributes written by ExportAdditionalData.
        if (Blocktype == BlockClass.FunctionBlock || Blocktype == BlockClass.DataBlock)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            var enableVariableReadbackString = reader["EnableVariableReadback"];
            // Empty or missing values leave the existing expando attributes unchanged.
            if (!string.IsNullOrEmpty(enableVariableReadbackString))
            {
                SetExpandoBlockAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback", enableVariableReadbackString);
            }

            var blockAppearanceString = reader["BlockAppearance"];
            if (!string.IsNullOrEmpty(blockAppearanceString))
            {
                SetExpandoBlockAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance", blockAppearanceString);
            }
        }
    }
    #region ICoreHook
    protected override void SetValueWithoutCommand(string attribute, object newValue)
    {
        // Null values are ignored for every attribute, including those the base class would
        // handle.
        if (newValue == null)
        {
            return;
        }

        switch (attribute)
        {
            case "IecCheck":
                // A bool is used directly and a string is parsed with bool.Parse. Any other type
                // returns without invalidating the fingerprint. A string that is not "true" or
                // "false" in any case throws from bool.Parse.
                if (newValue is bool)
                {
                    bool iecValue = (bool)newValue;
                    SetBlockAttribute(BlockAttribute.IECCheck, iecValue);
                }
                else if (newValue is string)
                {
                    bool iecValue = bool.Parse((string)newValue);
                    SetBlockAttribute(BlockAttribute.IECCheck, iecValue);
                }
                else
                {
                    return;
                }
                CoreObject.InvalidateFingerprint(FingerprintId.General);
                break;
            case "Password":
                // Know-how protection toggles with the current mode: a CompileRuntime block is
                // unprotected using the given SecureString, an unprotected block is protected.
                // Other modes are left alone, but the fingerprint and the instance DBs are still
                // updated.
                var kreta = CoreAttributes.Protection;
                if (kreta == ProtectionMode.CompileRuntime)
                {
                    DisableKnowHowProtection((SecureString)newValue, true);
                }
                else if (kreta == ProtectionMode.Unprotected)
                {
                    EnableKnowHowProtection((SecureString)newValue);
                }

                CoreObject.InvalidateFingerprint(FingerprintId.General);

                // Attributes which have impact on instruction db's feature attributes
                this.InstanceDBs.ForEach(dataBlock =>
                    ((IIECPLObject)dataBlock).BuildInfo.SetMakeBody(false));
                break;

            default:
                base.SetValueWithoutCommand(attribute, newValue);
                break;
        }
    }

    /// <summary>
    /// Does nothing here; derived classes can override it to react before a move.
    /// </summary>
    public virtual void OnMoving(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext)
    {
    }

    /// <summary>
    /// Does nothing here; derived classes can override it to react to a move.
    /// </summary>
    public virtual void OnMove(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext)
    {
    }
    #endregion

    #region IBrowsable
    IBrowsableTypeInfo IBrowsable.GetBrowsableType()
    {
        // A new type info object over the core object is created on every call.
        return new CodeBlockBrowsableTypeInfo(this.CoreObject);
    }

    public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes,
        BrowsableCollectionBehavior collectionBehavior)
    {
        if (relationNames == null)
        {
            throw new ArgumentNullException("relationNames");
        }

        // Only the first relation name is checked. Supervisions return an empty collection on
        // classic PLCs. On other PLCs each block type supervision from the supervision manager is
        // wrapped in its own object.
        if (relationNames[0] == "PlcLanguages.BlockLogic.Supervisions")
        {
            var res = new BrowsableCollection(collectionBehavior);
            //No supervisions for classic
            if (PLC.IsClassicPLC)
            {
                return res;
            }
            var serviceObject = DlcLocater.LoadDlc<ISupervisionManager>("Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionManager");
            foreach (var s in serviceObject.GetBlockTypeSupervisionsForBlock(CoreObject))
            {
                res.Add(new SupervisionBLMO(s, this.CoreObject));
            }
            return res;
        }

        //Using the default IBrowsable implementation (Fallback)
        return ((IBrowsable)CoreObject).GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
    }

    /// <summary>
    /// Gets a value indicating if instance is deleted.
    /// </summary>
    /// <value><c>true</c> if this instance is deleted; otherwise, <c>false</c>.</value>
    bool IBrowsable.IsDeleted
    {
        // A missing core object counts as deleted, so browsing callers do not need a separate null
        // check.
        get { return ((CoreObject == null) || (CoreObject.IsDeleted)); }
    }

    /// <summary>
    /// Gets a value indicating if instance is link.
    /// </summary>
    /// <value><c>true</c> if this instance is link; otherwise, <c>false</c>.</value>
    bool IBrowsable.IsLink
    {
        // Forwarded to the core object's browsing implementation.
        get { return ((IBrowsable)CoreObject).IsLink; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance supports multi relation query.
    /// </summary>
    /// <value><c>true</c> if [supports multi relation query]; otherwise, <c>false</c>.</value>
    bool IBrowsable.SupportsMultiRelationQuery
    {
        // Forwarded to the core object's browsing implementation.
        get { return ((IBrowsable)CoreObject).SupportsMultiRelationQuery; }
    }
    #endregion
}
