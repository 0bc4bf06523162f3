/*
 * Declares the internal contracts of the block-interface storage layer, with signatures only and
 * no implementation. IStorageManager extends IStorageManagerBase and hands out the sub-managers
 * for external types, named value types, start values and errors. Each IXmlPartBase points back to
 * its IStorageManager and root part, so parts and their manager can reach each other in both
 * directions. Lines, typed as IXmlPartLine, are the value passed into most usage, cross-reference
 * and error methods, while MemberID keys the lookups and dictionaries.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Undo;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	/// <summary>
	/// Usages is keyed by MemberID, and RemoveUsage takes that same key. AddUsage and GetUsage are
	/// keyed by line instead, so a caller holding only a line goes through those two methods.
	/// </summary>
	internal interface IExternalTypeManager
	{
		// Properties

		IXmlPartRoot StorageRootPart
		{
			get;
		}
		IList<IExternalType> ExternalTypes
		{
			get;
		}
		int ExternalTypeCount
		{
			get;
		}
		IDictionary<MemberID, Usage> Usages
		{
			get;
		}

		// Methods

		void UseExternalType(IXmlPartLine line);
		/// <summary>
		/// The three overloads return an IExternalType from different keys: a core object with an
		/// optional library reference that defaults to null, a line that uses the type, or a
		/// sub-part index. The index form pairs with SetSubPartIndex, which records such an index
		/// on a line.
		/// </summary>
		IExternalType GetExternalTypeRef(ICoreObject externalType, LibBlockRef libRef = null);
		IExternalType GetExternalTypeRef(ILine line);
		IExternalType GetExternalTypeRef(int subPartIndex);
		IEnumerable<LibBlockRef> GetExternalLibBlockRefs(bool isIdb);
		/// <summary>
		/// setMemberContext defaults to true, so callers that omit it get the member-context
		/// behaviour. IExternalTypeReferenceManager adds a separate overload of GetSubPart that
		/// takes an index instead of a type.
		/// </summary>
		IXmlPartRoot GetSubPart(IExternalType et, bool setMemberContext = true);
		Usage AddUsage(IExternalType et, IXmlPartLine line);
		Usage GetUsage(ILine line);
		Usage RemoveUsage(MemberID memberId);
		void UpdateXRefLocation(IXmlPartLine line);
		void RefreshXRef(int pos, ICoreObject oldDepLibElement, ICoreObject newDepLibElement);
		void OnLineIdChanged(IXmlPartLine line, uint newId);
		/// <summary>
		/// alreadyKnownMessage is optional and defaults to null, so callers that only report the
		/// up-to-date flag can leave it out.
		/// </summary>
		void OnExternalConsistencyChanged(IExternalType et, bool isUpToDate, CompilerMessage alreadyKnownMessage = null);
		ICoreObject OnNameChanged(ICoreObject externalType);
		/// <summary>
		/// The result is an UpdateKind, the same type UpdateTimestamps accepts, so the result can
		/// be passed straight on to UpdateTimestamps. checkingOnly defaults to false.
		/// </summary>
		UpdateKind AdaptToChangedBlockName(IExternalType et, bool checkingOnly = false);
		bool TryMergeExternalTypes(IExternalType origEt, IDeclaration externalDecl);
		bool MergedExternalsDetected(ICoreObject type);
		CompilerMessage SetLibraryVersionConflictError(IExternalType et);
		CompilerMessage BuildErrorForLibraryType(IExternalType et, string feedbackId);
		/// <summary>
		/// The two SetError overloads differ in shape. This one takes a compile message, has hidden
		/// and sendTypeChanged flags that both default to false, and returns a bool. The next one
		/// takes a feedback message id and returns nothing.
		/// </summary>
		bool SetError(IExternalType externalType, ICompileMessage error, bool hidden = false, bool sendTypeChanged = false);
		void SetError(IExternalType externalType, string feedbackMessageId);
		void SetSubPartIndex(IXmlPartLine line, int subPartIndex);
		void UpdateTimestamps(UpdateKind updateKind);
		void SetDirty(bool dirty = true);
	}

	/// <summary>
	/// Adds four read-only values to IExternalType. CopyLibElementToProject requires this narrower
	/// type, so a plain IExternalType must be narrowed to a reference before it can be copied.
	/// </summary>
	internal interface IExternalTypeReference : IExternalType
	{
		// Properties
		DateTime StructureModified { get; }
		Guid TrackingGuid { get; }
		uint BlockRid { get; }
		bool UseInstrGuid { get; }
	}

	/// <summary>
	/// Inherits every IExternalTypeManager member and adds index-based access to referenced blocks.
	/// The index-based GetSubPart sits beside the inherited type-based overload.
	/// </summary>
	internal interface IExternalTypeReferenceManager : IExternalTypeManager
	{
		// Methods

		IXmlPartRoot GetSubPart(int index);
		ICoreObject GetReferencedBlock(int fixedIndex);
		IExternalType ReplaceReferencedBlock(IExternalType et, ICoreObject newBlock);
		/// <summary>
		/// fixedIndex defaults to -1 when a caller omits it, and the method returns an int.
		/// </summary>
		int InsertReferencedBlock(ICoreObject newPart, int fixedIndex = -1);
		IExternalType MergeReferencedTypes(int pos, ICoreObject newBlock);
		IEnumerable<TypeLibElementDependency> EnumerateReferencedBlocksInTypeLibrary();
		bool CopyMissingLibElementsToProject();
		ICoreObject CopyLibElementToProject(IExternalTypeReference et);
	}

	/// <summary>
	/// The merges and changes are kept in two dictionaries keyed by int. The HasMerges and
	/// HasChanges flags are exposed separately from the dictionaries.
	/// IStorageManagerBase.AdaptIdents and INamedValueTypeManager.AdaptIdents both accept this
	/// type.
	/// </summary>
	internal interface IIdentChangesDictionary
	{
		// Properties

		bool HasMerges
		{
			get;
		}
		IDictionary<int, int> Merges
		{
			get;
		}
		bool HasChanges
		{
			get;
		}
		IDictionary<int, IdentChange> Changes
		{
			get;
		}
	}

	/// <summary>
	/// Errors are set per declaration and member but reset per line. GetValueError turns a
	/// DefaultValueInfo into a CompilerMessage without taking a member.
	/// </summary>
	internal interface INamedValueTypeDefaultValueErrorHandler
	{
		// Methods

		void SetDefaultValueErrors(IDeclaration declaration, IMember member, CompilerMessage error);
		void ResetDefaultValueErrors(IXmlPartLine line);
		CompilerMessage GetValueError(DefaultValueInfo newDefaultValue);
	}

	/// <summary>
	/// IdentRefId, Name and DefaultValue are all writable. Usages maps MemberID to
	/// CrossRefLocation, and AddUsage and RemoveUsage use that same key. RemoveUsage returns a
	/// CrossRefLocation.
	/// </summary>
	internal interface INamedValueTypeInstance
	{
		// Properties

		int IdentRefId
		{
			get;
			set;
		}
		string Name
		{
			get;
			set;
		}
		DefaultValueInfo DefaultValue
		{
			get;
			set;
		}
		IDictionary<MemberID, CrossRefLocation> Usages
		{
			get;
		}

		// Methods

		void AddUsage(MemberID memberId, CrossRefLocation xRefLocation);
		CrossRefLocation RemoveUsage(MemberID memberId);
	}

	/// <summary>
	/// Usages are added and removed by line, while lookups go by MemberID. GetNamedValueType also
	/// needs a target device object, which the default-value lookup does not.
	/// </summary>
	internal interface INamedValueTypeManager
	{
		// Properties

		IList<INamedValueTypeInstance> NamedValueTypeInstances
		{
			get;
		}

		// Methods

		void AddUsage(IXmlPartLine xmlPartLine);
		void RemoveUsage(IXmlPartLine xmlPartLine);
		INamedValueTypeInstance GetNamedValueTypeInstance(MemberID memberId);
		INamedValueType GetNamedValueType(MemberID memberId, ICoreObject targetDevice);
		DefaultValueInfo GetNamedValueTypeDefaultValue(MemberID memberId);
		bool AdaptIdents(IIdentChangesDictionary changeData);
		void OnContextObjectAccessibilityChanged();
	}

	/// <summary>
	/// Exposes a workflow handler and a type-data factory as read-only properties. It also supplies
	/// a data validator for a given declaration.
	/// </summary>
	internal interface INamedValueTypeManagerServices
	{
		// Properties

		IVersionElementWorkflowHandler VersionElementWorkflowHandlerInstance
		{
			get;
		}
		ITypeDataFactory TypeDataFactoryInstance
		{
			get;
		}

		// Methods

		IExternalTypeDataValidator GetNamedValueTypeDataValidator(IDeclaration declaration);
	}

	/// <summary>
	/// All three properties are read-only here. IWritableNamespaceInfo is the variant through which
	/// HasNamespace can be set.
	/// </summary>
	internal interface INamespaceInfo
	{
		// Properties

		bool HasNamespace
		{
			get;
		}
		string FullyQualifiedName
		{
			get;
		}
		string EntityName
		{
			get;
		}
	}

	/// <summary>
	/// RestoreData takes no arguments, so any data it restores must be held by the container after
	/// GetNameDataMappingAndRemoveData runs. That makes the call order removal first, then restore.
	/// </summary>
	internal interface IRemappingDataContainer
	{
		// Methods

		void GetNameDataMappingAndRemoveData(List<string> forPaths);
		void RestoreData();
	}

	/// <summary>
	/// Combines three information interfaces with slot assignment, a limit check returning a bool,
	/// and an XML round trip. The round trip writes through System.Xml.XmlWriter and reads back
	/// through XmlReader.
	/// </summary>
	internal interface ISlotUsage : IFunctionSlotInformation, ISlotUsageInformation, ILocalStackSizes
	{
		// Methods

		void AssignSlot(ILine line);
		bool CheckLimits();
		void WriteXml(System.Xml.XmlWriter xw);
		void ReadXml(System.Xml.XmlReader xr);
	}

	internal interface ISnapshotDataUpdater
	{
		// Methods

		void UpdateSnapshotData(IDeclaration decl, ICoreObject sourceBlock, ICoreObject prevSourceRoot, ICoreObject newSourceRoot);
	}

	/// <summary>
	/// AllParts is typed as IXmlPartBase, but the dirty-part calls use the concrete XmlPartBase.
	/// AddDirtyPart accepts one and GetDirtyParts yields them, beside DirtyPartCount and a flush
	/// call.
	/// </summary>
	internal interface IStorageManager : IStorageManagerBase
	{
		// Properties

		ICollection<IXmlPartBase> AllParts
		{
			get;
		}
		int DirtyPartCount
		{
			get;
		}
		IErrorStore ErrorStore
		{
			get;
		}
		IExternalTypeInstanceManager ExternalTypeInstanceManager
		{
			get;
		}
		IExternalTypeReferenceManager ExternalTypeReferenceManager
		{
			get;
		}
		IFeedbackContext FeedbackContext
		{
			get;
			set;
		}
		INamedValueTypeManager NamedValueTypeManager
		{
			get;
		}
		bool RefreshConsistencyInfoInUndo
		{
			get;
			set;
		}

		// Methods

		void AddDirtyPart(XmlPartBase xmlPart);
		/// <summary>
		/// Takes the undo change set together with the ObjectIds of deleted parts. On the part
		/// side, IXmlPartBase supplies the DeletedDuringUndo, CreatedDuringUndo and
		/// ChangedDuringUndo hooks.
		/// </summary>
		void ExecuteUndo(IBlockUndoChanges changes, IList<ObjectId> deletedParts);
		void FlushDirtyXmlParts();
		void FlushErrorStore();
		MemberContext GetChildMemberContext();
		string GetDirtyPartString();
		StorageInOut GetStorageInOut();
		/// <summary>
		/// The three HMI flags each default to false, so omitting them passes false for all three.
		/// </summary>
		void SetupArrayDB(string typeName, int upperLimit, bool thisHmiAccessible = false, bool thisHmiVisible = false, bool thisHmiWritable = false);
		void SetupIDBduringClassicUpload();
		/// <summary>
		/// sourceBlock defaults to null and raiseCreatedEvent to true.
		/// RaiseStructureBlockCreatedEvent exists as its own member so the event can also be raised
		/// outside this call.
		/// </summary>
		void SetupStorage(ICoreObject sourceBlock = null, bool raiseCreatedEvent = true);
		/// <summary>
		/// rebuild defaults to true here. ValidateIDB makes rebuild a required argument and also
		/// needs a master block.
		/// </summary>
		ValidationResult ValidateDeclaration(bool rebuild = true, bool rebuildKHPBlock = false);
		ValidationResult ValidateIDB(bool rebuild, ICoreObject masterBlock);
		void ClearStorage(ICoreObject root = null);
		void RefreshConsistencyChecker();
		void RelinkIDBRootPart(ICoreObject masterRoot);
		void ResetRoot(bool resetErrorStore = true);
		void RaiseStructureBlockCreatedEvent();
		/// <summary>
		/// Takes a root and returns an IXmlPartRoot.
		/// </summary>
		IXmlPartRoot SetRoot(IXmlPartRoot root);
		IEnumerable<XmlPartBase> GetDirtyParts();
		/// <summary>
		/// The storage manager argument defaults to null and generateErrors to true.
		/// </summary>
		void RevalidateExternalTypeData(IStorageManager storageManager = null, bool generateErrors = true);
		void TriggerCallerMemoryLayoutFingerprintInvalidation();
	}

	/// <summary>
	/// Holds the members shared with IStorageManager. Several getters take a create flag that
	/// defaults to true: GetConsistencyChecker, GetExtensionMemoryManager, GetSetPoints, and
	/// GetIdentClient through createInstance. CreateNewRootVersion is a nullable bool, so it has
	/// three states: true, false or null.
	/// </summary>
	internal interface IStorageManagerBase
	{
		// Properties

		IEnumerable<IAddOnDataContainer> AddOnDataContainers
		{
			get;
		}
		ICoreObject Block
		{
			get;
		}
		IIECPLTimeStamps BlockTimestamps
		{
			get;
		}
		object BrowsableRoot
		{
			get;
		}
		CommentPartManager CommentPartManager
		{
			get;
		}
		bool ComputeFingerprintForBlockComments
		{
			get;
			set;
		}
		bool? CreateNewRootVersion
		{
			get;
		}
		IDeclaration Declaration
		{
			get;
		}
		MonitoringServer MonitoringServer
		{
			get;
		}
		bool NotifyUpdateInterface
		{
			get;
			set;
		}
		OffsetState OffsetState
		{
			get;
			set;
		}
		ICoreObject RealRootObject
		{
			get;
		}
		IXmlPartRoot Root
		{
			get;
		}
		IStructuralConstantManager StructuralConstantManager
		{
			get;
		}
		Timestamps TimestampsToUpdate
		{
			get;
			set;
		}
		TrackingGuidManager TrackingGuidManager
		{
			get;
		}
		TypeValidator TypeValidator
		{
			get;
		}
		IUnitAccessChecker UnitAccessChecker
		{
			get;
		}
		UDAPartManager UDAPartManager
		{
			get;
		}
		bool UnlockReadOnlyState
		{
			get;
			set;
		}
		bool UpdateDeletedCounter
		{
			get;
		}
		bool UpdateTrackingGuid
		{
			get;
			set;
		}
		bool UseV13OffsetCalculation
		{
			get;
			set;
		}
		IValuePartManager ValuePartManager
		{
			get;
		}
		object ViewContext
		{
			get;
			set;
		}

		// Methods

		bool AdaptIdents(IIdentChangesDictionary changeData);
		bool AdaptIdents(IList<OperandUpdateInfo> operandUpdateInfos);
		IAlarmSynchronizer GetAlarmSynchronizer();
		IConsistencyInfoInternal GetConsistencyChecker(bool create = true);
		IDataBlockOnline GetDataBlockOnlineProvider();
		IExtensionManager GetExtensionManager();
		ExtensionMemoryManager GetExtensionMemoryManager(bool create = true);
		IdentClient GetIdentClient(bool createInstance = true);
		IIdentManagerExternal GetIdentManager();
		PLCLibraryTypeResolver GetLibraryTypeResolver();
		PlcFamily GetPlcFamilyByBlockLanguageLevel();
		/// <summary>
		/// upload defaults to true. The Root property reads the root without taking any argument.
		/// </summary>
		IXmlPartRoot GetRoot(bool upload = true);
		/// <summary>
		/// The signature matches IServiceProvider.GetService, but this interface does not inherit
		/// IServiceProvider. A reference of this type therefore cannot be passed where
		/// IServiceProvider is expected.
		/// </summary>
		object GetService(Type serviceType);
		SetPointsManager GetSetPoints(bool create = true);
		ISnapshotDataProvider GetSnapshotValueProvider();
		bool IsDbRetained();
		IIdentManagerWrapper LoadIdents();
		void MaySkipNewRootVersion();
		void OnCommentChanged();
		void OnStartTransaction();
		void ReleaseIdentManagerReference();
		void ResetOffsets();
		/// <summary>
		/// setCache defaults to true. IsDbRetained reads the retained state.
		/// </summary>
		void SetDbRetainedCache(bool setCache = true);
		void SetDeletedCounter();
		bool ShouldNotifyImplicitRegisterPassing();
		void TriggerUpdateInterface();
		void UpdateTimeStamps(Timestamps timestampsToUpdate);
	}

	/// <summary>
	/// RootInterfaceT is passed by ref, so ReadRoot can fill or replace the caller's variable. The
	/// two Read methods that return LineCollection hand the lines back, while ReadValues and
	/// ReadUdas return nothing.
	/// </summary>
	internal interface IStorageReader
	{
		// Methods

		LineCollection ReadRoot(XmlPartRoot rootPart, ref RootInterfaceT data);
		LineCollection ReadLines(XmlStructurePart part);
		void ReadValues(ValuesExtensionPartBase part);
		void ReadUdas(UDAsExtensionPart part);
	}

	internal interface IStorageUpdater
	{
		// Methods

		void UpdateIDB(IStorageManager storageManager, IDeclaration sourceDecl, bool updateSAO);
		/// <summary>
		/// refreshDecl defaults to false, and the method returns a bool.
		/// </summary>
		bool CopyContextToIDB(IStorageManager manager, ICoreObject sourceRoot, ICoreObject valuesRoot, bool refreshDecl = false);
	}

	/// <summary>
	/// Log collects errors keyed by MemberID, AddErrorsToCompileResult hands them to a
	/// CompileResult, and ClearErrors resets the collection. Clearing before adding would leave the
	/// result without the logged errors.
	/// </summary>
	internal interface IValueErrorLogger
	{
		// Methods

		void Log(MemberID memberId, ICompileMessage error);
		void AddErrorsToCompileResult(CompileResult result);
		void ClearErrors();
	}

	/// <summary>
	/// EventsEnabled can be set directly. TemporarilyDisableEventing and SetContext return
	/// IDisposable, so either change can be scoped with a using statement.
	/// </summary>
	internal interface IValuePartManager
	{
		// Properties

		IDeclaration Declaration
		{
			get;
		}
		bool HasData
		{
			get;
		}
		bool HasStartValues
		{
			get;
		}
		bool CanCopyValuesFromSnapshot
		{
			get;
		}
		bool EventsEnabled
		{
			get;
			set;
		}
		IDictionary<string, Value> Data
		{
			get;
		}
		// Methods

		IDisposable SetContext(SetValueContext context);
		IDisposable TemporarilyDisableEventing();
		/// <summary>
		/// createIfNotExists defaults to false when a caller omits it.
		/// </summary>
		ValuesExtensionPart GetPart(bool createIfNotExists = false);
		ValuesExtensionPart SetValuesPart(ICoreObject changedValuePart);
		void UnloadValuePart();
		void OnUndoRedo(ValuesExtensionPart newValuePart);
		void UpdateIFRValuesFromOnlineBlob(OnlineBinary data);
		bool CanProvideOnlineBinary();
		OnlineBinary GetOnlineBinary();
		void FillFromOnlineValues(ISnapshotDataProvider snapshotDataProvider);
		/// <summary>
		/// Each snapshot copy returns a bool and sets messageId through out. C# requires the
		/// implementation to assign messageId before returning, so callers always receive a value.
		/// </summary>
		bool CopyValuesFromSnapshot(out string messageId);
		bool CopySetPointsFromSnapshot(out string messageId);
		bool CopyRetainsFromSnapshot(out string messageId);
		IDictionary<string, Value> GetAllValues(bool includeDefaultValues = true);
		IDictionary<string, Value> GetValuesByMatchingIdPath(MemberID mid, bool includeChildren = true);
		bool HasStartValue(string path);
		/// <summary>
		/// The two string overloads take a textual value and return a string. The object overload
		/// returns a bool and has a throwIfNotSupported flag with no default.
		/// </summary>
		string SetValue(IMember member, string value);
		string SetValue(MemberID id, string value);
		bool SetValue(IMember member, object value, bool throwIfNotSupported);
		void InternalSetValue(MemberID memberId, string path, Value newValue, bool updateLoadRelevantOnly = false);
		void SetBulkValue(MemberID memberId, byte[] bulkValue, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType);
		string SetLibraryValue(IMember member, string value);
		string SetLibraryValue(IMember rootMember, string path, string value);
		string SetLibraryValue(string path, string value);
		/// <summary>
		/// canHaveValue is a nullable bool that defaults to null, so the caller can pass true,
		/// false or nothing.
		/// </summary>
		Value GetValue(IMember member, ValueSource source, bool? canHaveValue = default);
		Value GetOwnValueOnly(MemberID memberId);
		/// <summary>
		/// Returns the converted IInitInfo and reports a problem through the out error. update
		/// defaults to false.
		/// </summary>
		IInitInfo ConvertValue(IMember member, Value value, out ICompileMessage error, bool update = false);
		void ValidateValues(MemberID memberId, IXmlPartRoot extRoot, bool update = false);
		void ValidateValues(CompileResult result = null, bool force = false, bool update = false);
		bool CanResetAllValuesToDefault();
		bool ResetAllValuesToDefault();
		void ResetConstantValues();
		bool AdaptValues(IMemberPrivate member, ITypeDataPrivate oldType);
		bool AdaptValues(ITypeDataPrivate oldType, ITypeData newType, MemberID memberId);
		void OnStartValueIdentChange(string path, bool updateCodeModified);
		IMember FindMemberByPath(string path);
		string GetNavigationPathFromXRefUId(uint uid);
		void ValidateNamedValuesOnUnitAccessibilityChanged();
	}

	internal interface IVersionElementWorkflowHandler
	{
		// Methods

		void ReleaseVersionElement(ICoreObject root);
		/// <summary>
		/// deferredToDeleteParts is optional and defaults to null.
		/// </summary>
		void DeleteVersionElement(ICoreObject root, PEHashSet<ICoreObject> deferredToDeleteParts = null);
		/// <summary>
		/// partToUpdate defaults to null and keepConstantState to false.
		/// </summary>
		ICoreObject GetFreeVersionElement(IStorageManager manager, IXmlPartBase partToUpdate = null, bool keepConstantState = false);
		void SetBlockAttributesToInterfaceVersionRoot(ICoreObject block, ICoreObject root, bool onlyTimestamps = false, string name = "");
		void LockVersionElement(ICoreObject root, ICoreObject sourceBlock = null, bool checkSourceId = false);
		string GetVersionElementName(IDeclaration decl, bool locked = false);
		void UpdatePartVersionized(IXmlPartBase part);
		void UpdateValuePartVersionized(ValuesExtensionPartBase valuePart);
		void AdaptVersionElementName(IDeclaration decl, ICoreObject curRoot = null);
	}

	internal interface IWritableNamespaceInfo : INamespaceInfo
	{
		/// <summary>
		/// The new modifier hides the getter-only HasNamespace of INamespaceInfo with a get-and-set
		/// version. A reference typed as INamespaceInfo still sees only the getter.
		/// </summary>
		new bool HasNamespace { get; set; }
	}

	/// <summary>
	/// Array DBs and external types take the external block as a core object. Global constants take
	/// a core object, while local constants take a uint path. One RemoveEntryForConstant covers
	/// both kinds of constant, told apart by isLocalConst.
	/// </summary>
	internal interface IXRefAccess
	{
		// Methods

		void CreateXRefEntryForArrayDB(ICoreObject block, ICoreObject externalBlock);
		void CreateEntryForExternalType(XRefSourceParams source, ICoreObject externalBlock);
		void RemoveEntryForExternalType(XRefSourceParams source, ICoreObject externalBlock);
		void CreateEntryForGlobalConstant(XRefSourceParams source, ICoreObject globConst);
		void CreateEntryForLocalConstant(XRefSourceParams source, uint[] localConstPath);
		void RemoveEntryForConstant(XRefSourceParams source, bool isLocalConst);
	}

	/// <summary>
	/// StorageManager and StorageRootPart point from a part back to its owner and root.
	/// PartCoreObject is settable, and ReplacePartCoreObject also swaps it.
	/// </summary>
	internal interface IXmlPartBase
	{
		// Properties

		ICoreObject PartCoreObject
		{
			get;
			set;
		}
		IInterfacePartData PartData
		{
			get;
		}
		InterfacePartKind Kind
		{
			get;
		}
		int ID
		{
			get;
		}
		string XMLBlob
		{
			get;
		}
		uint CRC
		{
			get;
		}
		bool IsVirtual
		{
			get;
		}
		IStorageManager StorageManager
		{
			get;
		}
		IXmlPartRoot StorageRootPart
		{
			get;
		}
		bool IsRootPart
		{
			get;
		}
		bool MergeXML
		{
			get;
			set;
		}

		bool IsDirty
		{
			get;
		}

		// Methods
		bool Has(InterfacePartFlag flags);

		/// <summary>
		/// force defaults to false.
		/// </summary>
		void Load(bool force = false);
		void Flush();
		/// <summary>
		/// Returns a bool, unlike the void SetDirty declared on IExternalTypeManager and
		/// IXmlPartLine.
		/// </summary>
		bool SetDirty(bool dirty = true);
		void Save();
		void DeletePart(MemberID memberID, bool removeIdents);
		bool DeletedDuringUndo();
		void CreatedDuringUndo();
		void ChangedDuringUndo();
		/// <summary>
		/// buffer is an optional char array that defaults to null, and isRoot defaults to true.
		/// </summary>
		void WriteIFR(System.Xml.XmlWriter xw, ICoreObject target, char[] buffer = null, bool isRoot = true);
		void ReplacePartCoreObject(ICoreObject newRoot);
	}

	/// <summary>
	/// Most factory methods return the new ICoreObject. CreateSections instead returns an
	/// IXmlPartRoot, and CreateIDBRoot returns nothing.
	/// </summary>
	internal interface IXmlPartFactory
	{
		// Methods

		ICoreObject CreateRoot(IStorageManager storageManager, InterfacePartKind kind = default, bool addCurrentInterfaceLink = true);
		void CreateIDBRoot(IStorageManager manager, ICoreObject sourceRoot, ICoreObject sourceBlock = null);
		IXmlPartRoot CreateSections(IStorageManager storageManager, ICoreObject sourcePart);
		ICoreObject CreatePart(IStorageManager manager, Section section, bool noCopy = false);
		ICoreObject CreatePart(IStorageManager manager, InterfacePartKind kind, bool noCopy = false, string name = null);
		ICoreObject CreateExtensionPart(IStorageManager manager, InterfacePartKind kind, bool noCopy = false);
		ICoreObject CreateCrippledLibRootPart(IStorageManager context, InterfacePartKind kind, LibBlockRef libRef);
	}

	/// <summary>
	/// Extends both ILine and ILineContainer. Init takes its parent as an ILineContainer, so one
	/// line can act as the parent of another.
	/// </summary>
	internal interface IXmlPartLine : ILine, ILineContainer
	{
		// Properties

		short ImplementationRefId
		{
			get;
			set;
		}
		byte ChangeVersion
		{
			get;
			set;
		}
		MemberContext Context
		{
			get;
		}
		bool IsCommentUserReadOnly
		{
			get;
		}
		bool IsFirstLevelMemberFB
		{
			get;
		}
		bool IsHmiAccessible
		{
			get;
		}
		bool IsHmiReadOnly
		{
			get;
		}
		bool IsHmiVisible
		{
			get;
		}
		bool IsSetPoint
		{
			get;
		}
		int MemberCount
		{
			get;
		}
		ILine OverlayLine
		{
			get;
		}
		Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 RIdRaw
		{
			get;
		}
		uint StoredOverlayMemberID
		{
			get;
			set;
		}
		ParameterArea StoredRemanence
		{
			get;
			set;
		}
		// Methods

		void ChangeInternalID(IMemberPrivate m);
		bool ChangeTypeName(string oldTypeName, string typeName, ICoreObject block = null);
		void CreateLId(ITypeDataPrivate oldTypeData, uint proposedLID = 0);
		void DeleteFromStorage(IMember member);
		/// <summary>
		/// Dispose is declared here, but the interface does not inherit IDisposable. A variable
		/// typed as IXmlPartLine therefore cannot be used directly in a using statement.
		/// </summary>
		void Dispose();
		MemberContext GetChildMemberContext(XmlStructuralPartBase childrenPart);
		void Init(CreationParameters cps, ILineContainer parentLine, Member member);
		void InvalidateType(CompilerMessage error, TypeErrorCategory errorCategory = TypeErrorCategory.Major);
		bool IsStructOrSection();
		void MergeExternalType(int subPartIndex, ICoreObject externalType);
		void OnStructuralConstantChange(IMemberPrivate member, bool createConstUsages = false);
		void OnStructuralConstantInvalid(IMemberPrivate member);
		void OnStructuralConstantNameChange(IMemberPrivate member, bool globConstNameChanged);
		/// <summary>
		/// position defaults to -1, tagObject to null, and oldMemberID to default(MemberID).
		/// </summary>
		void RaiseAddedEvent(IMember member, EventCause cause, int position = -1, object tagObject = null, MemberID oldMemberID = default);
		void RaiseAddedEventInsideUndo();
		void RaiseChangedEvent(MemberProperty changedProperty, object oldValue = null, object newValue = null);
		void RaiseDeletedEvent(IMember member, EventCause cause, string name = null);
		void ResetModificationVersion();
		bool RevalidateType(bool updateStorage, bool revalidate = false);
		bool SetAccessibility(Accessibility accessibility);
		bool SetFlag(bool value, MemberFlags flag);
		bool SetName(string newName, Member member = null, int memberCreationNumber = 0);
		void SetRemanence(ParameterArea newRemanence);
		void SetTypeError(ICompileMessage error);
		/// <summary>
		/// proposedLocalID defaults to 0, and both createConstUsages and cleanupUnusedTypes default
		/// to true. creationParameters defaults to null.
		/// </summary>
		void SetTypeName(string newType, IMemberPrivate member, uint proposedLocalID = 0, bool createConstUsages = true, CreationParameters creationParameters = null, bool cleanupUnusedTypes = true);
		void StoreReparsedType(IMemberPrivate member, ReparseTypeResult reparseResult, CompilerMessage error, bool validateOnly);
		/// <summary>
		/// Every object already has ToString. Declaring it here only makes it an explicit member of
		/// this interface.
		/// </summary>
		string ToString();
		ReparseTypeResult TryReparseType();
		void UpdateBaseParent();
		void UpdateByteBool();
		void ValidateName(bool includeStructs, bool checkExtension = false);
		void ValidateName(MemberID memberId);
		bool IsOverlayAllowed(uint overlayMemberId);
		void SetInternalID(uint id);
		void SetTypeData(ITypeDataPrivate td, ICoreObject relatedBlock = null);
		void SetDirty();
	}
}
