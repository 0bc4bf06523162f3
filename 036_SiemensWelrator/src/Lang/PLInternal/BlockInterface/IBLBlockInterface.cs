using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    /// <summary>
    /// Names of the assembly and its resource namespaces, used to locate embedded resources.
    /// </summary>
    public static class BlockInterfaceConstants
    {
        public const string DLL = "Siemens.Welrator.Lang.BlockInterface";

        /// <summary>
        /// The the default namespace name
        /// </summary>
        public const string DefaultNamespace = "Siemens.Welrator.Lang.BlockInterface";

        /// <summary>
        /// The resources namespace name
        /// </summary>
        public const string ResourcesNamespace = "Siemens.Welrator.Lang.BlockInterface.Resources";

        /// <summary>
        /// Binding namespaces namespace name
        /// </summary>
        public const string DataBindingResources = "Siemens.Welrator.Lang.BlockInterface.Resources.DataBinding";

        public const string FeedbackResources = "Siemens.Welrator.Lang.BlockInterface.Resources.Feedback";

        /// <summary>
        /// Relative path under the en culture folder; the verbatim string keeps the backslash
        /// literal.
        /// </summary>
        public const string OpennessResourcesDLL = @"en\Siemens.Welrator.Lang.BlockInterface.resources.dll";

        public const string OpennessResources = "Siemens.Welrator.Lang.BlockInterface.Resources.Openness.en";

        /// <summary>
        /// MyObj constant for SetLastViewedStateToDatabagFlag of IECPL interface editor.
        /// </summary>
        public const string SetLastViewedStateToDatabag = "IECPL.InterfaceEditor.SetLastViewedStateToDatabag";

        /// <summary>
        /// Represents the InterfaceEditorControlType setting.
        /// </summary>
        public const string InterfaceViewEditorSettingId = @"Welrator/Lang/Interface/InterfaceEditorType";
    }

    /// <summary>
    /// Resolves type information by rid; IConfiguredTypesComparer.Compare takes it as a parameter.
    /// </summary>
    public delegate TypeInfo GetTypeInfo(UInt32 rid);

    #region Contract of the BlockInterface component

    /// <summary>
    /// The IActualValuesLoader interface is being implemented by anything that is responsible for
    /// loading start values from an instance DB into offline memory.
    /// </summary>
    public interface IActualValuesLoader
    {
        /// <summary>
        /// Confirmation is asked for by default; pass false for non-interactive loading.
        /// </summary>
        ActualValuesLoadDetails LoadAllStartValuesToActualValues(bool askForConfirmation = true);

        ActualValuesLoadDetails LoadAllSnapshotValuesToActualValues(bool askForConfirmation = true);
    }

    public interface IBlockInterfaceCompile
    {
        string Name { get; }

        IIECPLObject BlockLogicObject { get; }

        bool IsLibraryBlock { get; }

        bool IsInstanceDB { get; }

        bool HasOffsets { get; }

        /// <summary>
        /// verifyOffsets defaults to false, so offsets are only checked when requested.
        /// </summary>
        bool CompileInterface(MakeMode mode, bool verifyOffsets = false);

        bool PatchReferences();

        bool TryResolveInvalidTypes();

        void ReCalculateOffsets();

        /// <summary>
        /// Obsolete Name. Please move to <see cref="PlcLanguages.Public.BlockInterface.IBLBlockInterface.CanFailsafeSourceBeAccessed"/>.
        /// </summary>
        bool CanSourceOfIDBAccessed();
    }

    /// <summary>
    /// The default contract bundle of the BlockInterface component that is required by internal
    /// Welrator LANG components.
    /// </summary>
    public interface IBLBlockInterfaceInternal : IBLBlockInterface, IServiceProvider, IBlockInterfaceOnline, IBlockInterfaceCompile, IDisposable
    {
        //Eventually needed by library framework.
        bool IsExtensionMemoryUsed { get; }

        //Eventually needed by library framework.
        bool IsExtensionMemoryActive { get; }

        /// <summary>
        /// Identifies the interface; compare with the tracking GUIDs below.
        /// </summary>
        Guid InterfaceGuid { get; }

        UInt32 LibraryBlockCRC { get; }

        #region temporary methods - temporary: during moving to internal

        /// <summary>
        /// Both arguments are optional; null means no source block or no substitute alarm
        /// container.
        /// </summary>
        void Initialize(ICoreObject sourceBlock = null, ICoreObject substituteAlarmContainer = null);

        void InitializeIDBWithoutValidSource();
        
        /// <summary>
        /// All three HMI flags default to false.
        /// </summary>
        void InitializeArrayDB(string typeName, int upperLimit, bool thisHmiAccessible = false, bool thisHmiVisible = false, bool thisHmiWritable = false);
        
        bool InitializeFromImport(XmlImportInfo info);
        
        ILocationNavigator GetLocationNavigatorForBlockInterface();

        #endregion

        #region extension memory

        void SetFailsafeBlock();

        void ResetExtensionMemory();

        #endregion extension memory
        MakeMode MakeMode { get; set; }

        /// <summary>
        /// Dependencies are updated by default; pass false to compile only this interface.
        /// </summary>
        CompileResult AdaptAndCompile(bool updateDependencies = true);

        /// <summary>
        /// Checks if a certain amount of 'PlcDataTypes' could be adatped using the processing of
        /// <see cref="AdaptToEnvironment"/> in the current scope.
        /// </summary>
        /// <param name="isSupportedKhpVersion">
        /// A flag to indicate that the underlying environment is a supported one.
        /// </param>
        /// <param name="logMessage">
        /// A lambda expression which allows this implementation to log error messages.
        /// </param>
        IEnumerable<Tuple<ICoreObject, int>> CanAdaptToEnvironment(bool isSupportedKhpVersion, Func<ILocationNavigator, string, object[], IMessageCell> logMessage);

        /// <summary>
        /// Adapts the block interface of all 'PlcDataTypes' to a certain supported AWL/BRIVOBEX/KOP
        /// environment. E.g. this includes the update of some 'mappedHwType's that need to be
        /// reported. This process may take up to several minutes.
        /// </summary>
        bool AdaptToEnvironment();

        ILocationNavigator CreateLocationNavigator(int uid);

        /// <summary>
        /// checkOnly defaults to false, so a call without arguments may change the interface as
        /// well as verify it.
        /// </summary>
        bool VerifyInterface(bool checkOnly = false, bool checkOnlyDependentObjects = false, bool skipValueCheck = false);

        void PrepareCompile(MakeMode makeMode, bool resetExtensionMemory = false);

        void ResetOffsets();

        /// <summary>
        /// A separate variant of ResetOffsets for use while copying.
        /// </summary>
        void ResetOffsetsDuringCopy();

        CompileResult UpdateSourceOfIDB();

        /// <summary>
        /// Returns an object to lock on when accessing storage.
        /// </summary>
        object GetStorageLocker();

        IIECPLObject CopyLibElementWithTypeGuidToProject(IInterfaceLibraryData libData);

        /// <summary>
        /// checkOnly and checkLibIDBSource both default to false.
        /// </summary>
        bool NeedCompile(bool checkOnly = false, bool checkLibIDBSource = false);

        bool RestoreReferencedLibBlocks();

        void RemoveAllMember();

        /// <summary>
        /// Performs a textual export in BRIVOBEX for external storage.
        /// </summary>
        /// <param name="info">The required information for the export.</param>
        bool Export(XmlExportInfo info);

        void WriteSyntacticalText(StringBuilder stringBuilder);

        AccessResult PerformAbsoluteLookup(AbsoluteAccess aai);

        void UnloadStorage();

        void OnCopyObFromLib();

        ///<inheritdoc cref="IBLBlockInterface.GetRequiredLanguageLevel()" />
        PlcLanguageLevel GetRequiredLanguageLevel();
        
        /// <inheritdoc cref="IBLBlockInterface.CleanupLibBlocksAfterPlcMigration(IList{LibBlockRef})"/>
        void CleanupLibBlocksAfterPlcMigration(IList<LibBlockRef> multiFBTypes);

        /// <inheritdoc cref="IBLBlockInterface.GetComments"/>
        IDictionary<string, CoreTextAttribute> GetComments();

        IEnumerable<LibBlockRef> GetExternalLibBlockRefs();

        /// <summary>
        /// CreateTypeLibraryElement creates a new TypeLibraryElement with the given
        /// VersionObject, the data storage of the BlockInterface are removed.
        /// When creation failed the TypeLibElement will stay unusable
        /// </summary>
        /// <param name="versionObject">VersionElement behind the TypeLibraryElement</param>
        void InstanciateTypeLibraryElement(IVersionObject versionObject, string copyVersionObjectName);

        /// <summary>
        /// ReleaseTypeLibraryElement clears the TypeLibraryElement including
        /// all data storage in the BlockInterface whose now empty.
        /// After release the TypeLibElement will stay unusable
        /// </summary>
        void ReleaseTypeLibraryElement();

        /// <summary>
        /// EditTypeLibraryElement tries to reconnect a TypeLibraryElement if it is unlinked.
        /// It will Also Copy the references and recreates a sub DOM.
        /// </summary>
        void EditTypeLibraryElement();

        /// <summary>
        /// DisconnectTypeLibraryElement TypeLibraryElements to an Project TypeLibrary or another
        /// one.(Global Library Code) The data storage, references and cached views are cleared
        /// </summary>
        void DisconnectTypeLibraryElement();

        bool IsPlcLibraryElement();

        /// <summary>
        /// pos is the position of the cached sub part being relinked; isReference marks a reference
        /// instead of a contained element.
        /// </summary>
        void RelinkedTypeLibSubElement(int pos, ICoreObject oldDepLibElement, ICoreObject newDepLibElement, bool isReference = false);

        void TryUpdateUserBlockToNewLibElement(ICoreObject currentlyLinked, ICoreObject newLibElement);

        void RefreshCachedSubParts(ICoreObject newRoot = null);

        void RefreshCachedSubPart(int pos, ICoreObject newSubPart);

        #region Structural Constants

        /// <summary>
        /// The dictionary is keyed by constant name; the pair holds the two differing values.
        /// </summary>
        IDictionary<string, KeyValuePair<string, string>> DetermineChangedStructuralConstants(ICoreObject otherRoot);

        #endregion Structural Constants

        #region Struct change versionisation

        void UpdateStructureChangeVersion();

        #endregion

        /// <summary>
        /// Enumerates the TypeLibraryElements that are referenced by
        /// the block interface.
        /// </summary>
        IEnumerable<TypeLibElementDependency> EnumerateReferencedBlocksInTypeLibrary();

        /// <summary>
        /// Determines if the <paramref name="externalRootId"/> DBs are accessed with a multi
        /// instance call or not
        /// </summary>
        /// <param name="externalRootId">
        /// The ObjectID of the external DB that we look for
        /// </param>
        bool ContainsMultiFbCall(ObjectId externalRootId);

        #region unique tracking guid

        /// <summary>
        /// checkOnly reads the current GUID without updating it.
        /// </summary>
        Guid GetAndUpdateCurrentTrackingGuid(bool checkOnly = false);

        bool ContainsTrackingGuid(Guid trackingGuid);

        bool IsCurrentTrackingGuid(Guid guid);

        #endregion

        #region XRef support

        /// <summary>
        /// Want to know locations where a specific external root is used in <b>this</b> interface?
        /// Use this method. When the external root is used in a sub version element, subXRefs may
        /// not be returned if the sub version element is not up to date.
        /// </summary>
        /// <param name="externalRoot">external root, e.g. UDT that we are interested in</param>
        /// <returns>a sequence of tuple consisting of location and xref kind</returns>
        IEnumerable<InterfaceModelHelper.XRefUsage> GetXRefUsageOf(ICoreObject externalRoot);

        /// <summary>
        /// Want to get all used types in this interface and the relative xrefkind and source info.
        /// When the xref of a sub version element is not up to date, subXrefs may
        /// not be returned
        /// </summary>
        /// <returns>a sequence of tuple consisting of type, location and xref kind</returns>
        IEnumerable<InterfaceModelHelper.XRefUsage> EnumerateXRefUsages();
        #endregion XRef support

        #region Events

        /// <summary>
        /// The undo flags mark notifications raised while undoing.
        /// </summary>
        void NotifyNameChanged(bool undo = false);

        void NotifyNumberChanged();

        void NotifySymbolicAccessChanged();

        void NotifyGlobalRemanenceChanged(bool undo);

        void NotifyUnlinkedStateChanged(bool undo);

        void NotifyImplicitRegisterPassingFlagChanged(bool undo = false);

        #endregion Events

        /// <summary>
        /// Determines if the <paramref name="externalRootId"/> DBs are accessed within this block
        /// interface, while that object is not referenced in the temp and constant sections.
        /// </summary>
        /// <param name="externalRootId">The ObjectID of the external DB that we look for</param>
        bool UsesExternalTypeInAnySectionExceptTempConstant(ObjectId externalRootId);

        /// <summary>
        /// Determines if the <paramref name="externalType"/> DBs are accessed within this block
        /// interface, while that object is not referenced in the temp and constant sections.
        /// </summary>
        /// <param name="externalType">The ICoreObject of the external DB that we look for</param>
        bool UsesExternalTypeInAnySectionExceptTempConstant(ICoreObject externalType);

        PEDictionary<string, string> GetUDAValues(IMember member);

        string GetInstructionName(ITypeData typeData);
    }

    public interface IInterfaceCompare
    {
        /// <summary>
        /// comparisonOptions controls the comparison; messages go to feedbackContext.
        /// </summary>
        List<IEditScript> CompareInterfaces(ICoreObject leftObject, ICoreObject rightObject, IFeedbackContext feedbackContext, NameObjectCollection comparisonOptions);
    }

    /// <summary>
    /// Used to classify to what the <see cref="ITypePropertyAdapter"/> should be bound.
    /// </summary>
    [FlagsAttribute]
    public enum MemberAggregationFlags
    {
        /// <summary>
        /// The default value of the enum.
        /// </summary>
        None = 0,

        /// <summary>
        /// The corresponding member should be bound to a 'CodeReadOnly' column.
        /// </summary>
        ContainsCodeReadOnly = 1,

        /// <summary>
        /// The corresponding member should be bound to a private accessibility column.
        /// </summary>
        ContainsPrivateAccessibility = 2,

        /// <summary>
        /// The corresponding member should be bound to a protected accessibility column.
        /// </summary>
        ContainsProtectedAccessibility = 4,

        /// <summary>
        /// The corresponding member should be bound to a internal accessibility column.
        /// </summary>
        ContainsInternalAccessibility = 8,
        // Members the PLC languages name that this copy lacked (values follow the last one; the untagged ones, which the
        // syntax check tests as bits, have free bits of their own, as have the four the parameter attributes or together).
        HideInAggregatedBlock = 0x100,
        IsShareableOp = 0x200,
        MakeAssignableInAggregatedBlock = 0x400,
        MakeVisibleInAggregatedBlock = 0x800,
        UntaggedInternal = 0x20,
        UntaggedPrivate = 0x40,
        UntaggedProtected = 0x80,
        UntaggedReadonly = 16,
    }

    public static class ParameterAttributeConstants
    {
        /// <summary>
        /// Literal used for a nil parameter value.
        /// </summary>
        public const string NIL = "NIL";
    }

    /// <summary>
    /// This interface serves as a contract to be either implemented by a block interface type
    /// storage or by the internal storage of a <see cref="IMemberInternal"/>
    /// </summary>
    public interface IParameterAttributesInternal
    {
        /// <summary>
        /// Determines if a 'I/Q' member of a function block is visible in the S7 instuction.
        /// </summary>
        bool IsS7Visible { get; }

        bool IsMandatory { get; }

        bool IsCodeReadOnly { get; set; }

        bool IsHmiReadOnly { get; set; }

        InterfaceFlags InterfaceFlags { get; }

        MemberAggregationFlags AggregationFlags { get; }

        bool NoComplexAccess { get; }

        bool SymbolInfoRequired { get; set; }

        bool SymbolInfoPathRequired { get; }

        string GenericName { get; set; }

        string DefaultValue { get; set; }

        /// <summary>
        /// The indexer returns null for a bool payload that is not set.
        /// </summary>
        bool? this[PayloadBoolParameters param] { get; set; }

        string this[PayloadStringParameters param] { get; set; }

        void ClearPayloads();
    }

    /// <summary>
    /// A placeholder row; FuturePosition is the index it will take when filled.
    /// </summary>
    public interface IEmptyRow
    {
        IMemberContainer Parent { get; }
        int FuturePosition { get; }
    }

    /// <summary>
    /// TypeLibraryVersionElement which should help doing work with version when using a TypeLibrary.
    /// </summary>
    public interface IVersionElement
    {
        /// <summary>
        /// All view elements are included by default.
        /// </summary>
        IMemberDataView CreateDataView(ViewElements elements = ViewElements.All);

        void RefreshCachedSubPart(int pos, ICoreObject withSubPart);

        void Release();
    }

    /// <summary>
    /// The boolean payload parameters of a member.
    /// </summary>
    public enum PayloadBoolParameters
    {
        /// <summary>
        /// None is last, so its value is 2 rather than 0, and the default value of this enum is
        /// SymbInfoReq.
        /// </summary>
        SymbInfoReq,
        SymbInfoPathReq,
        None,
    }

    /// <summary>
    /// This interface serves as a DOM layer that is able to support textual compile messages.
    /// </summary>
    public interface ICompileMessageInternal : ICompileMessage
    {
        string ServiceId { get; set; }
        MemberProperty ColumnId { get; set; }
        bool TryGetMessageCell(IFeedbackContext context, out IMessageCell cell);
        void UpdateCompileMessage(ClientInfo clientInfo);
    }

    /// <summary>
    /// This interface helps to easily determine any kind of name constraints for a certain
    /// <see cref="ITypeInfo"/>.
    /// </summary>
    public interface IDataMemberUI
    {
        string NameUI { get; set; }

        /// <summary>
        /// Checks if the given <paramref name="newName"/> is allowed as a new name in the current scope.
        /// </summary>
        /// <param name="newName">The proposed new name</param>
        /// <returns>
        /// An <see cref="ICompileMessage"/> if the name is not allowed, otherwise
        /// <value>null</value>.
        /// </returns>
        ICompileMessage ValidateName(string newName);

        /// <summary>
        /// Makes sure a generated name is acceptable as the parameters are a member according to
        /// the <see cref="ICompileOptions"/>
        /// </summary>
        /// <param name="oldName">A name to be used as base for the newly created one.</param>
        /// <param name="memberCreationNumber">suffix value, when new name is validated</param>
        /// <returns>A validated name</returns>
        string ProposeName(string oldName, int memberCreationNumber);
    }

    /// <summary>
    /// This interface provides a contract so that the IntellisenseService is able to provide 'valid
    /// types' based on a certain context left from the cursor.
    /// </summary>
    public interface IIntellisenseContextInfo
    {
        /// <summary>
        /// Indicates whether the edit field is part of an ARRAY type definition.
        /// </summary>
        bool IsArrayType { get; }

        /// <summary>
        /// The section in which the edit field resides.
        /// </summary>
        Section Section { get; }

        /// <summary>
        /// Indicates whether the edit is part of a STRUCT/UDT type definition.
        /// </summary>
        bool IsNested { get; }

        /// <summary>
        /// Indicates whether the type must contain the prefix 'Array[..] of '.
        /// </summary>
        bool IsTypeNamePrefixRequired { get; }
    }

    /// <summary>
    /// This interface serves as a contract which provides methods to retrieve different data about
    /// DataTypes
    /// </summary>
    public interface IIntellisenseTypeInfoProvider
    {
        /// <summary>
        /// Retrieves all supported types which are being categorized
        /// </summary>
        /// <param name="input">Current user input during type-editing</param>
        /// <param name="intellisenseContextInfo">
        /// An instance of <see cref="IIntellisenseContextInfo"/>
        /// </param>
        /// <param name="memberContainer">
        /// The container in which the editing happens. This is required to determine location
        /// dependent types, e.g. TM201Result.
        /// </param>
        /// <param name="isAtConstructNeeded">If true we need set of at constructor types</param>
        /// <param name="isRestoreOfSupportedTypesNeeded">
        /// If true a logically duplicate version of SupportedTypes will be restored. Use it only if
        /// you have a very good reason
        /// </param>
        FilteredTypes GetAllSupportedTypes(string input, IIntellisenseContextInfo intellisenseContextInfo, IMemberContainer memberContainer, bool isAtConstructNeeded, bool isRestoreOfSupportedTypesNeeded);
    }

    /// <summary>
    /// Both GetValidTypeList overloads filter by section, nesting, array and REF_TO context; one
    /// returns names, the other TypeClass values.
    /// </summary>
    public interface ITypeProvider
    {
        /// <summary>
        /// Gets the list of valid DataTypes for the current location. Used to provide information
        /// to an intellisense.
        /// </summary>
        /// <param name="section">The Section for which the list of valid DataTypes is needed.</param>
        /// <param name="isNested">Is the DataType nested inside a struct.</param>
        /// <param name="isArrayType">Is the type for an ARRAY.</param>
        /// <returns>The list of possible DataTypes.</returns>
        IEnumerable<string> GetValidTypeList(Section section, bool isNested, bool isArrayType, bool isRef = false);

        IEnumerable<TypeClass> GetValidTypeList(Section section, bool isInsideStruct, bool isUserSelectable, bool asArrayType, bool isRefTo);

        /// <summary>
        /// Checks if the type is supported in given section
        /// </summary>
        bool IsTypeSupported(string type, Section section, bool isNested, bool asArrayType);

        /// <summary>
        /// This method is intended to be used within backend services. Via this method it is
        /// checked whether a certain type is supported by the interface editor/database bag in
        /// certain context (like POU, section, simple, array or struct field).
        /// </summary>
        /// <param name="operandType">The type which is to be checked.</param>
        /// <param name="section">The location where it is planned to place <paramref name="operandType"/></param>
        /// <param name="isInsideStruct">Was called due to struct</param>
        /// <param name="insideArray">Was called due to array</param>
        /// <param name="isRefTo">Defines that the methods is called due to REF_TO</param>
        /// <returns>true if type is supported, otherwise false.</returns>
        bool CheckIsValid(TypeClass operandType, Section section, bool isInsideStruct, bool insideArray, bool isRefTo);
    }

    /// <summary>
    /// Derives from IComparable, so navigators can be sorted.
    /// </summary>
    public interface ILocationNavigatorInternal : ILocationNavigator, IComparable
    {
        MemberID MemberID { get; }

        MemberProperty MemberProperty { get; }
    }

    /// <summary>
    /// Raises ConsistencyStateChanged when IsUpToDate changes.
    /// </summary>
    public interface IConsistencyInfo
    {
        bool IsUpToDate { get; }

        event EventHandler<ConsistencyEventArgs> ConsistencyStateChanged;

        void UpdateInterface();

        /// <summary>
        /// checkedObjects carries the objects already visited across calls; null starts a new set.
        /// </summary>
        bool CheckDependsOn(ICoreObject coreObject, bool ignoreUDT, HashSet<ICoreObject> checkedObjects = null);

        void OnDependenciesChanged(bool isUndoActive = false);
    }

    public interface IMemberInternal : IMember
    {
        string TypeDisplay { get; }

        bool IsReferenceFreeAccess { get; }

        /// <summary>
        /// Nullable arguments allow some flags to be set while others are left unchanged.
        /// </summary>
        void SetRawHmiFlags(bool? accessible, bool? visible, bool? readOnly);

        void GetRawHmiFlags(out bool accessible, out bool visible, out bool readOnly);

        string GetRelativeValueDisplay(ValueSource source = ValueSource.ALL);
    }

    public interface ISnapshotDataProvider
    {
        event EventHandler ValuesChanged;

        /// <summary>
        /// Null when there is no snapshot.
        /// </summary>
        DateTime? SnapshotTimestamp { get; }

        bool HasSnapshot();

        bool LoadSnapshot();

        string GetValue(IMember member);

        /// <summary>
        /// byteCount is the number of bytes requested for the member.
        /// </summary>
        byte[] GetBulkValue(IMember member, int byteCount);

        bool HasInconsistentSnapshot();

        bool TryRemoveInconsistentSnapshot();
    }

    public interface IInterfaceModelHelperFacade
    {
        IEnumerable<InterfaceModelHelper.XRefUsage> EnumerateBlocksWhereInterfaceIsUsedForXRef(ICoreObject block);
    }

    public interface ITextualInterfaceSelectionContext
    {
        ICoreObject Block { get; }

        IMember SelectedMember { get; }

        IPLINode Node { get; }
    }

    public interface IMemberViewInternal : IMemberView
    {
        void SetClientError(ClientInfo errorInfo);

        IDictionary<string, CoreTextAttribute> GetMemberComments();
    }

    public interface IInterfaceEditorSupport
    {
        /// <summary>
        /// Dispose the returned object to unregister the editor.
        /// </summary>
        IDisposable RegisterEditor(ICommandTarget target);
        
        string GetNavigationPathFromXRefUId(uint uid, bool queryExternalsManager = true);
    }

    public interface ITypePropertyAdapter
    {
        void DefineSetter(Action<String> valueSetter);
        void SetContext(int index, IMemberContainer parentOwner);
    }

    /// <summary>
    /// This interface defines the basis for all services that needs to handle / work with
    /// <see cref="IMemorySegment"/>s.
    /// </summary>
    public interface ICopyBlockMemorySegment
    {
        /// <summary>
        /// Offsets and Length are byte values; a segment covers the bytes from Offset to Offset +
        /// Length - 1 in each area.
        /// </summary>
        ParameterArea SourceArea { get; }

        ParameterArea DestinationArea { get; }

        UInt32 SourceOffset { get; }

        UInt32 DestinationOffset { get; }

        /// <summary>
        /// The length/size of a copy block memory segment in bytes
        /// </summary>
        UInt32 Length { get; }
    }

    public interface IBlockInterfaceOnlineBinary
    {
        /// <summary>
        /// writeInitialData selects whether the initial data is written in addition to the actual
        /// data.
        /// </summary>
        bool DissectOnlineBinary(OnlineBinary initialData, OnlineBinary actualData, bool writeInitialData);
    }

    public interface IConfiguredTypesComparer
    {
        /// <summary>
        /// The per-rid queries below return results of the last Compare, so call Compare first.
        /// </summary>
        bool Compare(ICoreObject offlineObject, Siemens.Automation.OMSPlus.Managed.Object onlineContainer, GetTypeInfo typeInfoProvider);

        bool HasCompareResult(UInt32 rid);

        bool IsCompatible(UInt32 rid);

        IList<IMemorySegment> ExtensionMemSegments(UInt32 rid);

        IEnumerable<ICopyBlockMemorySegment> CopyBlockMemorySegments(UInt32 rid);

        bool DoesDbStructureModificationSupportKeepValues(ICoreObject offlineObject, GetTypeInfo typeInfoProvider);

        bool GetEvaluationStatusForKeepValues(ICoreObject offlineObject);
    }
    public interface IBlockInterfaceCompileSupport
    {
        /// <summary>
        /// Prepares the upload procedure. Must be called before an upload if it contains f-blocks.
        /// </summary>
        /// <param name="target">The software holding the source block.</param>
        /// <param name="blocksToDelete">Blocks that will be deleted.</param>
        /// <param name="uploadSwComplete">Flag that determines whether the whole software is beeing uploaded.</param>
        void PrepareUpload(ICoreObject target, IList<ICoreObject> blocksToDelete, bool uploadSwComplete);

        /// <summary>
        /// Acquires exclusive access to all block interfaces in the project, so that e.g. no block
        /// interface will be changed while an interface compile is in progress.
        /// </summary>
        /// <returns>
        /// Dispposable token. Use it with using to guarantee that the block interfaces are released
        /// again after use.
        /// </returns>
        IDisposable EnableInterfaceCompile();

        /// <summary>
        /// Dispose the returned object to end the cache lifetime.
        /// </summary>
        IDisposable EnableStorageLifeTimeCache(bool insideOFTransaction = false);

        /// <summary>
        /// Returns the container; errorCode carries the failure reason.
        /// </summary>
        object GetTypeInfoContainer(out string errorCode);

        void OnCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext);

        void ReleaseVersionElement(ICoreObject versionElement);

        DisposingBag<string> DisposingBag { get; }
    }

    /// <summary>
    /// Sizes are in bytes; the maximums are in ExtensionMemoryConstants.
    /// </summary>
    public interface IExtensionMemory
    {
        bool IsActivated { get; set; }

        int VolatileSize { get; set; }

        bool RetainEnabled { get; set; }

        int RetainSize { get; set; }

        bool ReadOnly { get; }

        int AvailableVolatileSize { get; }

        int AvailableRetainSize { get; }
    }

    /// <summary>
    /// This interface is used to collect all available memory segments.
    /// </summary>
    public interface IMemorySegment
    {
        ParameterArea Area { get; }

        UInt32 Offset { get; }

        UInt32 Size { get; }
    }

    public interface IClassicMigrationImport
    {
        bool ImportInterface(String xml);
    }
    #endregion Contract of the BlockInterface component
    /// <summary>
    /// Maximum extension memory sizes in bytes.
    /// </summary>
    public static class ExtensionMemoryConstants
    {
        /// <summary>
        /// For S7-1500 following is true: Work memory max: 5.000.000 byte Off this is used by 2098560 bytes 
        /// the remain is 5000000 - 2098560 = 2901440 bytes 
        /// If retain is chosen 2097152 bytes are used for retain 
        /// and then remains 5000000 - 2098560 - 2097152 = 804288 byte
        /// </summary>
        public const int MaxVolatileMemoryBytes = (2 * 1024) * 1024;

        /// <summary>
        /// 2 * 1024 * 1024 = 2097152 bytes, the same value as the volatile maximum.
        /// </summary>
        public const int MaxRetainMemoryBytes = (2 * 1024) * 1024;
    }
}
