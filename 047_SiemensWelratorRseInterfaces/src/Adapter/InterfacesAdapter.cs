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
		cBgtPNIO = 4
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
		DPSoftStarterDevice3RW5x //63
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
