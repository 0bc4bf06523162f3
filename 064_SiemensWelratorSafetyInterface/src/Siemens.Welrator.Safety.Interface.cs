using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.ValueValidator;
using OnlineCreateMode = global::Siemens.Automation.DomainServices.OnlineCreateMode;

namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// Runtime group seen through the online object contract. It derives from IDisposable, so
	/// whoever obtains an instance must release it with Dispose.
	/// </summary>
	public interface IFailsafeRuntimeGroup : IDisposable, IFOnlineObject
	{
		IFailsafeRtgData RuntimegroupData { get; }
		/// <summary>
		/// Takes an offline runtime group as the source of the attributes applied to this object.
		/// </summary>
		void SetAttributes(IFRuntimegroup offlineRtg);
		/// <summary>
		/// The caller passes the consistent-upload setting in for each write; this interface does
		/// not store it.
		/// </summary>
		void WriteToOnlineTree(bool consistentUploadEnabled);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IFailsafeSignatureEventArgs
	{
		/// <summary>
		/// Identifies the object whose change raised the signature event.
		/// </summary>
		ObjectId CausingObjectId { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	// A list of UDTs is a node of the block table's tree (049's FailsafeUdtList is a NodeListBase).
	public interface IFailsafeUdtList : IFailsafeBlockListNode
	{
		MultiLanguageString Name { get; }
		MultiLanguageString[] Path { get; }
		/// <summary>
		/// Binds the list to a folder object and a parent list. Check the bool result before
		/// relying on Name, Path or the elements.
		/// </summary>
		bool Init(ICoreObject folder, IFailsafeUdtList parent);
		/// <summary>
		/// getSubfolders chooses whether elements from nested folders are included along with those
		/// of this folder.
		/// </summary>
		IEnumerable<IFailsafeUdtListElement> GetListElements(bool getSubfolders);
	}
	// A UDT of the list is a node of the block table's tree too (049's FailsafeUdtListElement is one).
	public interface IFailsafeUdtListElement : IFailsafeListElement, IFailsafeBlockListNode
	{
		// Both bases name the core object: it is one.
		new ICoreObject CoreObject { get; }
		IUserDataType Block { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IFailsafeUdtListElementEvents
	{
		event EventHandler TimeStampChanged;
		event EventHandler UsedAndCompiledChanged;
		event EventHandler CompareStateChanged;
		void DeleteOfflineObject();
	}
	public interface IFailsafeUdtTable
	{
		IFailsafeUdtList AllUserDataTypes { get; }
		IClassifier Classifier { get; }
		ICoreObject ControllerTargetCore { get; }
		IFailsafeObjectFactory FailsafeObjectFactory { get; }
		FailsafeConsistencyState FConsistencyState { get; }
		/// <summary>
		/// Keyed by string, so two entries with the same key cannot coexist; Dictionary.Add throws
		/// on a duplicate key.
		/// </summary>
		Dictionary<string, ICoreObject> OfflineUdtList { get; }
		/// <summary>
		/// Kept separately from the offline dictionary, so the same key may appear in both.
		/// </summary>
		Dictionary<string, ICoreObject> OnlineUdtList { get; }
		void Init(ICoreObject controllerTarget);
		/// <summary>
		/// Overload that takes an explicit connection state in addition to the controller target.
		/// </summary>
		void Init(ICoreObject controllerTarget, ConnectionState connectionState);
		/// <summary>
		/// Declared on this interface rather than inherited from IDisposable, so a using statement
		/// on this interface type does not compile.
		/// </summary>
		void Dispose();
		string GetObjectName(ICoreObject udtObject);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IFhwsCalculationContext
	{
		IFModule FModule { get; }
		/// <summary>
		/// Reports whether an F-module is present in this calculation context.
		/// </summary>
		bool HasFModule { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IFunctionalSignatureElementViewProvider
	{
		object CreateViewFor(object decoratedElement);
		IInterfaceMemberDescriptionBuild CreateInterfaceMemberDebugDescriptionBuild();
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// T must be a value type. Block signatures are keyed by IFBlock, so each block maps to exactly
	/// one signature value.
	/// </summary>
	public interface IFunctionalSignaturesBlockData<T> : IFunctionalSignaturesData<T> where T : struct
	{
		IDictionary<IFBlock, T> BlockSignatures { get; }
		/// <summary>
		/// Settable, so the success flag reflects the last value written and not the current
		/// dictionary content.
		/// </summary>
		bool CalculatingSignaturesSuccessful { get; set; }
		void ResetFunctionalSignatures();
	}
	/// <summary>
	/// Read-only view of the overall, software, hardware and communication signatures. T is
	/// restricted to value types.
	/// </summary>
	public interface IFunctionalSignaturesData<out T> where T : struct
	{
		T OverallFunctionalSignature { get; }
		T OverallSystemSignature { get; }
		T SoftwareFunctionalSignature { get; }
		T SoftwareSystemSignature { get; }
		T HardwareFunctionalSignature { get; }
		T HardwareSystemSignature { get; }
		T CommunicationPropertiesSignature { get; }
		T CommunicationAdressSignature { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IGlobalFioStatusOnlineBlock : IDisposable, IFOnlineBlock, IFOnlineObject
	{
		HardwareSignatureTypes HardwareSignatureType { get; set; }
		/// <summary>
		/// A uint, so the stored signature spans 0 to 4294967295 with no sign.
		/// </summary>
		uint HardwareSignatureDuringGeneration { get; set; }
		bool IsFioStatusBlock { get; set; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IHFCapableOnlineService
	{
		event EventHandler<OnlineStateChangedEventArgs> OnlineStateChanged;

		bool IsOnlineObject(IFObject instance);
		bool HasOnlinePartnerType(IFObject offlineObject);
		bool IsOnlineTarget(IProgrammableDevice instance);
		IFObject GetOnlineObject(IFObject offlineObject);
		/// <summary>
		/// This overload lets the caller choose whether state is initialised and which creation
		/// mode is used; the single-argument overload exposes neither choice.
		/// </summary>
		IFObject GetOnlineObject(IFObject offlineObject, bool initializeState, OnlineCreateMode mode);
		/// <summary>
		/// The name states that a transient partner is created only when none exists yet; the
		/// online parent is the object it is placed under.
		/// </summary>
		IFObject CreateTransientOnlinePartnerWhenNotExisting(IFObject offlineObject, IFObject onlineParent);
		/// <summary>
		/// Reverse lookup: maps an online partner back to its offline object.
		/// </summary>
		IFObject FindOfflineObject(IFObject onlinePartner);
		TargetOnlineState GetOnlineState(IFObject target);
		void DeleteOnlineObject(IFObject objectToDelete);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IHardwareAccessorTestMock : IHardwareParameterAccessor
	{
		/// <summary>
		/// Each property holds a raw byte array for one hardware parameter component, on a type
		/// that also serves as a hardware parameter accessor.
		/// </summary>
		byte[] StartValueReplacement { get; set; }
		byte[] PassivationKindReplacement { get; set; }
		byte[] InputStartAddressReplacement { get; set; }
		byte[] OutputStartAddressReplacement { get; set; }
		byte[] SlotNumberReplacement { get; set; }
		byte[] SubSlotNumberReplacement { get; set; }
		byte[] IoStructureDescVersionReplacement { get; set; }
		byte[] IoStructureDescCrcReplacement { get; set; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IHardwareParameterAccessor
	{
		FhwsCalculationProviderSource Source { get; }
		/// <summary>
		/// Returns raw bytes for the requested components, read within the given calculation
		/// context.
		/// </summary>
		byte[] GetData(IFhwsCalculationContext calculationContext, FHSComponents fhsValueComponents);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IInterfaceMemberDescriptionBuild
	{
		IMemberDescriptionInfo CreateInterfaceMemberPartInfo(InterfaceMemberValueType valueType, string memberName);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// The sole purpose of this decorator is to provide a common access for
	/// loading paths from different sources - visi connection / project etc.
	/// </summary>
	public interface ILoadConnectionDecorator
	{
		ILoadConnection DomainServiceLoadConnection { get; }
		ICoreObject OfflineTarget { get; }
		string OfflineTargetName { get; }
		ICoreObject OnlineTarget { get; }
		ICoreObject CardReaderSlot { get; }
		IOnlineItemAccess OnlineItemAccess { get; }
		Siemens.Automation.OnlineAccess.OnlineInterface.IConnection Connection { get; }
		Siemens.Automation.OMSPlus.Managed.ClientSession ClientSession { get; }

		/// <summary>
		/// The bool result reports whether the connection was re-established.
		/// </summary>
		bool ReConnect();
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ILoadServiceNotifications
	{
		IFLoadServiceNotifications DownloadServiceNotifications { get; }
		IFLoadServiceNotifications UploadServiceNotifications { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ILogHandler
	{
		void Publish(ILogMessage logMessage);

		string Name { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ILogHandlerManager
	{
		/// <summary>
		/// Returns a manager, which allows AddHandler calls to be chained.
		/// </summary>
		ILogHandlerManager AddHandler(ILogHandler logHandler);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ILogMessage
	{
		/// <summary>
		/// All message fields have setters, so a handler receives whatever values were last
		/// assigned.
		/// </summary>
		DateTime DateTime { get; set; }
		Level Level { get; set; }
		Category Category { get; set; }
		string Message { get; set; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ILogger
	{
		void DefaultInitialization();
		ILogHandlerManager LogHandlerManager { get; }
		void Log(Category category);
		void Log(string message, Category category);
		/// <summary>
		/// The overloads differ in how much is supplied: category only; message and category; or
		/// level, message and category.
		/// </summary>
		void Log(Level level, string message, Category category);
		bool IsValid();
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IMemberDescriptionInfo
	{
		InterfaceMemberValueType InterfaceMemberValueType { get; }
		string InfoData { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface INonPersistedDevSettings
	{
		bool IsNonPersistedSettingActive(DevelopmentSettings developmentSetting);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// Interface for registering and de-registering callbacks related to online state and callback
	/// functions related to ValueChanged event of the SafetyEnvironmentStatus
	/// </summary>
	public interface IOnlineEventProvider
	{
		/// <summary>
		/// Subscribe to the OperationMode Changed event. This happens when Cpu is RUN or STOP.
		/// </summary>
		/// <param name="cpu">The CPU that was selected.</param>
		/// <param name="callback">The action that needs to be performed as a result of OperationMode Changed event</param>
		void SubscribeOperationModeChangedEvent(ICoreObject cpu, System.Action callback);

		/// <summary>
		/// Unsubscribe the OperationMode Changed event.
		/// </summary>
		/// <param name="cpu">The CPU that was selected.</param>
		/// <param name="callback">The action that needs to be performed as a result of OperationMode Changed event</param>
		void UnsubscribeOperationModeChangedEvent(ICoreObject cpu, System.Action callback);

		/// <summary>
		/// Gets fired when online state changes for example if PLC goes online or offline. This should be fired for the first time when the PLC goes online.
		/// </summary>
		/// <param name="cpu">The CPU that was selected.</param>
		/// <param name="callback">The action that needs to be performed as a result of Online State Changed event</param>
		void SubscribeOnlineStateChangedEvent(ICoreObject cpu, System.Action<OnlineState, ICoreObject> callback,
			OnlineEventPriority priority = OnlineEventPriority.Normal);

		/// <summary>
		/// Unsubscribe the Online State Changed event.
		/// </summary>
		/// <param name="cpu">The CPU that was selected.</param>
		/// <param name="callback">The action that needs to be performed as a result of Online State Changed event</param>
		void UnsubscribeOnlineStateChangedEvent(ICoreObject cpu, System.Action<OnlineState, ICoreObject> callback);

		/// <summary>
		/// Subscribe to the ValueChanged event. This should be fired whenever SafetyEnvironmentStatus changes.
		/// </summary>
		/// <param name="cpu">The CPU that was selected.</param>
		/// <param name="callback">The method that needs to be performed as a result of ValueChanged Event. the ValueChanged event can contain other MultiESValues rather than only "SafetyEnvironmentStatusValue"</param>
		void SubscribeMultiESChangeEvent(ICoreObject cpu, System.Action<OnlineValueChanged> callback);

		/// <summary>
		/// Unsubscribe the ValueChanged event.
		/// </summary>
		/// <param name="cpu">The CPU that was selected.</param>
		/// <param name="callback">The method that needs to be performed as a result of ValueChanged Event. the ValueChanged event can contain other MultiESValues rather than only "SafetyEnvironmentStatusValue"</param>
		void UnSubscribeMultiESChangeEvent(ICoreObject cpu, System.Action<OnlineValueChanged> callback);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// Interface class for failsafe online version
	/// </summary>
	public interface IOnlineFailsafeVersion
	{
		string Name { get; }
		int ID { get; }
		short Type { get; }
		string Description { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IOnlinePasswordData
	{
		bool HasData { get; }
		/// <summary>
		/// Version is exposed next to the raw bytes so that consumers can tell byte layouts apart.
		/// </summary>
		int Version { get; }
		byte[] Bytes { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IOpcUaSafetySystemVersionChanged
	{
		/// <summary>
		/// Inputs arrive as a read-only string-keyed map of untyped values; a consumer must cast
		/// each value it reads.
		/// </summary>
		void HandleSafetySystemVersionChanged(IReadOnlyDictionary<string, object> inputs);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	internal interface IPartValueElementsProvider
	{
		IEnumerable<IVisualizationFormatterConsumer> ValueElements { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IPeripheryAddressInfoManager
	{
		KnowHow.ModuleAddressHandling.IPlcsPeripheryAddressInfos GetOrCreatePeripheryAdressInfos();
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IPlusHwcnInfo
	{
		/// <summary>
		/// Try-style lookup. The bool result tells whether the attribute was obtained, and C#
		/// requires the out value to be assigned on every return path.
		/// </summary>
		bool TryGetAttribute(string attributeName, IUnspecificCpu cpu, IFModule module, out object attribute);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IPlusRuntimegroupManager : IRuntimegroupManager
	{
		void UpdateControlBlocks(IFProgram fProgram);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IProcessingBlockRelevantDataChangeProvider : IDisposable
	{
		event ProcessorBlockChangedHandler OnPreProcessorBlockAttributeChanged;
		event ProcessorBlockChangedHandler OnPostProcessorBlockAttributeChanged;
		event ProcessorBlockNameChangedHandler OnPreProcessorBlockNameChanged;
		event ProcessorBlockNameChangedHandler OnPostProcessorBlockNameChanged;
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IProductExtender
	{
		/// <summary>
		/// input defaults to null. T must be a reference type that implements ISafetyExtension, and
		/// several matches can be returned.
		/// </summary>
		IEnumerable<T> Get<T>(object input = null) where T : class, ISafetyExtension;
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IProvidePeripheryAddressInfoManager
	{
		IPeripheryAddressInfoManager PeripheryAddressInfoManager { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IRevalidateFTagOnModuleInfoChanges
	{
		void OnModuleInfoUpdate(IFModule fModule, ModuleChangeState moduleChangeState);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IRidLinkElement
	{
		/// <summary>
		/// Link between two elements identified by unsigned source and target ids.
		/// </summary>
		uint SourceRid { get; }
		uint TargetRid { get; }
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IRuntimegroupBlFactory
	{
		IRuntimegroupManager CreateRuntimegroupManager(IFCpu cpu);
		IRuntimegroupValues CreateRuntimegroupValues(IFCpu cpu);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IRuntimegroupChangeConsumer
	{
		IProcessingBlockRelevantDataChangeProvider GetProcessingBlockRelevantDataChangeProviderFor(IFRuntimegroup runtimegroup);
		/// <summary>
		/// Subscribers must be unregistered with the same runtime group and handler they registered
		/// with.
		/// </summary>
		void RegisterNotifications(IFRuntimegroup coreRuntimegroupId, EventHandler<CallStructureEventArgs> subscriber);
		void UnregisterNotifications(IFRuntimegroup fRuntimegroup, EventHandler<CallStructureEventArgs> subscriber);
		IEnumerable<ICoreObject> GetMainSafetyCallers(IFRuntimegroup fRuntimegroup);
		/// <summary>
		/// Count counterpart of GetMainSafetyCallers for the same runtime group.
		/// </summary>
		int GetMainSafetyCallerCount(IFRuntimegroup fRuntimegroup);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IRuntimegroupCoreLifeCycle
	{
		/// <summary>
		/// Creates a runtime group from its cyclic interrupt block, its main safety block and the
		/// instance DB of that main block.
		/// </summary>
		IFRuntimegroup CreateRuntimegroup(IFCpu cpu, string runtimegroupName, IOfflineBlockBase obBlock,
			IFCodeBlock mainSafetyBlock, IFInstanceDataBlock mainSafetyIDB);

		/// <summary>
		/// The bool result reports whether the runtime group was deleted.
		/// </summary>
		bool DeleteRuntimegroup(IFRuntimegroup runtimegroup);
		bool ChangeRuntimegroupCyclicInterrupt(IFRuntimegroup runtimeGroup, IOfflineBlockBase cyclicInterrupt);
		bool ChangeRuntimegroupSafetyMain(IFRuntimegroup runtimeGroup, IFBlock safetyMain);
		bool ChangeRuntimegroupSafetyMainIDB(IFRuntimegroup runtimeGroup, IFInstanceDataBlock safetyMainIdb);
		/// <summary>
		/// Returns void, unlike the other Change methods, so the caller gets no success result.
		/// </summary>
		void ChangeRuntimegroupPreProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase preProcessingBlock);

		void ChangeRuntimegroupPostProcessingBlock(IFRuntimegroup runtimeGroup,
			ICodeBlockBase postProcessingBlock);

		/// <summary>
		/// Returns the communication object created for the given shared data block.
		/// </summary>
		IFRuntimegroupCommunication AddRuntimegroupCommunication(IFRuntimegroup runtimegroup, IFSharedDataBlock communicationDb);
		bool ChangeRuntimegroupCommunication(IFRuntimegroupCommunication communication, IFSharedDataBlock newCommunicationDb);
		bool RemoveRuntimegroupCommunication(IFRuntimegroupCommunication communication);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// Encapsulates the general runtime group related calculation processes.
	/// </summary>
	public interface IRuntimegroupLogic : IClassifierRuntimegroupLogic
	{
		/// <summary>
		/// Finds failsafe blocks of a specific safety CPU by type.
		/// </summary>
		/// <param name="controllerTarget">The ICoreObject instance that returns the safety-CPU</param>
		/// <param name="blockType">The type of the block that should be found</param>
		/// <param name="excludeRTGMainSafety">A runtimegroup which should be excluded</param>
		/// <returns>A collection of ICoreObjects that matches the filter arguments</returns>
		Dictionary<string, IBlock> FindFailsafeBlocksByType(
			ICoreObject controllerTarget,
			BlockClass blockType,
			IFRuntimegroup excludeRTGMainSafety);

		/// <summary>
		/// Finds standard blocks of a specific safety CPU by type.
		/// </summary>
		/// <param name="controllerTarget">The ICoreObject instance that returns the safety-CPU</param>
		/// <param name="blockType">The type of the block that should be found</param>
		/// <returns>A collection of ICoreObjects that matches the filter arguments</returns>
		Dictionary<string, IBlock> FindStandardBlocksByType(
			ICoreObject controllerTarget,
			BlockClass blockType);

		/// <summary>
		/// Finds valid failsafe main safety blocks for a specific runtimegroup.
		/// </summary>
		/// <param name="controllerTarget">The ICoreObject instance that returns the safety-CPU</param>
		/// <param name="runtimegroup">The runtimegroup that should be used</param>
		/// <returns>A collection of ICoreObjects that matches the filter arguments</returns>
		Dictionary<string, IBlock> FindAllValidMainSafetyBlocks(
			ICoreObject controllerTarget,
			IFRuntimegroup runtimegroup);

		/// <summary>
		/// Finds valid standard blocks for a specific runtimegroup.
		/// </summary>
		/// <param name="controllerTarget">The ICoreObject instance that returns the safety-CPU</param>
		/// <param name="runtimegroup">The runtimegroup that should be used</param>
		/// <returns>A collection of ICoreObjects that matches the filter arguments</returns>
		Dictionary<string, IBlock> FindAllValidStandardBlocks(
			ICoreObject controllerTarget,
			IFRuntimegroup runtimegroup);

		/// <summary>
		/// Finds valid instance data blocks (IDBs) for main safety blocks.
		/// </summary>
		/// <param name="controllerTarget">The ICoreObject instance that returns the safety-CPU</param>
		/// <param name="functionBlock">The functionblock that should be used</param>
		/// <param name="excludeRTGInstanceDataBlock">A runtimegroup which should be excluded</param>
		/// <returns>A collection of ICoreObjects that matches the filter arguments</returns>
		Dictionary<string, IBlock> FindValidIDBBlocks(
			ICoreObject controllerTarget,
			IBlock functionBlock,
			IFRuntimegroup excludeRTGInstanceDataBlock);

		/// <summary>
		/// Determines an block number.
		/// </summary>
		/// <param name="block">The block.</param>
		/// <returns>The block number.</returns>
		int GetBlockNumber(IBlock block);

		/// <summary>
		/// Calculates the highest free block number based on the requested block class backwards.
		/// </summary>
		/// <param name="controllerTarget">The safety cpu.</param>
		/// <param name="blockType">The block class.</param>
		/// <param name="fromNumber">The number an increment should start with.</param>
		/// <returns>The number that can be used.</returns>
		int GetPreviousFreeBlockNumber(
			ICoreObject controllerTarget,
			BlockClass blockType,
			int fromNumber);

		/// <summary>
		/// Calculate a free block number based on ranges and requested block class for plus.
		/// </summary>
		/// <param name="fCpu">The safety cpu.</param>
		/// <param name="blockType">The block class.</param>
		/// <param name="blockRanges">List of block ranges.</param>
		/// <returns>Free block number found or standard value.</returns>
		int CalculateFreeBlockNumberPlus(
			IFCpu fCpu,
			BlockClass blockType,
			IEnumerable<BlockRange> blockRanges);

		/// <summary>
		/// Calculate a free block number based on ranges and requested block class for classic.
		/// </summary>
		/// <param name="fCpu">The safety cpu.</param>
		/// <param name="blockType">The block class.</param>
		/// <param name="blockRanges">List of block ranges.</param>
		/// <param name="callerType">The caller type.</param>
		/// <param name="callerNumber">The caller number.</param>
		/// <returns>Free block number found or standard value.</returns>
		int CalculateFreeBlockNumberClassic(
			IFCpu fCpu,
			BlockClass blockType,
			IEnumerable<BlockRange> blockRanges,
			BlockClass callerType,
			int callerNumber);

		/// <summary>
		/// Calculates the highest free block number based on the requested block class.
		/// </summary>
		/// <param name="controllerTarget">The safety cpu.</param>
		/// <param name="blockType">The block class.</param>
		/// <param name="fromNumber">The number an increment should start with.</param>
		/// <returns>The number that can be used.</returns>
		int GetNextFreeBlockNumber(
			ICoreObject controllerTarget,
			BlockClass blockType,
			int fromNumber);

		/// <summary>
		/// Gets the runtimegroup name with the used cyclic interrupt block.
		/// </summary>
		/// <returns>The runtimegroup name</returns>
		string GetRuntimegroupNameExtended(IFRuntimegroup runtimegroupInfo);

		/// <summary>
		/// Gets the cyclic interrupt block from the runtimegroup.
		/// </summary>
		/// <param name="runtimegroupInfo">Runtimegroup to get the IDB from</param>
		/// <returns>cyclic interrupt block if any other null</returns>
		System.Collections.IList GetCyclicInterrupt(
			IFRuntimegroup runtimegroupInfo);

		/// <summary>
		/// Gets the instance data block from the runtimegroup.
		/// </summary>
		/// <param name="controllerTarget">The safety-CPU.</param>
		/// <param name="runtimegroupInfo">Runtimegroup to get the IDB from</param>
		/// <returns>instance data block if any otherwise null</returns>
		System.Collections.IList GetInstanceDataBlock(
			ICoreObject controllerTarget,
			IFRuntimegroup runtimegroupInfo);

		/// <summary>
		/// Create default runtimegoups if possible. This method is run only for logon
		/// </summary>
		/// <param name="controllerTarget">The safety-CPU</param>
		void CreateDefaultRuntimegroup(ICoreObject controllerTarget);

		/// <summary>
		/// Returns the communications block for a given runtimegroup
		/// </summary>
		/// <param name="controllerTarget">The safety-CPU</param>
		/// <param name="runtimegroup">The runtimegroup</param>
		System.Collections.IList GetAllCommunicationBlocks(ICoreObject controllerTarget, IFRuntimegroup runtimegroup);

		/// <summary>
		/// Get the runtime group communications
		/// </summary>
		/// <param name="runtimegroup">The runtime group</param>
		/// <returns>The runtime group communications</returns>
		ICoreObject GetRuntimegroupCommunication(IFRuntimegroup runtimegroup);

		/// <summary>
		/// Get the runtimegroup communication block.
		/// </summary>
		/// <param name="communication">The runtimegroup communication</param>
		/// <returns>Communication block</returns>
		ICoreObject GetRuntimegroupCommunicationBlock(IFRuntimegroupCommunication communication);

		/// <summary>
		/// Determines if name is existing at the safety CPU
		/// </summary>
		/// <param name="controllerTarget">The Controller</param>
		/// <param name="name">The runtimegroup name</param>
		/// <returns>True if name isn't existing</returns>
		bool IsUniqueRuntimegroupName(ICoreObject controllerTarget, string name);

		/// <summary>
		/// Get the minimum cycle time of the runtime group
		/// </summary>
		/// <param name="targetFamily">The target family (e.g. S7-1500S or similar)</param>
		int GetMinimumRuntimegroupCycletime(string targetFamily);

		/// <summary>
		/// Get the maximum cycle time of the runtime group
		/// </summary>
		/// <param name="targetFamily">The target family (e.g. S7-1500S or similar)</param>
		int GetMaximumRuntimegroupCycletime(string targetFamily);

		IBlocksFinder BlocksFinder { get; }
		bool IsRuntimegroupNameUnique(IFCpu cpu, string runtimegroupName);
		bool IsSynchronousCycleAllowed(IFCpu fCpu);
		/// <summary>
		/// The priority is checked against the given runtime group rather than against the CPU
		/// alone.
		/// </summary>
		bool IsFobPriorityValid(IFRuntimegroup fRuntimegroup, int priority);
		/// <summary>
		/// Upper cycle-time limit for one runtime group, as opposed to the CPU-wide limits below.
		/// </summary>
		int GetRtgMaxCycleTimeLimit(IFRuntimegroup fRuntimegroup);
		/// <summary>
		/// The time factor and time unit together describe how the integer cycle times of this CPU
		/// are scaled.
		/// </summary>
		int GetTimeFactor(IFCpu fCpu);
		TimeUnit GetTimeUnit(IFCpu fCpu);
		int GetMinimumCycleTime(IFCpu fCpu);
		int GetMaximumCycleTime(IFCpu fCpu);
		int GetMinimumFobCycleTime(IFCpu fCpu);
		int GetMaximumFobCycleTime(IFCpu fCpu);
		int GetMinimumFobPhaseShift(IFCpu fCpu);
		int GetMaximumFobPhaseShift(IFCpu fCpu);
		int GetFobPrioritySynchronousMinimum(IFCpu fCpu);
		int GetFobPrioritySynchronousMaximum(IFCpu fCpu);
		int GetFobPriorityMinimum(IFCpu fCpu);
		int GetFobPriorityMaximum(IFCpu fCpu);
		string GetInitialCallerNamePlus(IFCpu fCpu);

		/// <summary>
		/// The classic caller name depends on the interrupt number, the free caller number, whether
		/// this is the first valid group to add, and the default and current block classes.
		/// </summary>
		string GetInitialCallerNameClassic(IFCpu fCpu, int numberInterrupt, int freeCallerNumber,
			bool isFirstValidRtgToAdd, BlockClass defType, BlockClass curType);

		List<BlockRange> GetObBlockRanges(ICoreObject controllerTarget);
		/// <summary>
		/// Returns the validator used for runtime group values.
		/// </summary>
		IRuntimeGroupValueValidator Validator();
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IRuntimegroupManager
	{
		/// <summary>
		/// Creation arguments are passed by name in a collection rather than as typed parameters.
		/// </summary>
		IFRuntimegroup CreateRuntimegroup(NameObjectCollection arguments);
		bool RemoveRuntimegroup(IFRuntimegroup runtimeGroup);
		bool ChangeRuntimegroupCyclicInterrupt(IFRuntimegroup runtimeGroup, IOfflineBlockBase cyclicInterrupt);
		/// <summary>
		/// The target OB subtype is passed as a string.
		/// </summary>
		bool ChangeFobSubtype(IFRuntimegroup runtimeGroup, string targetObSubType);

		bool ChangeRuntimegroupSafetyMain(IFRuntimegroup runtimeGroup, IFBlock safetyMain);
		bool ChangeRuntimegroupSafetyMainIDB(IFRuntimegroup runtimeGroup, IFInstanceDataBlock safetyMainIdb);
		void ChangeRuntimegroupPreProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase preProcessingBlock);
		void ChangeRuntimegroupPostProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase postProcessingBlock);

		IFRuntimegroupCommunication AddRuntimegroupCommunication(IFRuntimegroup runtimegroup,
			IFSharedDataBlock communicationDb);

		bool ChangeRuntimegroupCommunication(IFRuntimegroupCommunication communication, IFSharedDataBlock communicationDb);
		bool RemoveRuntimegroupCommunication(IFRuntimegroupCommunication communication);
		/// <summary>
		/// The same operation is offered on IRuntimegroupLogic, which takes an ICoreObject target
		/// instead of an IFCpu.
		/// </summary>
		void CreateDefaultRuntimegroup(IFCpu cpu);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface IRuntimegroupValues
	{
		#region Properties

		/// <summary>
		/// Gets the maximum name number of alternativ name if name used
		/// </summary>
		int FobNameMaximumAlternativeSuffix { get; }
		string FobSubtypeDefault { get; }
		int FobNumberDefaultCyclicInterrupt { get; }
		int FobCycleTimeDefault { get; }
		/// <summary>
		/// A double factor, so it can scale a cycle time by a non-integer amount.
		/// </summary>
		double DefaultMaxCycleTimeFactorForRtg { get; }
		/// <summary>
		/// Warning counterpart of the maximum cycle-time factor, also a double.
		/// </summary>
		double DefaultWarningCycleTimeFactorForRtg { get; }
		int HCpuLatchingTimeOffset { get; }
		int FobCycletimeMin { get; }
		int FobCycletimeMax { get; }
		int FobSynchronousCycletimeMax { get; }
		int FobSynchronousCycletimeWarn { get; }
		int FobSynchronousCycleDelaytimeMax { get; }
		int FobPhaseShiftDefault { get; }
		int FobPhaseShiftMin { get; }
		int FobPhaseShiftMax { get; }
		int RtgNameMaximumLength { get; }
		int FobPriorityMinimum { get; }
		int FobPriorityMaximum { get; }
		int FobPriorityDefault { get; }
		int FobPrioritySynchronousMinimum { get; }
		int FobPrioritySynchronousMaximum { get; }
		int FobPrioritySynchronousDefault { get; }
		TimeUnit TimeUnit { get; }
		int RtgCycletimeMin { get; }
		int RtgCycletimeMax { get; }
		int RtgSynchronousCycletimeMax { get; }
		int TimeFactor { get; }
		int TimeDigitMaximum { get; }
		/// <summary>
		/// TimeHardMaximum and TimeHardMinimum bound the time values; TimeDigitMaximum limits how
		/// many digits they may have.
		/// </summary>
		int TimeHardMaximum { get; }
		int TimeHardMinimum { get; }
		/// <summary>
		/// Upper bound on the number of runtime groups per CPU.
		/// </summary>
		int MaximumNumberOfRuntimeGroups { get; }

		#endregion
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyCpuBlockRange
	{
		BlockRange GetBlockRange(ICoreObject controllerTarget, RangeType type);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyCpuClassifier
	{
		bool IsInDomain(ICoreObject controllerTarget);
		bool IsFModeNeeded(ICoreObject controllerTarget);
		bool ShouldCreateInitialRtg(ICoreObject controllerTarget);
		bool IsOpennessDownloadAllowed(ICoreObject controllerTarget);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyLocationNavigatorClient
	{
		ILocationNavigator GetLocationNavigatorForModule(ICoreObject controllerTarget, ICoreObject module, string feedbackMessageId);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyModeDeactivationService
	{
		bool CanDeactivate();

		bool TryDeactivate();
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyModeService : IDisposable
	{
		/// <summary>
		/// Numbers of the runtime groups that are reported as not called.
		/// </summary>
		List<int> NotCalledRtgNumbers { get; }
		bool IsDeactivatedSafetyModeTimerActive { get; }

		SafetyModeState GetSafetyModeStateSync();

		/// <summary>
		/// Paired with GetSafetyModeStatePostAction.
		/// </summary>
		SafetyModeState GetSafetyModeStatePreAction();
		void GetSafetyModeStatePostAction();

		/// <summary>
		/// forceUpdate defaults to false.
		/// </summary>
		SafetyModeState GetSafetyModeStateAsync(bool forceUpdate = false);

		SafetyModeState DeactivateSafetyModeState();

		bool RestartDeactivatedSafetyModeTimer();

		bool CanDeactivate();

		/// <summary>
		/// Overload that also reports a message flag through the out parameter.
		/// </summary>
		bool CanDeactivate(out bool message);


		/// <summary>
		/// The flag is set for a specific controller that is passed in.
		/// </summary>
		void SetSafetyModeCanBeDisabled(ICoreObject controller,bool value);

		/// <summary>
		/// The remaining time is given in milliseconds; the bool result tells whether a timeout
		/// value was available.
		/// </summary>
		bool TryGetDeactivatedSafetyModeTimeout(out int remainingTimeMs);

		event EventHandler<SafetyModeEventArgs> SafetyModeChangedEvent;
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyModeServiceFactory
	{
		ISafetyModeService GetOrCreateSafetyModeService(ICoreObject controllerTarget);
		/// <summary>
		/// Overload that resolves the service from a failsafe connection instead of a controller
		/// target.
		/// </summary>
		ISafetyModeService GetOrCreateSafetyModeService(IFailsafeConnection connection);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyModeSupportBlock : IDisposable, IFOnlineBlock, IFOnlineObject
	{
		bool QOutput { get; }
		bool HasDeactivatedSafetyModeTimeout { get; }
		int ModeWdTimeInput { get; }
		int RemainingModeTimeOutput { get; }

		/// <summary>
		/// Writes an unsigned value to the block input. The bool result reports whether the write
		/// succeeded.
		/// </summary>
		bool WriteSafetyModeBlockInInput(uint value);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyPrintingExtension : ISafetyExtension
	{
		/// <summary>
		/// Try-style: the bool result tells whether the request was handled, and output carries the
		/// result.
		/// </summary>
		bool HandleDataRequest(object input, out object output);
		
		/// <summary>
		/// Same pattern as HandleDataRequest, but for layout requests.
		/// </summary>
		bool HandleLayoutRequest(object input, out object output);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyProductExtension
	{
		/// <summary>
		/// Returns a single object, whereas IProductExtender.Get returns an enumerable of T.
		/// </summary>
		object Get<T>(object input = null) where T : class, ISafetyExtension;
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ISafetyWipeExtension : ISafetyExtension
	{
		/// <summary>
		/// Takes the failsafe CPU whose data is to be wiped.
		/// </summary>
		void WipeFCpu(IFCpu fcpu);
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// Defines the interface for providing standard values.
	/// </summary>
	public interface IStandardValues
	{
		/// <summary>
		/// Gets the standard values.
		/// </summary>
		/// <returns>List with standard values</returns>
		System.Collections.IList GetStandardValues();
	}
}
namespace Siemens.Welrator.Safety.Interface
{
	public interface ITransientPropertyInformationContainer
	{
		void SetProgrammeUpdatedState();
	}
}
