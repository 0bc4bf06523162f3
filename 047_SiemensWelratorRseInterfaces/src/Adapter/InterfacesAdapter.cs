using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Adapter
{
	#region Adapter.IStation
	/// <summary>
	/// Das IStation beschreibt eine Station
	/// </summary>
	public interface IStation
	{
		/// <summary>
		/// Alle Module der Station
		/// </summary>
		/// <value></value>
		ReadOnlyCollection<IModuleContainer> ModuleContainers
		{ get; }

		/// <summary>
		/// Alle Master der Station
		/// </summary>
		/// <value></value>
		ReadOnlyCollection<IMasterSystem> MasterSystems
		{ get; }

		/// <summary>
		/// The alarm manager given to Init is exposed here.
		/// </summary>
		IDiagnosticAlarmManager AlarmManager { get; }

		/// <summary>
		/// IsHSystem
		/// </summary>
		/// <returns></returns>
		bool IsHSystem();

		/// <summary>
		/// Is300Cpu
		/// </summary>
		/// <returns></returns>
		bool Is300Cpu();

		/// <summary>
		/// Is400Cpu
		/// </summary>
		/// <returns></returns>
		bool Is400Cpu();

		/// <summary>
		/// IsPCStation
		/// </summary>
		/// <returns></returns>
		bool IsPCStation();

		/// <summary>
		/// IsSoftCpu
		/// </summary>
		bool IsSoftCpu();

		/// <summary>
		/// GetSfmFBToGenerate
		/// </summary>
		/// <returns></returns>
		int GetSfmFBToGenerate();

		/// <summary>
		/// GetSfmDBToGenerate
		/// </summary>
		/// <returns></returns>
		int GetSfmDBToGenerate();

		/// <summary>
		/// GetSfmFCToGenerate
		/// </summary>
		/// <returns></returns>
		int GetSfmFCToGenerate();

		/// <summary>
		/// GetSfmGlobalDBList
		/// </summary>
		/// <param name="OnlyDBsInUse"></param>
		/// <returns></returns>
		IList<int> GetSfmGlobalDBList(bool OnlyDBsInUse);

		/// <summary>
		/// GetMaxNumberOfSimultaneousMessages
		/// </summary>
		/// <returns></returns>
		int GetMaxNumberOfSimultaneousMessages();

		/// <summary>
		/// OBIsSupported
		/// </summary>
		/// <param name="obNumber"></param>
		/// <returns></returns>
		bool OBIsSupported(int obNumber);

		/// <summary>
		/// GetStdTextListIds
		/// </summary>
		/// <returns></returns>
		IList<int> GetStdTextListIds();

		/// <summary>
		/// TMSSupportActive
		/// </summary>
		/// <returns></returns>
		bool TMSSupportActive();

		/// <summary>
		/// GenerationCreateUserFB
		/// </summary>
		/// <returns></returns>
		bool GenerationCreateUserFB();

		/// <summary>
		/// GenerationCreateUserDB
		/// </summary>
		/// <returns></returns>
		bool GenerationCreateUserDB();

		/// <summary>
		/// CpuSupportsSFC107
		/// </summary>
		/// <returns></returns>
		bool CpuSupportsSfc107();

		/// <summary>
		/// SupportedSFCList
		/// </summary>
		/// <returns></returns>
		IList<int> SupportedSFCList();

		/// <summary>
		/// GetCpuSlot
		/// </summary>
		/// <returns></returns>
		int GetCpuSlot();

		/// <summary>
		/// RS555 Liste aller Vendor-Bibliotheken und Objekte generiert, die Referenzen auf SFBs enthalten(rekursiv)
		/// </summary>
		/// <returns></returns>
		List<VendorSpecificDiagnosticBlockInfo> GetManufacturerSpecificBlocks();

		/// <summary>
		/// GetPLCFirmwareVersionBaugruppeTmp
		/// </summary>
		/// <param name="Version">Hauptversion</param>
		/// <param name="SubVersion">Subversion</param>
		void GetPLCFirmwareVersion(out long Version, out long SubVersion);

		/// <summary>
		/// Fills the station; the collections above are read-only, so their content comes from this
		/// call. Call it before any other member.
		/// </summary>
		void Init(IList<IModuleContainer> containers, IList<IModule> modules, IList<IMasterSystem> masterSystems,
			IRseSettingsProxy rseSettings, IServiceProvider serviceProvider, IDiagnosticAlarmManager alarmManager);
	}
	#endregion

	#region Adapter.IModuleContainer
	/// <summary>
	/// Das Interface IModuleContainer beschreibt einen Baugruppenträger
	/// </summary>
	public interface IModuleContainer : IComponent
	{
		/// <summary>
		/// Alle Module, die im RSE-Baum (Card-Stand und S5) zu finden sind.
		/// </summary>
		/// <value></value>
		ReadOnlyCollection<IModule> Modules
		{ get; }

		/// <summary>
		/// Ein Module hinzufügen
		/// </summary>
		/// <param name="dnnModule"></param>
		void Add(IModule dnnModule);

		/// <summary>
		/// GetSlaveAlarmMode
		/// </summary>
		/// <returns></returns>
		SlaveAlarmModes GetSlaveAlarmMode();

		/// <summary>
		/// IsS5Rack
		/// </summary>
		/// <returns></returns>
		bool IsS5Rack();

		/// <summary>
		/// IsIepbLink
		/// </summary>
		/// <returns></returns>
		bool IsIepbLink();

		/// <summary>
		/// IsPBStationOnIepbLink
		/// </summary>
		/// <returns></returns>
		bool IsPBStationOnIepbLink();

		/// <summary>
		/// Ist das Rack hinter einer integrierten IM?
		/// </summary>
		/// <returns></returns>
		bool IsInternal();

		/// <summary>
		/// Ist das Rack hinter einer internen DB227 -> DPM-Only
		/// </summary>
		/// <returns></returns>
		bool IsDPInternal();

		/// <summary>
		/// GetSlaveType
		/// </summary>
		/// <returns></returns>
		RseSlaveType GetSlaveType();

		/// <summary>
		/// IsISlaveMaster
		/// </summary>
		/// <returns></returns>
		bool IsISlaveMaster();

		/// <summary>
		/// GetSubsystemId
		/// </summary>
		/// <returns></returns>
		int GetSubSystemId();

		/// <summary>
		/// GetBGTTyp
		/// </summary>
		/// <returns></returns>
		TBGTTyp GetBGTTyp();

		/// <summary>
		/// GetGsdAbn
		/// </summary>
		/// <returns></returns>
		ABN GetGSDABN();
	}
	#endregion

	#region Adapter.IMasterSystem
	/// <summary>
	/// Das Interface IMasterSystem beschreibt ein Master-System
	/// </summary>
	public interface IMasterSystem : IModuleContainer
	{
		/// <summary>
		/// Der Master des Master-Systems
		/// </summary>
		/// <value></value>
		IComponent Master
		{ get; }

		/// <summary>
		/// Assigns the ID after creation, so the master system can be built before its ID is known.
		/// </summary>
		void SetMasterSystemID(int masterSystemID);
	}
	#endregion

	#region Adapter.IModule
	/// <summary>
	/// Das Interface IModule beschreibt ein Modul eines Baugruppenträgers.
	/// </summary>
	public interface IModule : IComponent
	{
		/// <summary>
		/// Liefert die MLFB des Moduls. Beim GSD-Slave ist das die FixMLFB aus der GSD-Datei.
		/// </summary>
		/// <returns>MLFB des Moduls</returns>
		string GetMLFB();

		/// <summary>
		/// GetUniqueDPSubsystemID erzeugt einen eindeutige Subsystem-ID für einen DP-Strang (für S5-DP und S7-DP)
		/// </summary>
		int GetUniqueDPSubsystemID();

		/// <summary>
		/// is400ErCp
		/// </summary>
		/// <returns></returns>
		bool Is400erCP();

		/// <summary>
		/// IsPME
		/// </summary>
		/// <returns></returns>
		bool IsPME();

		/// <summary>
		/// Baugruppe ist Stationsadressbaugruppe?
		/// </summary>
		/// <returns></returns>
		bool IsStationAddrBaugruppe();

		/// <summary>
		/// IsHeadModule
		/// Baugruppe kann nur im <-Stand angesteckt sein
		/// </summary>
		/// <returns></returns>
		bool IsHeadModule();

		/// <summary>
		/// Anzahl der Kanäle (analoge Diagnose)
		/// </summary>
		/// <returns></returns>
		int GetChannelCount();

		/// <summary>
		/// IsIntegrated
		/// </summary>
		/// <returns></returns>
		bool IsIntegrated();

		/// <summary>
		/// GetSlot
		/// </summary>
		/// <returns></returns>
		int GetSlot();

		/// <summary>
		/// SubModulNumber
		/// </summary>
		/// <returns></returns>
		int GetSubModulNumber();

		/// <summary>
		/// Meckert, wenn diese Methode NICHT von CP-ASLink aufgerufen wird (oAdapterModule.IsActivated = false)
		/// </summary>
		/// <returns></returns>
		int GetASiNr();

		/// <summary>
		/// Ist DPMaster? (2 NRKO&direkter Träger)
		/// </summary>
		/// <returns></returns>
		bool IsDPMaster();

		/// <summary>
		/// Unterstuerzt CPU den IOSystem-Intf;
		/// </summary>
		/// <returns></returns>
		bool IsPnioController();

		/// <summary>
		/// Ist Baugruppe ein Stromversorgungsmodul?
		/// </summary>
		/// <returns></returns>
		bool IsCentralPowerSupply();

		/// <summary>
		/// Setter that goes with CPUInterfaceSupportsIOSystem; calls before it report the unset
		/// state.
		/// </summary>
		void SetCPUInterfaceSupportsIOSystem();

		/// <summary>
		/// CPUInterfaceSupportsIOSystem
		/// </summary>
		/// <returns></returns>
		bool CPUInterfaceSupportsIOSystem();

		/// <summary>
		/// GetPLCFirmwareVersionModul
		/// GetPLCFirmwareVersionModul ermittelt, falls vorhanden, die Subkomponente "FirmwareVersion"
		/// In Abhängigkeit der Granularität der Subkomponente wird zunächst geprüft, ob Granularität in Vollversion vorhanden ist,
		/// sonst Check TCi mit Mindestgranularität,
		/// sonst als letzte Alternative die 1.Subkomponente
		/// </summary>
		/// <param name="Version">Hauptversion.0.0.0</param>
		/// <param name="SubVersion">0.SubVersion.0.0</param>
		void GetPLCFirmwareVersion(out long Version, out long SubVersion);
	}
	#endregion

	#region Adapter.IComponent
	/// <summary>
	/// Das Interface IComponent beschreibt allgemeine Daten, die sowohl für Module als auch für
	/// Baugruppenträger interessant sind.
	/// </summary>
	public interface IComponent
	{
		/// <summary>
		/// Liefert die Nummer des Subsystems.
		/// </summary>
		UInt32 SubsystemId
		{ get; }

		/// <summary>
		/// Liefert die Nummer der Station.
		/// </summary>
		UInt32 StationId
		{ get; }

		/// <summary>
		/// Liefert die Rack-Nummer des Baugruppenträgers oder des Moduls.
		/// </summary>
		UInt32 RackId
		{ get; }

		/// <summary>
		/// Liefert die Steckplatz-Nummer des Moduls.
		/// </summary>
		UInt32 SlotId
		{ get; }

		/// <summary>
		/// Liefert die Steckplatz-Nummer des Submoduls.
		/// </summary>
		UInt32 SubSlotId
		{ get; }

		/// <summary>
		/// ComponentInfo
		/// </summary>
		INodeBaseInfo ComponentInfo
		{ get; }

		/// <summary>
		/// Liefert den Pointer auf HWCN-Node<CSDeviceItem> oder HWCN-Node<CSDeviceManagerItem>.
		/// </summary>
		/// <param name="value">Der Pointer. IntPtr.Zero, wenn nicht vorhanden.</param>
		IntPtr AssociatedObjectPtr
		{ get; set; }

		/// <summary>
		/// Liefert die vorhandene Subsystem-Identifikation eines Moduls.
		/// </summary>
		/// <value>Wenn nicht vorhanden: -1</value>
		int DnnId
		{ get; }

		/// <summary>
		/// Alle Schnittstellen des Moduls / AT
		/// </summary>
		CLinkInfos ClassicLinkInterfaces
		{ get; }

		/// <summary>
		/// Is IEPBMaster
		/// </summary>
		/// <returns></returns>
		bool IsIEPBLinkMaster();

		/// <summary>
		/// Vergleicht das aktuelle Modul mit dem übergebenen-
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		bool LessThan(IComponent component);

		/// <summary>
		/// GetShortName
		/// Baugruppen-Name aus der Modul-Bibliothek
		/// </summary>
		/// <returns></returns>
		string GetShortName();

		/// <summary>
		/// GetName
		/// </summary>
		/// <returns></returns>
		string GetName();

		/// <summary>
		/// GetMlfb
		/// </summary>
		/// <returns></returns>
		string GetMlfb();

		/// <summary>
		/// SetTmsDataBlockOffset
		/// </summary>
		/// <param name="BlockNr"></param>
		/// <param name="BlockOffset"></param>
		void SetTmsDataBlockOffset(long BlockNr, long BlockOffset);

		/// <summary>
		/// GetAddressInfo  von der Komponente
		/// d.h. Baugruppe, Strang, Schnittstelle oder Rack
		/// </summary>
		/// <returns></returns>
		ComponentInfoBaseGetAddressReturnValue GetAddressInfo();

		/// <summary>
		/// GetProfibusAddress
		/// </summary>
		/// <returns></returns>
		int GetProfibusAddress();

		/// <summary>
		/// GetNormalTextListId
		/// </summary>
		/// <returns></returns>
		int GetNormalTextListId();

		/// <summary>
		/// GetAdditonalTextListId
		/// GetAdditonalTextListId berechnet die zusätzliche Textliste aus der CPU-GroupID.
		/// </summary>
		/// <returns></returns>
		int GetAdditonalTextListId();

		/// <summary>
		/// GetAdditionalTextListName
		/// </summary>
		/// <returns></returns>
		string GetAdditonalTextListName();

		/// <summary>
		/// IsSDiagPNIOChannelErrorsFlat
		/// </summary>
		/// <returns></returns>
		bool IsSDiagPNIOChannelErrorsFlat();

		/// <summary>
		/// ASiMasterSupportDS1
		/// </summary>
		/// <returns></returns>
		bool ASiMasterSupportDS1();

		/// <summary>
		/// ASiMasterSupportTunnelDiag
		/// </summary>
		/// <returns></returns>
		bool ASiMasterSupportTunnelDiag();

		/// <summary>
		/// IsPNIOModulHeraGsdmlWith1WBaseValueOnly
		/// </summary>
		/// <returns></returns>
		bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly();

		/// <summary>
		/// GetHierarchy
		/// </summary>
		/// <returns></returns>
		HierarchyLevel GetHierarchy();

		/// <summary>
		/// GetPeripherie
		/// </summary>
		/// <returns></returns>
		Peripherie GetPeripherie();

		/// <summary>
		/// GetBgtId
		///	die Zeichenkette bleibt lokal
		/// </summary>
		/// <returns></returns>
		int GetBgtId();

		/// <summary>
		/// GetSystemId, in der die Baugruppe steckt, oberste Systemebene
		/// </summary>
		/// <param name="redundant"></param>
		/// <returns></returns>
		int GetSystemId(bool redundant);

		/// <summary>
		/// GetConnectedIoSystemId
		/// Bestimmt die SystemID des M-Systems am dem der Slave angeschlossen ist falls indirekt (als IO-Device).
		/// Falls nicht hat bestimmt wird die normale SystemID bestimmt
		/// </summary>
		/// <param name="redundant"></param>
		/// <returns></returns>
		int GetConnectedIoSystemId(bool redundant);

		/// <summary>
		/// SupportsDiagnostic
		/// </summary>
		/// <returns></returns>
		bool SupportsDiagnostic();

		/// <summary>
		/// SupportsDiagnostic
		/// </summary>
		/// <returns></returns>
		bool SupportsDiagnostic(DiagnosticAttributesClassics diagnosticAttributesClassics);

		/// <summary>
		/// Liefert, ob das Modul in der aktuellen Konfiguration überhaupt
		/// Diagnose unterstützen kann, d.h. ob das Slave-Attribut durchgereicht wird.
		/// </summary>
		bool SupportsDiagnosticsInCurrentConfiguration();

		/// <summary>
		/// GetSubComponents
		/// </summary>
		/// <returns></returns>
		IList<IComponent> GetSubComponents();

		/// <summary>
		/// IsValidSubComponent
		/// </summary>
		/// <param name="componentInfo"></param>
		/// <returns></returns>
		bool IsValidSubComponent(INodeBaseInfo componentInfo);

		/// <summary>
		/// RegisterAlarm
		/// </summary>
		/// <param name="faultCategoryId"></param>
		/// <returns></returns>
		IStlCodeGenAlarm RegisterAlarm(MessageBandType faultCategoryId);

		/// <summary>
		/// IsGSDML
		/// </summary>
		/// <returns></returns>
		bool IsGSDML();

		/// <summary>
		/// Returns line data for the component as a string.
		/// </summary>
		String GetLineData();
	}


	#endregion

	#region Adapter.IMaster
	/// <summary>
	/// Das Interface IMaster leitet von IModule und IComponent ab,
	/// da ein Master sowohl ein Modul einer Baugruppenträgers, als auch zusätzlich allgemeine Daten,
	/// die für Module und Baugruppentäger interessant sind, liefern muss.
	/// </summary>
	public interface IMaster : IModule
	{
		/// <summary>
		/// GetMasterSystemAddressInfo von der Komponente d.h. Baugruppe, Strang, Schnittstelle oder Rack
		/// Liefert die Hardware-Adresse.
		/// </summary>
		/// <returns></returns>
		ComponentInfoBaseGetAddressReturnValue GetMasterSystemAddressInfo();
	}
	#endregion

	#region Adapter.ISettingsService
	/// <summary>
	/// Each Get method returns a bool and writes the value through the ref parameter. The default
	/// value covers the case where the setting is missing, so the caller's variable need not be set
	/// beforehand.
	/// </summary>
	public interface ISettingsService
	{
		bool GetInt32(SettingName parameterName, ref int returnValue, int defaultValue);
		bool GetBool(SettingName parameterName, ref bool returnValue, bool defaultValue);
		bool GetString(SettingName parameterName, ref string returnValue, string defaultValue);
		/// <summary>
		/// Resource existence comes back through the ref int, not through the returned string.
		/// </summary>
		string LoadStringFromResource(int resourceId, ref int resourceExistsReturnValue);

	}
	#endregion

	#region Adapter.TBGTTyp
	/// <summary>
	/// cBgtUndefined (-1) and None (0) are distinct values; an unset field holds None, not
	/// cBgtUndefined.
	/// </summary>
	public enum TBGTTyp
	{
		cBgtUndefined = -1,
		None = 0,
		cBgtZentral = 1,
		cBgtDPStrang = 2,
		cBgtS5 = 3,
		cBgtPNIO = 4,
		// Members the RSE's callers name (values chosen free, bits where the callers combine them):
		BG = 5,
		BGT_PROFINET = 6,
		HForce = 7,
		Ione = 8,
		SYS = 9,
		ValIoDevice = 10,
	}
	#endregion
}

namespace Siemens.Welrator.RSE.Interfaces.Adapter
{
	#region Adapter.IModuleFactory
	/// <summary>
	/// Builds the adapter objects and collects them in the three lists below.
	/// </summary>
	interface IModuleFactory
	{
		List<IMasterSystem> ListMasterSystem
		{
			get;
		}

		List<IModule> ListModule
		{
			get;
		}

		List<IModuleContainer> ListModuleContainer
		{
			get;
		}

		IModule GetNewModule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer);

		/// <summary>
		/// The maximum subsystem ID is passed by ref so successive calls can keep raising one
		/// shared counter; share the same variable across calls.
		/// </summary>
		IModule GetNewModule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer,
			ref int m_MaxSubsystemId);

		IModuleContainer GetNewModuleContainer(AdapterType adapterType, INodeBaseInfo node);

		/// <summary>
		/// Sets the station for the modules this factory creates.
		/// </summary>
		void SetStation(IStation station);

		IModule GetNewModuleAndSetToVirtualAdressBG(AdapterType adapterType, INodeBaseInfo node, IModuleContainer container);

		IMasterSystem GetNewMasterSystem(AdapterType adapterType, INodeBaseInfo node);

		/// <summary>
		/// Takes the ASi CP masters and the module list as parameters.
		/// </summary>
		void AddDummyASiSlavesto64(List<IModule> asiCPMasterList, IList<IModule> modules);

		IModule GetNewModuleASiSlave(AdapterType adapterType, INodeBaseInfo node);

		IModule GetNewModuleASiSlaveParentParent(AdapterType adapterType, INodeBaseInfo node);

		void ExportTopNode(INodeBaseInfo topNode);

		/// <summary>
		/// The ASi address is a byte, so it stays within 0 to 255; the virtual address is passed
		/// separately.
		/// </summary>
		IModule GetNewModule(AdapterType adapterType, INodeBaseInfo aSiSlaveNode, IModuleContainer container, IModule aSiCPMaster,
			byte asiAdress, int iVirtualAddress);

		/// <summary>
		/// Takes the adapter type together with the node, unlike ExportTopNode.
		/// </summary>
		void ExportNodeIfNeeded(AdapterType adapterType, INodeBaseInfo node);

		IModule GetNewModuleAsHeadmodule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer);

		IModule GetNewModuleNoHeadmodule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer);
	}
	#endregion

	#region Adapter.AdapterType
	/// <summary>
	/// Aufzählung AdapterTyp
	/// </summary>
	public enum AdapterType
	{
		/// <summary>
		/// Values are implicit and consecutive from 0; the trailing numbers record the resulting
		/// values, e.g. DpMasterSubmodule is 27 and CentralMasterSystem 44. Inserting or reordering
		/// a member shifts every later value, so add new members only at the end.
		/// </summary>
		None = 0, // dummy
		CentralRack, //= 1,
		ET200ecoPBHeadModule, //= 2,
		DPV0HeadModule,
		DPModuleWithDnnIDFromLogicalAddress,
		DPHeadModule,
		PnioModule,
		PnioHeadModule,
		CentralIMModule,
		CentralPMWithDiagnostics,
		CentralASiCPMaster,
		ASiCPMaster,
		PBTunnelASiCPMaster,
		CentralCPMasterPB,
		CentralModule,
		CentralPNCP,
		ET200ecoPBModule,
		DPPowerModule,
		DPModulDS1Tunnel,
		DPModule,
		ISlaveModule,
		DPModuleOfPseudoISlave,
		IDeviceArtigHead,
		PnioModuleVirtualChannel,
		CentralSMModule,
		CentralPnioController,
		IEPBMaster,
		DpMasterSubmodule, //27
		DpSubmodule, // 28
		CentralPortSubmodule, // 29
		IDeviceArtigModule, // 30
		IDeviceExternController,
		ET200ecoPB,
		DiagRepeater,
		ISlave,
		ASiLink,
		IDeviceArtigStation,
		CentralIoSystem,
		DpSlaveOfPseudoISlave,
		DpSlave,
		IEPBLink,
		GSDMLDevice,
		IoDevice,
		CentralSubModuleMasterSystem,
		CentralMasterSystem, // 44
		IEPBMasterSystem,
		ASiSlave,
		TopNode,
		PNDPHeadModule,
		PNCentralIoSystem,
		DPCentralSubModuleMasterSystem,
		ASiCPMasterLM,
		PNPNCoupler,
		IEASiDevice, // 53
		PNSoftStarterDevice,
		ET200SPDevice,
		DPSoftStarterDevice,
		DPModulDS1TunnelWAWB,
		ASiSlaveMasterParent,
		ASiSlaveMaster,
		ASiSlaveMasterSystem,
		PSUPnioModule, //61
		PSUPNHeadSubModule, //62
		/// <summary>
		/// Last value is 63; a new member appended after it gets 64.
		/// </summary>
		DPSoftStarterDevice3RW5x, //63
		ASI_BUS = 64,
		ASI_BUS_SYSTEM = 65,
		ASI_STATION = 66,
		ASi_CP_Master = 67,
		BUS_SYSTEM_PN_IO_CTRL = 68,
		COMM_IE_PN_DPMASTER = 69,
		CPU_INTERFACE = 70,
		CP_IE_INTERFACE = 71,
		CP_INTERFACE = 72,
		CP_SLAVE = 73,
		CentalController = 74,
		CentalDNNPort = 75,
		CentalImModule = 76,
		CentalModule = 77,
		CentalPMModule = 78,
		CentalPNSubmodule = 79,
		CentalPnioController = 80,
		CentalSmModule = 81,
		DEVICE = 82,
		DNN_DEVICE_DRIVE_UNIT = 83,
		DN_DEVICE_GSD = 84,
		DN_DRIVE_UNIT = 85,
		DPDP_COUPLER = 86,
		DP_ASILINK_MASTER = 87,
		DP_DEVICE_CP = 88,
		DP_DEVICE_DRIVE_UNIT = 89,
		DP_DEVICE_ET200 = 90,
		DP_DEVICE_ET200S_TYPE = 91,
		DP_DEVICE_M200D = 92,
		DP_DEVICE_NORMAL = 93,
		DP_MASTER = 94,
		DP_SUB_MODULE = 95,
		DSStarter = 96,
		DSStarter3RW5x = 97,
		DSStarter3RW5x_DEVICE = 98,
		DeviceASiLink = 99,
		DeviceCentral = 100,
		DeviceDPSoftstarter = 101,
		DeviceDPSoftstarter3RW55 = 102,
		DeviceDiagRepeater = 103,
		DeviceDpPoint = 104,
		DeviceDpSlaveOfPseudoISlave = 105,
		DeviceET200PB = 106,
		DeviceET200SP = 107,
		DeviceEt200PBHead = 108,
		DeviceEt200PBSlave = 109,
		DeviceGsdMlDevice = 110,
		DeviceIDevice = 111,
		DeviceIE100ASiMaster = 112,
		DeviceIEASIMaster = 113,
		DeviceIEPBLink = 114,
		DeviceIO_Device = 115,
		DeviceIO_System = 116,
		DeviceISlave = 117,
		DevicePNSoftstarter = 118,
		DeviceSubmodule = 119,
		ET200 = 120,
		ET200SP_ASiMaster = 121,
		ET200SP_MODULE = 122,
		ET200S_ASiMaster = 123,
		ET200S_INTERFACE_MODULE = 124,
		ET200_MODULE = 125,
		FM458CPU = 126,
		HEAD_MODULE = 127,
		IEASILINK_LINK_DEVICE = 128,
		IEPB_LINK = 129,
		IEPB_LINK_CONTAINER = 130,
		IM153Module = 131,
		INTERFACE_MODULE400 = 132,
		IOSYSTEM = 133,
		IO_CONTROLLER_MASTERSYSTEM = 134,
		ISLAVE_DEVICE = 135,
		ISLAVE_DEVICE_DRIVE_UNIT = 136,
		MODULE = 137,
		MasterIeP = 138,
		MasterPNDPIOController = 139,
		MasterPNDPIOControllerRemote = 140,
		MasterPNDPIOController_LocalCompStationAddress = 141,
		MasterPNDPIOSubmodule = 142,
		MasterPNDPIOSubmoduleRemote = 143,
		ModuleASiSlave = 144,
		ModuleDPDnn = 145,
		ModuleHead = 146,
		ModuleHeadDP = 147,
		ModuleHeadDPV1 = 148,
		ModuleHeadIDevice = 149,
		ModuleHeadSubmodule = 150,
		ModulePartASi = 151,
		ModulePartCPDP = 152,
		ModulePartCentral = 153,
		ModulePartDNN = 154,
		ModulePartDS1 = 155,
		ModulePartDS1WAWB = 156,
		ModulePartDpSlave = 157,
		ModulePartIDevice = 158,
		ModulePartIeP = 159,
		ModulePartPMSub = 160,
		ModulePartPNIO = 161,
		ModulePartPnPower = 162,
		ModulePartPnio = 163,
		ModulePartPower = 164,
		ModulePartTUNNEL = 165,
		PM_I_O = 166,
		PN_DEVICE = 167,
		PN_DRIVE_UNIT = 168,
		PN_IOLINK = 169,
		PN_IO_DEVICE = 170,
		PN_IO_MODULE = 171,
		PN_SUBMODULE = 172,
		PORT = 173,
		PROFIBUSDP_MASTERSYSTEM = 174,
		PROFIBUS_INTERFACE_MODULE = 175,
		PROFIBUS_MASTERSYSTEM = 176,
		PROFINET_INTERFACE_MODULE = 177,
		PS400pStationModule = 178,
		RseStation = 179,
		SITOP_PSU8600_ILSI_SUBMODULE = 180,
		SITOP_PSU8600_UPS8600 = 181,
		Undefined = 182,
		AT_ASISLAVE = 183,
	}

	#endregion

	#region Adapter.IAdapterInfo
	/// <summary>
	/// AdapterType is the type in use and ExpectedAdapterType the one expected; comparing the two
	/// shows a mismatch.
	/// </summary>
	interface IAdapterInfo
	{
		AdapterType AdapterType
		{
			get;
		}
		AdapterType ExpectedAdapterType
		{
			get;
		}
	}
	#endregion
}
