using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Merge;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.Loader.BlockLogicMetaData;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// This is the public identmanager for all external idents;
    /// <para> * List of services provided to the library builder</para>
    /// <para> * List of overridable behaviors</para>
    /// </summary>
    [PublicUse]
    public interface IIdentManagerExternal : IBaseIdentManager, IServiceProvider
    {
        /// <summary>
        /// Gets the ident factory.
        /// </summary>
        /// <value>
        /// The ident factory.
        /// </value>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "Get_IdentFactory", UseCaseDescription = "As a client I want to use a factory to create references of program objects.",
            Requirement = "Handling_ProgramObjectsReferences", RequirementDescription = "Handling of program objects references.")]
        IIdentFactory IdentFactory { get; }

        /// <summary>
        /// Gets the XML export/import interface.
        /// </summary>
        /// <value>
        /// The XML export/import interface.
        /// </value>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "Get_XmlExportImport", UseCaseDescription = "As a client I want functinality to handle xml export and import references of program objects.",
            Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        IIdentManagerExportImport XmlExportImport { get; }

        /// <summary>
        /// Gets or sets the identmanager adaptation strategy.
        /// This influence the behaviour of IdentManager.CreateOrUpdateIdent() :
        /// If Symbolic checks mapping of address before creation of new ident.
        /// Only creates a new ident if address mapping not exists.
        /// </summary>
        [Obsolete("V14: Drop candidate, no replacement")]
        [ReaderMode_ReadAllowed]
        IdentManagerStrategies IdentManagerStrategy { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is event client registered.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is event client registered; otherwise, <c>false</c>.
        /// </value>
        [ReaderMode_ReadAllowed]
        [UseCase(UseCaseName = "CheckIsEventClientRegistered", UseCaseDescription = "As a client I want to check if at least one single client has registered to the IdentManager specifying that the IdentManager should listen to events.",
            Requirement = "IdentManager_Registration_Check", RequirementDescription = "Checks if clients are registrated to IdentManager.")]
        bool IsEventClientRegistered { get; }

        /// <summary>
        /// Gets the types of the external references.
        /// </summary>
        /// <returns>Returns all external reference types contained in the IdentManager.</returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetExternalReferenceTypes", UseCaseDescription = "As a client I want to get the types of the external references contained in the IdentManager to update external references from associated block.",
            Requirement = "GetExternalReferenceTypes", RequirementDescription = "Get external ReferenceTypes.")]
        IdentManagerExternalReferences GetExternalReferenceTypes();

        /// <summary>
        /// Opens the transaction.
        /// </summary>
        /// <returns></returns>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "IdentManager_OpenTransaction", UseCaseDescription = "As a client I want to open an transaction in IdentManager to create/modify " +
                                                                                     "more than one ident in one go with improved performance because during transaction " +
                                                                                     "there will be no flushing to the storage and no eventing from IdentManager to external clients" +
                                                                                     "which only will appen at the end of the transaction.",
            Requirement = "IdentManager_TransactionHandling", RequirementDescription = "Handling of transactions in IdentManager")]
        IDisposable OpenTransaction();

        /// <summary>
        /// Finds the ident by name and scope.
        /// </summary>
        /// <param name="identName">Name of the ident.</param>
        /// <param name="scope">The scope of the ident.</param>
        /// <param name="searchMode">The ident search mode.</param>
        /// <returns>Returns the found ident. -1 otherwise.</returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "FindProgramObjectReferenceByNameAndScope", UseCaseDescription = "As a client I want to find a program object reference by name and scope.",
            Requirement = "FindProgramObjectReference", RequirementDescription = "Find a program object reference.")]
        int FindIdentByName(string identName, OperandScope scope, IdentSearchMode searchMode = IdentSearchMode.PersistentIdents);

        /// <summary>
        /// Finds a Tag reference with given address and range.
        /// </summary>
        /// <param name="bitAddress">The bit address.</param>
        /// <param name="width">The width.</param>
        /// <param name="range">The range.</param>
        /// <param name="searchMode">The ident search mode.</param>
        /// <returns>
        /// Returns the found SimpleAccess reference. null otherwise.
        /// </returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "FindTagReferencesByAddressAndRange", UseCaseDescription = "As a client I want to find Tag references with given address and range.",
            Requirement = "FindTagReference", RequirementDescription = "Find a Tag reference.")]
        List<ISimpleAccess> FindSimpleAccess(uint bitAddress, OperandWidth width, OperandRange range, IdentSearchMode searchMode);

        /// <summary>
        /// Finds the global access by dbNumber and stuff.
        /// </summary>
        /// <param name="dbNumber">The db number.</param>
        /// <param name="absOffset">The absolute offset.</param>
        /// <param name="width">The width.</param>
        /// <param name="modifier">The modifier.</param>
        /// <param name="searchMode">The ident search mode.</param>
        /// <returns>
        /// Returns the found GlobalAccess reference. null otherwise.
        /// </returns>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "FindGlobalAccessReferences_ByDbNumberAbsOffsetWidthAndAccessModifier", UseCaseDescription = "As a client I want to find GlobalAccess references by its dbNumber, absOffset and width and accessModifier.",
            Requirement = "FindGlobalAccessReference", RequirementDescription = "Find a GlobalAccess reference.")]
        List<IGlobalAccess> FindGlobalAccess(int dbNumber, uint absOffset,
            OperandWidth width, AccessModifier modifier, IdentSearchMode searchMode);

        /// <summary>
        /// Gets the references of network.
        /// </summary>
        /// <param name="networkRefId">The network reference identifier.</param>
        /// <returns>
        /// Returns all refIds of a network that could be found in the IdentManager.
        /// </returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetProgramObjectReference_ForSpecificNetwork", UseCaseDescription = "As a client I want to get all program object references of a network.",
            Requirement = "GetProgramObjectReference", RequirementDescription = "Get program object reference.")]
        List<IIdent> GetIdentsOfNetwork(int networkRefId);

        /// <summary>
        /// Gets the idents by type.
        /// </summary>
        /// <param name="identType">Type of the ident.</param>
        /// <param name="deep">if set to <c>true</c> [deep].</param>
        /// <param name="searchMode">The ident search mode.</param>
        /// <returns>
        /// Returns the list of references that could be found for a specified type.
        /// </returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetProgramObjectReferences_ForSpecificType", UseCaseDescription = "As a client I want to get all program object references by type.",
            Requirement = "GetProgramObjectReference", RequirementDescription = "Get program object reference.")]
        IEnumerable<IIdent> GetIdentsByType(Type identType, bool deep = false, IdentSearchMode searchMode = IdentSearchMode.PersistentIdents);

        /// <summary>
        /// Adapts the idents.
        /// </summary>
        /// <remarks>
        /// <para>
        /// After calls to IIdentManagerExternal.Register, call this method as first method to adapt the idents contained
        /// by the ident manager to be adapted to the program object information changes made between the last close of the block
        /// and used now used ident manager.
        /// </para>
        /// </remarks>
        /// <param name="identsToAdapt">The identents to be adpated to the program objects of the program</param>
        /// <returns>
        /// Returns true until all network that were needed to be adapted are actually adapted.
        /// False if nothing happened.
        /// </returns>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "AdaptProgramObjectReferences", UseCaseDescription = "As a client I want to adapt program object references if there have been any changes for the program objects which need"+
                                                                                    "to be adapted to the used references.",
            Requirement = "CheckAndAdaptProgramObjectReferences", RequirementDescription = "Check and adapt program object references")]
        Dictionary<int, List<OperandUpdateInfo>> AdaptIdents(IList<IdentCheckResult> identsToAdapt);

        /// <summary>
        /// Adapts the idents from online.
        /// </summary>
        /// <remarks>
        /// <para>
        /// After calls to IIdentFactory.GetIdentsAdaptFromOnlineOrCheckIdents, call this method as first method to adapt the idents contained
        /// by the ident manager from online objects, which were returned with strategy "Adapt".
        /// </para>
        /// </remarks>
        /// <param name="func">The online block tunnel.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "AdaptOnlineProgramObjectReferences", UseCaseDescription = "As a client I want to adapt a online program object reference if there have been any changes to program objects which need"+
                                                                                         "to be adapted to the used references.",
            Requirement = "CheckAndAdaptProgramObjectReferences", RequirementDescription = "Check and adapt program object references")]
        void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func);

        /// <summary>
        /// Checks the idents.
        /// </summary>
        /// <returns>
        /// Returns true until all checkresults have been reported. False if nothing happened.
        /// </returns>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "CheckProgramObjectReferences", UseCaseDescription = "As a client I want to check program object references if there have been any changes for the program objects to the used references.",
            Requirement = "CheckAndAdaptProgramObjectReferences", RequirementDescription = "Check and adapt program object references")]
        IList<IdentCheckResult> CheckIdents();

        /// <summary>
        /// Adds a location.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The IIdentManager.ResetPurge is used to prevent the ident from beeing
        /// purged while in or out. After the IIdentManager.Release the ident is marked for
        /// purge.
        /// </para>
        /// </remarks>
        /// <param name="xrefLocation">The XRef location.</param>
        /// <param name="refId">The reference identifier.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "AddLocationByRefId", UseCaseDescription = "As a client I want to add a location with an unique id to add a usage of a referenced program object.",
            Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
        void AddLocation(CrossRefLocation xrefLocation, int refId);

        /// <summary>
        /// Adds a location.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The IIdentManager.ResetPurge is used to prevent the ident from beeing
        /// purged while in or out. After the IIdentManager.Release the ident is marked for
        /// purge.
        /// </para>
        /// </remarks>
        /// <param name="xrefLocation">The XRef location.</param>
        /// <param name="exchangeXref">if <c>true</c>, and there is already an xref used, the existing xref location will be exchanged.</param>
        /// <param name="refId">The reference identifier.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "AddLocationByRefId_WithExchangeHandling", UseCaseDescription = "As a client I want to add a location with an unique id to add a usage of a referenced program object and choose if an existing XRef location will be exchanged.",
            Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
        void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref, int refId);

        /// <summary>
        /// Updates the location.
        /// </summary>
        /// <param name="xrefLocation">The XRef location.</param>
        /// <param name="refId">The reference identifier.</param>
        /// <remarks>
        /// Since the IdentManager may log what change is necessary for the ident, we tell him
        /// where the source code contains the change.
        /// </remarks>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "UpdateLocationByRefId", UseCaseDescription = "As a client I want to update a location with an unique id to update a usage of a referenced program object.",
            Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
        bool UpdateLocation(CrossRefLocation xrefLocation, int refId);

        /// <summary>
        /// Updates the location.
        /// </summary>
        /// <param name="xrefLocation">The XRef location.</param>
        /// <param name="refId">The reference identifier.</param>
        /// <param name="createIfNotFound">if true, a new location will be added to the xref table, when the ident location could not be found in the XRef table.</param>
        /// <remarks>
        /// Since the IdentManager may log what change is necessary for the ident, we tell him
        /// where the source code contains the change.
        /// </remarks>
        [Obsolete("This method will be removed in INC 14. Please use UpdateLocation(IIdentXRefLocation, int) or UpdateLocation on the ident itself instead.")]
        [ReaderMode_NoAllowed]
        void UpdateLocation(CrossRefLocation xrefLocation, int refId, bool createIfNotFound);

        /// <summary>
        /// Deletes the location.
        /// </summary>
        /// <param name="xrefLocation">The XRef location.</param>
        /// <param name="refID">The reference identifier.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "DeleteLocationByRefId", UseCaseDescription =
            "As a client I want to delete a location with an unique id to delete a usage of a referenced program object.",
            Requirement = "XRefLocation-Handling", RequirementDescription = "Handle XrefLocations.")]
        void DeleteLocation(CrossRefLocation xrefLocation, int refID);
    }

    /// <summary>
    /// Defines IdentManager registration mode 
    /// </summary>
    [PublicUse]
    public enum IdentManagerRegisterMode : ushort
    {
        /// <summary>
        /// If event client is registered to IdentManager changes can be notified
        /// </summary>
        EventingEnabled = 0,

        /// <summary>
        /// If no event client is registered to IdentManager changes cannot be notified
        /// </summary>
        NoEventing = 1,
        /// <summary>
        /// Specifies a no-event registration that does not affect a control variable 
        /// which controls a binding change event. To be used between RegisterClients calls
        /// </summary>
        EventingNotAffected = 2,

        /// <summary>
        /// Enables reading stored data from IdentManager without eventing. First access evntually initiates automatic loading from storage. 
        /// </summary>
        ReadStoredData = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AbsoluteAccess = 4,
        AccessCompleteProgramStructureRecursive = 5,
        AddAddressComments = 6,
        AlgoData = 7,
        All = 8,
        Allocation = 9,
        AllowOverwrite = 10,
        AllowTransitivity = 11,
        AlwaysCreateNewBackup = 12,
        Append = 13,
        AutoUnregistration = 14,
        AutomaticallyAddIdents = 15,
        Body = 16,
        // The registration of reading a LAD/FBD network's XML (020's FLDNetSerialization.TryReadXml), which opens a transaction
        // in it: a read/write mode, without eventing.
        BoundToCompu8OrMenu = EventingNotAffected,
        CachingAndChangeDetection = 18,
        CanRaiseEvent = 19,
        Changeable = 20,
        Checker = 21,
        CompilerRegisterer = 22,
        CompilingSource = 23,
        Converting = 24,
        CreateAll = 25,
        CreateScope = 26,
        DOLExternal = 27,
        Default = 28,
        DisableUpdateOnChange = 29,
        DoNotStartWorkflow = 30,
        DoNotTriggerEvents = 31,
        DontCloseTransaction = 32,
        DontRegister = 33,
        EditingOnline = 34,
        EventStopperLegacy = 35,
        EventStopperRegister = 36,
        EventingRegister = 37,
        ExecutionContext = 38,
        ExecutionContextAndCurrentChangeState = 39,
        Export = 40,
        ExportXmlOffline = 41,
        Exporting = 42,
        External = 43,
        ExternalGui = 44,
        ForEach = 45,
        ForEditLock = 46,
        // The ident depository's registration (021's IdentDepository.Register): its deposits need what its Init makes, which
        // only a read/write mode runs, so the normal, eventing registration (IBaseIdentManager.Register's default).
        ForNormalOperation = EventingEnabled,
        Force = 48,
        ForceNew = 49,
        Forward = 50,
        Full = 51,
        FullAccess = 52,
        Get = 53,
        Guarded = 54,
        IdentManagerOnline = 55,
        Idle = 56,
        IgnoreErrors = 57,
        IgnoreLogMessages = 58,
        Import = 59,
        Importexport = 60,
        Importing = 61,
        InterfaceDependency = 62,
        KhpMake = 63,
        LoadFromXML = 64,
        LoadReadOnly = 65,
        LobLookupOnly = 66,
        LocalBlock = 67,
        LocalNameScopeWorksOnDifferentCu = 68,
        LocalNameScopeWorksOnSameCu = 69,
        Make = 70,
        NEW = 71,
        NameIdent = 72,
        NoEventStopper = 73,
        NoLog = 74,
        NoReferenceKeeping = 75,
        NonOptimizedBlocks = 76,
        None = 77,
        Normal = 78,
        NormalMode = 79,
        Online = 80,
        OnlyStopOnError = 81,
        OptimizedBlocks = 82,
        OverrideName = 83,
        OverwriteUploadMode = 84,
        ParallelRead = 85,
        Parsing = 86,
        Permanent = 87,
        PlcConsistencyCheck = 88,
        PreserveExisting = 89,
        ProtectRegisteredIdents = 90,
        READONLY = 91,
        RLOCK = 92,
        Read = 93,
        ReadOnly = 94,
        ReadOnlyAccess = 95,
        ReadOnlyStatic = 96,
        ReadOnlyUnlocked = 97,
        ReadStoreDataAndEventStopper = 98,
        ReadWrite = 99,
        Regenerate = 100,
        Register = 101,
        RegisterForCharacteristicsChanges = 102,
        RegisterNoCallback = 103,
        RegisterOnOpen = 104,
        RegisterRestart = 105,
        RegisterWorkFlowScopeForCurrentThreadSparse = 106,
        RemoveAddressComments = 107,
        Replace = 108,
        RestrictedExport = 109,
        ReuseExisting = 110,
        ScanAllFullyBut2GOB = 111,
        SharedWithHiddenFunctionCalls = 112,
        Silent = 113,
        Standalone = 114,
        ThreadRegister = 115,
        Transient = 116,
        UpdateToRoot = 117,
        Upload = 118,
        UseIdentManagerSparse = 119,
        UseInstructionInfo = 120,
        User = 121,
        WithKeywordsMode = 122,
        Write = 123,
        WriteExclusive = 124,
        Writeable = 125,
        XRefCalculation = 126,
        ldrcmComplete = 127,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AccessingBlock = 128,
        IsAlreadyRegistered = 129,
        ODK_SYNTAX_UPLOAD = 130,
        WriterWithCheck = 131,
        IdentManagerRegisteredForReadingWithDeepContext = 132,
        IdentManagerRegisteredForReadingWithTextualReferences = 133,
        Maintain = 134,
        HoldVolatileAndWritable = 135,
        HoldVolatile = 136,
        NotRelevantForCrossRef = 137,
        CleanupOnDispose = 138,
        Incremental = 139,
        DontCommitChanges = 140,
        Create = 141,
        Odbc = 142,
        SetNeedCompile = 143,
        DoNotSynchronizeWithServices = 144,
        NoEvent = 145,
        OnlyInterface = 146,
        RegisterWithLearningMode = 147,
        Readonly = 148,
        Modify = 149,
        NameAndInformation = 150,
        ReadOnlyNoTaskId = 151,
        Load = 152,
        Immediate = 153,
        OnlyForNotification = 154,
        // As the cross-reference (014) names them: a registration made on demand, one that always registers a new
        // ident manager (multi-user commands), one for the cross-reference's reading of idents.
        RegisterOnDemand = 155,
        AlwaysRegisterNewIdentManager = 156,
        Xref = 157,
        // As the S7-1500 trace (076) names them (aliases, or values after the highest).
        BlockLogic = 77,
        Single = 78,
        // 049's block table registers so only to read the stored idents of the networks, without eventing (an alias).
        INIT_ONLY = ReadStoredData,
        // The registration 050's F-interface generator makes for its lookups, which leaves the eventing as it is.
        DoNothing = EventingNotAffected,
        // The modes the safety program's ident managers (073) register with: short-term, and all separated (with the stored data readjusted), values after the highest.
        Shortterm = 158,
        AllSeparated = 159,
        AllSeparatedReadjustStoredData = 160,
        // The registration 060's failsafe-compliant marking makes, which updates an ident on a name collision (a value after the highest).
        UpdateOnCollision = 161,
        // 060's test commands: a registration that overwrites the active idents, and one that attaches a time stamp observer (values after the highest).
        OverwriteActive = 162,
        AttachTimeStampObserver = 163,
        // 075's block language change registers the block's ident manager as updatable while it converts the block and its units.
        Updatable = 164,
    }

    /// <summary>
    /// Defines available 
    /// </summary>
    [PublicUse]
    public enum IdentManagerStrategies : short
    {
        /// <summary>
        /// Do not upgrade addresses
        /// </summary>
        Symbolic = 0,

        /// <summary>
        /// Always recalculate address
        /// </summary>
        SimpleAbsolute = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Absolut = 2,
        Default = 3,
        Dynamic = 4,
        None = 5,
        OPCLike = 6,
        UseIdentNamesDirectly = 7,
    }

    /// <summary>
    /// Defines available 
    /// </summary>
    [PublicUse]
    [Flags]
    public enum IdentManagerExternalReferences : short
    {
        /// <summary>
        /// Unknown/undefined
        /// </summary>
        None = 0,

        /// <summary>
        /// Input tags referenced in this ident manager
        /// </summary>
        InputTag = 1 << 0,

        /// <summary>
        /// Output tags referenced in this ident manager
        /// </summary>
        OutputTag = 1 << 1,

        /// <summary>
        /// Memory tags referenced in this ident manager
        /// </summary>
        MemoryTag = 1 << 2,

        /// <summary>
        /// Timer tags referenced in this ident manager
        /// </summary>
        TimerTag = 1 << 3,

        /// <summary>
        /// Counter tags referenced in this ident manager
        /// </summary>
        CounterTag = 1 << 4,

        /// <summary>
        /// Tag constants referenced in this ident manager
        /// </summary>
        TagConstant = 1 << 5,

        /// <summary>
        /// Library objects referenced in this ident manager
        /// </summary>
        Library = 1 << 6,
        // Members the PLC languages name that this copy lacked (values follow the last one; those the library conformance
        // tests as global tag access are the input, output and memory tags, the in/outs a bit of their own).
        BitMerkers = MemoryTag,
        // The ident manager ORs these in per operand range (and for global constants and instructions) and the library
        // conformance tests the tag bits: each is the tag its range names, the global constants the library flag, the
        // data area and instructions a free bit (their sequence values set the input and output tag bits).
        Counter = CounterTag,
        DataArea = 0x100,
        GlobalConstantLibrary = Library,
        InOuts = 0x80,
        Input = InputTag,
        Inputs = InputTag,
        Instruction = 0x200,
        Output = OutputTag,
        Outputs = OutputTag,
        Timer = TimerTag,
        WordMerkers = MemoryTag,
    }
}
