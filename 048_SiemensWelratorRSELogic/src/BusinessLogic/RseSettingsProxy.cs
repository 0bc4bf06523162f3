using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel.Design;

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices;

using Siemens.Automation.Utilities;

using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.HwSwAdapter;
using S7.Identification;

using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Model;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.Services;

using MultiLanguageComment = Siemens.Welrator.RSE.Interfaces.MultiLanguageComment;
using IRSECoreObject = Siemens.Welrator.RSE.Interfaces.IRSECoreObject;
using Siemens.Automation.Basics.Exceptions;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic {
    /// <summary>
    /// Eine abstrakten Klasse, die die Schnittstelle zu den RSE-Einstellungen im Projekt enthaelt.
    /// </summary>
    public abstract class RseSettingsProxy: IRseSettingsProxy {
        #region fields
        private bool m_xInsideSDEL          = false;
            
        /// <summary>
        /// This List contains the Titles of RSE Routines, which were deleted.
        /// </summary>
        private List<MultiLanguageComment> m_ListMultiLanguageComment = new List<MultiLanguageComment>();
        private IDictionary<int, IDictionary<CultureInfo, String>> m_DeletedCompileUnitTitleDictionary = new Dictionary<int, IDictionary<CultureInfo, string>>();

        #region StringIdentifier
        private const string c_NetworkFaultsAsMaintenanceString  = "NetworkFaultsAsMaintenance";
        private const string c_EnableRseString                   = "EnableRse";
        private const string AutoDownloadString                  = "AutoGenerateAndDownload";
        private const string FBBlockNameString                   = "FBBlockName";
        private const string FBBlockNumberString                 = "FBBlockNumber";
        private const string DBBlockNameString                   = "DBBlockName";
        private const string DBBlockNumberString                 = "DBBlockNumber";
        private const string GlobalDBBlockNameString             = "GlobalDBBlockName";
        private const string GlobalDBBlockNumberString           = "GlobalDBBlockNumber";
        private const string FCBlockNameString                   = "FCBlockName";
        private const string FCBlockNumberString                 = "FCBlockNumber";
        private const string ProfibusDPDBString                  = "ProfibusDPDB";
        private const string PBBlockNameString                   = "PBBlockName";
        private const string PBBlockNumberString                 = "PBBlockNumber";
        private const string ProfiNetIODBString                  = "ProfiNetIODB";
        private const string PNBlockNameString                   = "PNBlockName";
        private const string PNBlockNumberString                 = "PNBlockNumber";
        private const string OBNumbersToInsertRSECallString      = "OBNumbersToInsertRSECall";
        private const string OBNumbersToDeleteRSECallString      = "OBNumbersToDeleteRSECall";
        private const string OBsToCreateString                   = "OBsToCreate";
        private const string CpuInStopByChannelErrorString       = "CpuInStopByChannelError";
        private const string CpuInStopByComponentErrorString     = "CpuInStopByComponentError";
        private const string CpuInStopByRackErrorString          = "CpuInStopByRackError";
        private const string CpuInStopBySubComponentErrorString  = "CpuInStopBySubComponentError";
        private const string SendHMIMessagesString               = "SendHMIMessages";
        private const string CallUserBlockString                 = "CallUserBlock";
        private const string UserFBBlockNameString               = "UserFBBlockName";
        private const string UserFBBlockNumberString             = "UserFBBlockNumber";
        private const string UserDBBlockNameString               = "UserDBBlockName";
        private const string UserDBBlockNumberString             = "UserDBBlockNumber";
        private const string UserBlockInterfaceArgumentsString   = "UserBlockInterfaceArguments";
        private const string UseDiagnosticStatusDBString         = "UseDiagnosticStatusDB";
        private const string DiagnosticStatusDBNameString        = "DiagnosticStatusDBName";
        private const string DiagnosticStatusDBNumberString      = "DiagnosticStatusDBNumber";
        private const string c_EvalDeviceDeactivatedString       = "EvalDeviceDeactivated";
        private const string c_SendAlarmForDeviceDeactivated     = "SendAlarmForDeviceDeactivated";
        private const string TimeStampOfLastGenerationString     = "TimeStampOfLastGeneration";
        private const string MessageBufferSizeString             = "MessageBufferSize";
        private const string c_ChangeAlarmsPerCycleString        = "ChangeAlarmsPerCycle";
        private const string MessagesPerCycle1String             = "MessagesPerCycle_1";
        private const string MessagesPerCycle2String             = "MessagesPerCycle_2";
        private const string MessagesPerCycle3String             = "MessagesPerCycle_3";
        #endregion StringIdentifier

        #region PLC-Einstellungen
        #region VariableDefinition CPU Stop
        private bool m_xIs15xxPLC;

        private int  m_iDB127SubComponentSize                                        = 0;
        private bool m_xDB127SchonVorhanden                                          = false;
        private bool m_xDataFitsVersion                                              = false;
        #endregion VariableDefinition CPU Stop

        /// <summary>
        /// The pointer to the loaded RseCpuSettingsData object. 
        /// </summary>
        private IRseCpuSettingsData m_RseCpuSettingsData;
        private IRSECoreObject      m_RseCpuSettingsCoreObject;

        private IRSECoreObject      m_CpuCoreObject;
        private IList<int>          m_PlcSupportedObs;
        private bool                m_InitAlreadyCalled = false;
        private IServiceProvider    m_ServiceProvider;
        private RseSettingsDefaultValues m_LazyLoadedDefaultSettings;
        private Dictionary<string, EventHandler<RseSettingChangedEventArgs>> m_EventTable;

        private bool m_LoadTypesAlreadyRegistered = false;

        #region IOnlineService
        private IOnlineService m_OnlineService;
        #endregion
        #endregion PLC-Einstellungen
        #endregion fields

        #region properties
        public abstract bool CpuInStopByChannelError { get; set; }
        public abstract bool CpuInStopByComponentError { get; set; }
        public abstract bool CpuInStopByRackError { get; set; }
        public abstract bool CpuInStopBySubComponentError { get; set; }

        #region Ob85Folder
        private Siemens.Welrator.RSE.Interfaces.IRSECoreObject m_Ob85BlockFolder;
        public object Ob85BlockFolder {
            get {
                return m_Ob85BlockFolder;
            }
            set {
                m_Ob85BlockFolder = (IRSECoreObject)value;
            }
        }
        #endregion

        /// <summary>
        /// This List has the UnCompiled MultiLanguageComments
        /// </summary>
        public List<MultiLanguageComment> ListMultiLanguageComment {
            get {
                return m_ListMultiLanguageComment;
            }
        }

        /// <summary>
        /// This Dictionary has the CompileUnit tag no as Key and in turn contains a dictionary of all languages and the corresponding titles for
        /// the deleted Compile units 
        /// </summary>
        public IDictionary<int, IDictionary<CultureInfo, String>> DeletedCompileUnitTitleDictionary {
            get {
                return m_DeletedCompileUnitTitleDictionary;
            }
        }
                
        #region PLC-Einstellungen
        /// <summary>
        /// Liefert das CoreObject der RSE-Einstellungen der CPU.
        /// </summary>
        public object RseCpuSettingsCoreObject {
            get {
                return m_RseCpuSettingsCoreObject;
            }
        }

        /// <summary>
        /// Liefert true, wenn es sich um eine 1500er CPU, einen PC-Station-Manager
        /// oder eine 1200 G2 CPU handelt.
        /// </summary>
        public bool IsCpu15xx {
            get { return m_xIs15xxPLC; }
        }
        
        /// <summary>
        /// Liefert zurrück, ob die Diagnose zum letzten Übersetzen erzeugt wurde.
        /// </summary>
        public bool WasAllreadyGenerated {
            get {
                // Relies on defaults and fresh attribute sets carrying s_TimeStampMinimum as the
                // time of last generation.
                return RseSettingsDefaultValues.s_TimeStampMinimum != TimeStampOfLastGeneration;
            }
        }

        /// <summary>
        /// Zeigt an, ob ein Übersetzungsvorgang nötig ist.
        /// Zeitpunkt der letzten Generierung ist "kleiner" als
        /// der Zeitpunkt der letzen Änderung.
        /// </summary>
        /// <returns>True wenn eine Änderung vorliegt.</returns>
        public bool IsModified {
            get {
                bool xIsModified = false;
                if (RseCpuSettingsCoreObject != null) {
                    // Without stored settings this is always false, so a project on defaults never
                    // counts as modified.
                    xIsModified = m_RseCpuSettingsCoreObject.IsTimeModified(TimeStampOfLastGeneration);
                }
                return xIsModified;
            }
        }

        /// <summary>
        /// OnlineService singleton instance.
        /// </summary>
        public IOnlineService OnlineService {
            get {
                if (m_OnlineService == null) {
                    // The service is fetched on first use only. A null result is fetched again on
                    // every call; m_ServiceProvider must be set, or the call throws.
                    m_OnlineService = m_ServiceProvider.GetService(typeof(IOnlineService)) as IOnlineService;
                }
                return m_OnlineService;
            }
        }

        /// <summary>
        /// Returns true, if the plc-core object offline or false if its online right now.
        /// </summary>
        public bool IsCpuOffline {
            get {
                bool isCpuOffline = true;
                // Counts as offline unless the online service exists and reports Online.
                // m_CpuCoreObject must not be null when the service exists.
                if (OnlineService != null && OnlineService.GetOnlineState((Siemens.Automation.ObjectFrame.ICoreObject)m_CpuCoreObject.TheObject) == Siemens.Automation.DomainModel.TargetOnlineState.Online) {
                    isCpuOffline = false;
                }
                return isCpuOffline;
            }
        }

        /// <summary>
        /// If this PLC station is a reference project return true
        /// </summary>
        public bool IsReferenceProject {
            get { return m_CpuCoreObject != null? m_CpuCoreObject.IsReferenceProject : false; }
        }

        /// <summary>
        /// Zurrückgeben der RSE-Einstellungen, siehe auch DefaultSettings.
        /// </summary>
        protected IRseCpuSettingsData RseCpuSettingsDataInstance {
            get {
                return m_RseCpuSettingsData;
            }
            set {
                m_RseCpuSettingsData = value;
            }
        }

        /// <summary>
        /// Liefert die Default-Einstellugnen.
        /// </summary>
        protected IRseCpuSettingsData DefaultSettings {
            get {
                if (m_LazyLoadedDefaultSettings == null) {
                    // Built once from the OB list and CPU kind as they are at first access; later
                    // changes to either are not reflected here.
                    m_LazyLoadedDefaultSettings = new RseSettingsDefaultValues(m_PlcSupportedObs, m_xIs15xxPLC);
                }
                return m_LazyLoadedDefaultSettings;
            }
        }
        #endregion PLC-Einstellungen
        #endregion properties

        #region constructors
        /// <summary>
        /// The non-public alias of the class constructor.
        /// </summary>
        protected RseSettingsProxy() {
        }

        #region Methoden zur Bestimmung der PLC
        /// <summary>
        /// Hilfmethode, die gleichzeitig die Eigenschaft der PLC zurückgibt
        /// </summary>
        /// <returns></returns>
        private static bool Is1500CPU(IRSECoreObject plcCoreObject) {
            //
            // Have to do this this way because of compatibility issues
            // earlier RSECoreObject was derived from ICoreObject, so the cast didn't work
            bool xIs1500 = false;
            if (plcCoreObject != null) {
                // A 1200 G2 CPU counts as 1500 here, so it gets the same defaults.
                xIs1500 = plcCoreObject.Is1500erCPUOrPCStationManager || plcCoreObject.Is1200G2erCPU;
            }

            return xIs1500;
        }

        #endregion Methoden zur Bestimmung der PLC
        #endregion constructors

        #region "Getter/Setter"

        #region PLC-Einstellungen
        /// <summary>
        /// Wenn im CoreObject der RSECpuSettingsData ObjectFrame.ICoreObject festgelgt wurde,
        /// werden die Einstellungen von dort genommen. Ansonsten werden die von RSE gelieferten
        /// Werte verwendet.
        /// Fuer 1500er CPUen wird immer true gecheckt zurueckgegeben.
        /// </summary>
        /// <returns>
        /// True (checked = 1), 
        /// Fuer 1500er CPUen wird immer true gecheckt zurueckgegeben.
        /// Wenn AttributeSet = true ist dann true, ansonsten false.
        /// </returns>
        public bool EnableRse {
            get {
                //
                // For 1500 CPUs and PC stations always return true.
                if (m_CpuCoreObject != null && m_CpuCoreObject.Is1500erCPUOrPCStationManager) {
                    return true;
                }
                return m_RseCpuSettingsData.EnableRse;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.EnableRse = value;
            }
        }

        /// <summary>
        /// Uebersetzen beim Hardware Compile zur Verfuegung stellen. 
        /// Wenn im CoreObject der RSECpuSettingsData ObjectFrame.ICoreObject festgelgt wurde,
        /// werden die Einstellungen von dort genommen. Ansonsten werden die von RSE gelieferten
        /// Werte verwendet.
        /// </summary>
        /// <returns>
        /// True (checked = 1), Wenn AttributeSet = true ist dann true, ansonsten false.
        /// </returns>
        public bool NetworkFaultsAsMaintenance {
            get {
                return m_RseCpuSettingsData.GenerateByHWCompile;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.GenerateByHWCompile = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> EnableRseChanged {
            add {
                AddEventHandlerToList(value, c_EnableRseString);
            }
            remove {
                RemoveEventHandlerFromList(value, c_EnableRseString);
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> NetworkFaultsAsMaintenanceChanged {
            add {
                AddEventHandlerToList(value, c_NetworkFaultsAsMaintenanceString);
            }
            remove {
                RemoveEventHandlerFromList(value, c_NetworkFaultsAsMaintenanceString);
            }
        }

        /// <summary>
        /// Geben Sie an, ob der CPU die Meldungen übertragen soll.
        /// </summary>
        public bool SendHMIMessages {
            get {
                return m_RseCpuSettingsData.SendHMIMessages;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.SendHMIMessages = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> SendHMIMessagesChanged {
            add {
                AddEventHandlerToList(value, SendHMIMessagesString);
            }
            remove {
                RemoveEventHandlerFromList(value, SendHMIMessagesString);
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und das 
        /// Verändern des Wertes im RseCpuSettingsData-Objekt repräsentiert.
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> AutoDownloadChanged {
            add {
                AddEventHandlerToList(value, AutoDownloadString);
            }
            remove {
                RemoveEventHandlerFromList(value, AutoDownloadString);
            }
        }

        /// <summary>
        /// Freigabe beziehungsweise sperren des automatischen Downloads.
        /// Der Getter liefert immer false.
        /// </summary>
        /// <returns>
        /// Immer false.
        /// </returns>
        public bool AutoDownload {
            // Always reads false; the setter still stores the value and creates the settings if
            // they do not exist yet.
            get {
                return false;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.AutoGenerateAndDownload = value;
            }
        }

        /// <summary>
        /// Gibt an, ob der Datenbaustein für PROFIBUS DP bei der Übersetzung erzeugt wird.
        /// Liefert nur dann true, wenn der Wert zuvor über diese Eigenschaft gesetzt wurde.
        /// </summary>
        /// <returns>
        /// True (checked = 1), Wenn AttributeSet = true ist dann true, ansonsten false.
        /// </returns>
        public bool ProfibusDPDB {
            get {
                // Reads false until this instance has set ProfibusDPDB or ProfiNetIODB, whatever
                // is stored. Setting either one unlocks both getters.
                return m_xDataFitsVersion && m_RseCpuSettingsData.ProfibusDPDB;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_xDataFitsVersion = true;
                m_RseCpuSettingsData.ProfibusDPDB = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und das 
        /// Verändern des Wertes im RseCpuSettingsData-Objekt repräsentiert.
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> ProfibusDPDBChanged {
            add {
                AddEventHandlerToList(value, ProfibusDPDBString);
            }
            remove {
                RemoveEventHandlerFromList(value, ProfibusDPDBString);
            }
        }

        /// <summary>
        /// Gibt an, ob der Datenbaustein für PROFINET IO bei der Übersetzung erzeugt wird.
        /// Liefert nur dann true, wenn der Wert zuvor über diese Eigenschaft gesetzt wurde.
        /// </summary>
        /// <returns>
        /// True (checked = 1), Wenn AttributeSet = true ist dann true, ansonsten false.
        /// </returns>
        public bool ProfiNetIODB {
            get {
                return m_xDataFitsVersion && m_RseCpuSettingsData.ProfiNetIODB;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_xDataFitsVersion = true;
                m_RseCpuSettingsData.ProfiNetIODB = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und das 
        /// Verändern des Wertes im RseCpuSettingsData-Objekt repräsentiert.
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> ProfiNetIODBChanged {
            add {
                AddEventHandlerToList(value, ProfiNetIODBString);
            }
            remove {
                RemoveEventHandlerFromList(value, ProfiNetIODBString);
            }
        }

        /// <summary>
        /// Liefert den Blockamen des Bausteins FB zurück.
        /// </summary>
        public string FBBlockName {
            get {
                return m_RseCpuSettingsData.FBBlockName;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.FBBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des FBBlockName
        /// </summary>
        public int MaxFBBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(FBBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> FBBlockNameChanged {
            add {
                AddEventHandlerToList(value, FBBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, FBBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins FB zurück.
        /// </summary>
        public int FBBlockNumber {
            get {
                return m_RseCpuSettingsData.FBBlockNumber;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.FBBlockNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> FBBlockNumberChanged {
            add {
                AddEventHandlerToList(value, FBBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, FBBlockNumberString);
            }
        }

        /// <summary>
        /// Liefert den Blockamen des Bausteins DB zurück.
        /// </summary>
        public string DBBlockName {
            get {
                return m_RseCpuSettingsData.DBBlockName;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.DBBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des DBBlockName
        /// </summary>
        public int MaxDBBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(DBBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> DBBlockNameChanged {
            add {
                AddEventHandlerToList(value, DBBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, DBBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins DB zurück.
        /// </summary>
        public int DBBlockNumber {
            get {
                return m_RseCpuSettingsData.DBBlockNumber;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.DBBlockNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> DBBlockNumberChanged {
            add {
                AddEventHandlerToList(value, DBBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, DBBlockNumberString);
            }
        }

        /// <summary>
        /// Liefert den Blockamen des Bausteins Global-DB zurück.
        /// </summary>
        public string GlobalDBBlockName {
            get {
                return m_RseCpuSettingsData.GlobalDBBlockName;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.GlobalDBBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des GlobalDBBlockName
        /// </summary>
        public int MaxGlobalDBBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(GlobalDBBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> GlobalDBBlockNameChanged {
            add {
                AddEventHandlerToList(value, GlobalDBBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, GlobalDBBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins Global-DB zurück.
        /// </summary>
        public int GlobalDBBlockNumber {
            get {
                return m_RseCpuSettingsData.GlobalDBBlockNumber;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.GlobalDBBlockNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> GlobalDBBlockNumberChanged {
            add {
                AddEventHandlerToList(value, GlobalDBBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, GlobalDBBlockNumberString);
            }
        }

        /// <summary>
        /// Liefert den Blockamen des Bausteins FC zurück.
        /// </summary>
        public string FCBlockName {
            get {
                return m_RseCpuSettingsData.FCBlockName;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.FCBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des FCBlockName
        /// </summary>
        public int MaxFCBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(FCBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> FCBlockNameChanged {
            add {
                AddEventHandlerToList(value, FCBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, FCBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins FC zurück.
        /// </summary>
        public int FCBlockNumber {
            get {
                return m_RseCpuSettingsData.FCBlockNumber;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.FCBlockNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> FCBlockNumberChanged {
            add {
                AddEventHandlerToList(value, FCBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, FCBlockNumberString);
            }
        }


        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> CallUserBlockChanged {
            add {
                AddEventHandlerToList(value, CallUserBlockString);
            }
            remove {
                RemoveEventHandlerFromList(value, CallUserBlockString);
            }
        }

        /// <summary>
        /// Liefert den Blockamen des Params für den Bausteins UserFB zurück.
        /// </summary>
        public string UserFBBlockName {
            get {
                // Always reads empty, and the UserFB/UserDB number getters always read -1, while
                // the setters store real values.
                return string.Empty;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.UserFBBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des UserFBBlockName
        /// </summary>
        public int MaxUserFBBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(UserFBBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> UserFBBlockNameChanged {
            add {
                AddEventHandlerToList(value, UserFBBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, UserFBBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins UserFB zurück.
        /// </summary>
        public int UserFBBlockNumber {
            get {
                return -1;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.UserFBBlockNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> UserFBBlockNumberChanged {
            add {
                AddEventHandlerToList(value, UserFBBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, UserFBBlockNumberString);
            }
        }

        /// <summary>
        /// Liefert den Blockamen des Params für den Bausteins UserDB zurück.
        /// </summary>
        public string UserDBBlockName {
            get {
                return string.Empty;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.UserDBBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des UserDBBlockName
        /// </summary>
        public int MaxUserDBBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(UserDBBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> UserDBBlockNameChanged {
            add {
                AddEventHandlerToList(value, UserDBBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, UserDBBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins UserDB zurück.
        /// </summary>
        public int UserDBBlockNumber {
            get {
                return -1;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.UserDBBlockNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> UserDBBlockNumberChanged {
            add {
                AddEventHandlerToList(value, UserDBBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, UserDBBlockNumberString);
            }
        }

        /// <summary>
        /// Liste von CoreXmlBlobs, die Strings als Xml-Schnippsel enthält,
        /// in denen die Parameter zur Verfügung stehen.
        /// </summary>
        public CoreArrayCoreXmlBlob UserBlockInterfaceArguments {
            get {
                return m_RseCpuSettingsData.UserBlockInterfaceArguments; 
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.UserBlockInterfaceArguments = value; 
            }
        }
        
        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> UserBlockInterfaceArgumentsChanged {
            add {
                AddEventHandlerToList(value, UserBlockInterfaceArgumentsString);
            }
            remove {
                RemoveEventHandlerFromList(value, UserBlockInterfaceArgumentsString);
            }
        }

        /// <summary>
        /// Anzahl der Zeilen in UserBlockInterfaceArguments
        /// </summary>
        public Int32 UserBlockInterfaceArgumentsCount {
            // Assumes settings are present; the defaults are expected to return a non-null list
            // here.
            get { return UserBlockInterfaceArguments.Count; }
        }

        /// <summary>
        /// Liefert einen Datencontainer, der die Parameter für den Aufruf
        /// des Anwenderbausteins enthält.
        /// </summary>
        /// <param name="position">Position in der Aufrufsdaten-Liste</param>
        public SingleUserBlockParameterData GetUserBlockInterfaceArgumentData(Int32 position) {
            SingleUserBlockParameterData singleUserBlockParameterData = null;
            // An index past the end, or no settings, returns a new empty parameter object instead
            // of throwing; a negative position reaches the indexer.
            if (m_RseCpuSettingsData != null && m_RseCpuSettingsData.UserBlockInterfaceArguments.Count > position) {
                CoreXmlBlob coreXmlBlob = m_RseCpuSettingsData.UserBlockInterfaceArguments[position];
                if (coreXmlBlob != null) {
                    XmlReader coreReader = null;
                    try {
                        XmlSerializer xmlSerializer = RseMetaDataService.GetXmlSerializer(typeof(SingleUserBlockParameterData));
                        coreReader = coreXmlBlob.GetXmlReader();
                        singleUserBlockParameterData = (SingleUserBlockParameterData)xmlSerializer.Deserialize(coreReader);
                    } catch (InvalidOperationException ioe) {
                        throw new RseException(@"Could deserialize the SingleUserBlockParameterData instance.", ioe);
                    } finally {
                        if (coreReader != null) {
                            coreReader.Close();
                        }
                    }
                }
            }
            if (singleUserBlockParameterData == null) {
                singleUserBlockParameterData = new SingleUserBlockParameterData();
            }
            return singleUserBlockParameterData;
        }

        /// <summary>
        /// Setzt die Parameter für den Aufruf des Anwenderbausteins an der angegebenen Position.
        /// </summary>
        public void SetUserBlockInterfaceArgumentData(SingleUserBlockParameterData singleUserBlockParameterData, Int32 position) {
            if (singleUserBlockParameterData == null) {
                throw new System.ArgumentNullException("singleUserBlockParameterData");
            }

            CreateRseCpuSettingsDataCoreObjectIfNecessary();

            CoreXmlBlob coreXmlBlob = new CoreXmlBlob();
            try {
                XmlSerializer xmlSerializer = RseMetaDataService.GetXmlSerializer(typeof(SingleUserBlockParameterData));
                using (XmlTextWriter coreWriter = coreXmlBlob.GetXmlWriter()) {
                    xmlSerializer.Serialize(coreWriter, singleUserBlockParameterData);
                }
            } catch (ArgumentNullException ane) {
                throw new RseException(@"Could serialize the SingleUserBlockParameterData instance.", ane);
            }

            // The list is rebuilt rather than changed in place. It is grown to position+1 entries
            // when needed, and new gap slots are filled with the same blob. Example: Count 1 and
            // position 3 gives [old0, new, new, new].
            Int32 actualCount = m_RseCpuSettingsData.UserBlockInterfaceArguments.Count;
            Int32 count;
            CoreArrayCoreXmlBlob newList;
            if (actualCount < (position + 1)) {
                count = (position + 1);
                newList = new CoreArrayCoreXmlBlob(count);
            } else {
                count = actualCount;
                newList = new CoreArrayCoreXmlBlob(actualCount);
            }

            // A negative position leaves count at actualCount and never matches a loop index, so
            // the list is copied unchanged and the blob is dropped.
            for (Int32 loopPosition = 0; loopPosition < count; loopPosition++) {
                if (loopPosition != position) {
                    if ((m_RseCpuSettingsData.UserBlockInterfaceArguments.Count - 1) >= loopPosition) {
                        newList.Insert(loopPosition, m_RseCpuSettingsData.UserBlockInterfaceArguments[loopPosition]);
                    } else {
                        newList.Insert(loopPosition, coreXmlBlob);
                    }
                } else {
                    newList.Insert(loopPosition, coreXmlBlob);
                }
            }

            m_RseCpuSettingsData.UserBlockInterfaceArguments = newList;
        }

        #region Datenbausteine zum ProfibusDP

        /// <summary>
        /// Liefert den Blockamen des Bausteins PROFIBus-DP zurück.
        /// </summary>
        /// <returns></returns>
        public string PBBlockName {
            get {
                return m_RseCpuSettingsData.PBBlockName;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.PBBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des PBBlockName
        /// </summary>
        public int MaxPBBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(PBBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> PBBlockNameChanged {
            add {
                AddEventHandlerToList(value, PBBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, PBBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins PROFIBus-DP zurück.
        /// </summary>
        /// <returns>Blocknummer aus den RSE-Einstellungen.</returns>
        public int PBBlockNumber {
            get {
                return  m_RseCpuSettingsData.PBBlockNumber;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.PBBlockNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> PBBlockNumberChanged {
            add {
                AddEventHandlerToList(value, PBBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, PBBlockNumberString);
            }
        }

        /// <summary>
        /// Liefert den Blockamen des Bausteins PROFINet-IO zurück.
        /// </summary>
        public string PNBlockName {
            get {
                return m_RseCpuSettingsData.PNBlockName;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.PNBlockName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des PNBlockName
        /// </summary>
        public int MaxPNBlockNameLength {
            get { return GetMaxStringLengthConstraintValue(PNBlockNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> PNBlockNameChanged {
            add {
                AddEventHandlerToList(value, PNBlockNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, PNBlockNameString);
            }
        }

        /// <summary>
        /// Liefert die Blockummer des Bausteins PROFINet-IO zurück.
        /// </summary>
        /// <returns>Blocknummer aus den RSE-Einstellungen.</returns>
        public int PNBlockNumber {
            get {
                return m_RseCpuSettingsData.PNBlockNumber;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.PNBlockNumber = value;
            }            
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> PNBlockNumberChanged {
            add {
                AddEventHandlerToList(value, PNBlockNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, PNBlockNumberString);
            }
        }

        #endregion Datenbausteine zum ProfibusDP

        #region Powerpack-Aufrufe in den Organisationsbausteinen

        /// <summary>
        /// Liefert die OB-Listen, dessen Aufrufe angefügt worden sind.
        /// </summary>
        public List<int> OBNumbersToInsertRSECall {
            get { 
                // Returns a copy; changing it does not change the settings. Use
                // ReplaceOBNumbersToInsertRSECall to store a change.
                return new List<int>(m_RseCpuSettingsData.OBNumbersToInsertRSECall); 
            }
        }

        /// <summary>
        /// Tauscht alle bisherigen OB-Numbers gegen die im listint mitgelieferten aus.
        /// </summary>
        public void ReplaceOBNumbersToInsertRSECall(List<int> listint) {
            if (listint == null) {
                throw new System.ArgumentNullException("listint");
            }

            CreateRseCpuSettingsDataCoreObjectIfNecessary();

            // The caller's list is copied, so later changes to listint do not touch the stored
            // settings.
            m_RseCpuSettingsData.OBNumbersToInsertRSECall = new CoreArrayInt32(listint.ToArray());
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> OBNumbersToInsertRSECallChanged {
            add {
                AddEventHandlerToList(value, OBNumbersToInsertRSECallString);
            }
            remove {
                RemoveEventHandlerFromList(value, OBNumbersToInsertRSECallString);
            }
        }

        /// <summary>
        /// Liefert die OB-Listen, dessen Aufrufe abgeschnitten worden sind.
        /// </summary>
        public List<int> OBNumbersToDeleteRSECall {
            get {
                return new List<int>(m_RseCpuSettingsData.OBNumbersToDeleteRSECall);
            }
        }

        /// <summary>
        /// Tauscht alle bisherigen OB-Numbers gegen die im listint mitgelieferten aus.
        /// </summary>
        public void ReplaceOBNumbersToDeleteRSECall(List<int> listint) {
            if (listint == null) {
                throw new System.ArgumentNullException("listint");
            }

            CreateRseCpuSettingsDataCoreObjectIfNecessary();

            m_RseCpuSettingsData.OBNumbersToDeleteRSECall = new CoreArrayInt32(listint.ToArray());
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> OBNumbersToDeleteRSECallChanged {
            add {
                AddEventHandlerToList(value, OBNumbersToDeleteRSECallString);
            }
            remove {
                RemoveEventHandlerFromList(value, OBNumbersToDeleteRSECallString);
            }
        }

        /// <summary>
        /// Liefert eine Liste der OB-Bausteine, die wenn nicht vorhanden, 
        /// bei der Übersetzung an das aktuelle Programm angefügt werden müssen.
        /// </summary>
        /// <returns></returns>
        public List<int> OBsToCreate {
            get {
                return new List<int>(m_RseCpuSettingsData.OBsToCreate);
            }
        }

        /// <summary>
        /// Tauscht alle bisherigen OB-Numbers gegen die im listint mitgelieferten aus.
        /// </summary>
        public void ReplaceOBsToCreate(List<int> listint) {
            if (listint == null) {
                throw new System.ArgumentNullException("listint");
            }

            CreateRseCpuSettingsDataCoreObjectIfNecessary();

            m_RseCpuSettingsData.OBsToCreate = new CoreArrayInt32(listint.ToArray());
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> OBsToCreateChanged {
            add {
                AddEventHandlerToList(value, OBsToCreateString);
            }
            remove {
                RemoveEventHandlerFromList(value, OBsToCreateString);
            }
        }

        #endregion Powerpack-Aufrufe in den Organisationsbausteinen

        #region CPU-STOP

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> CpuInStopByChannelErrorChanged {
            add {
                AddEventHandlerToList(value, CpuInStopByChannelErrorString);
            }
            remove {
                RemoveEventHandlerFromList(value, CpuInStopByChannelErrorString);
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> CpuInStopByComponentErrorChanged {
            add {
                AddEventHandlerToList(value, CpuInStopByComponentErrorString);
            }
            remove {
                RemoveEventHandlerFromList(value, CpuInStopByComponentErrorString);
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> CpuInStopByRackErrorChanged {
            add {
                AddEventHandlerToList(value, CpuInStopByRackErrorString);
            }
            remove {
                RemoveEventHandlerFromList(value, CpuInStopByRackErrorString);
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> CpuInStopBySubComponentErrorChanged {
            add {
                AddEventHandlerToList(value, CpuInStopBySubComponentErrorString);
            }
            remove {
                RemoveEventHandlerFromList(value, CpuInStopBySubComponentErrorString);
            }
        }

        /// <summary>
        /// Liefert die Größe des Subkomponenteninhalts im DB127 der CPU zurück.
        /// </summary>
        public int DB127SubComponentSize {
            get {
                return m_iDB127SubComponentSize;
            }
            set {
                m_iDB127SubComponentSize = value;
            }
        }

        /// <summary>
        /// Liefert, ob der DB127 schon in der Ziel-CPU vorhanden ist.
        /// </summary>
        public bool DB127SchonVorhanden {
            get {
                return m_xDB127SchonVorhanden;
            }
            set {
                m_xDB127SchonVorhanden = value; 
            }
        }
        #endregion CPU-STOP

        /// <summary>
        /// Gibt an, ob der Datenbaustein Diagnosestatus verwendet wird.
        /// </summary>
        public bool UseDiagnosticStatusDB {
            get {
                return m_RseCpuSettingsData.UseDiagnosticStatusDB;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.UseDiagnosticStatusDB = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> UseDiagnosticStatusDBChanged {
            add {
                AddEventHandlerToList(value, UseDiagnosticStatusDBString);
            }
            remove {
                RemoveEventHandlerFromList(value, UseDiagnosticStatusDBString);
            }
        }

        /// <summary>
        /// Gibt den Namen des Datenbausteins Diagnosestatus zurück.
        /// </summary>
        public string DiagnosticStatusDBName {
            get {
                return m_RseCpuSettingsData.DiagnosticStatusDBName;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.DiagnosticStatusDBName = value;
            }
        }

        /// <summary>
        /// Maximale Laenge des DiagnosticStatusDBName
        /// </summary>
        public int MaxDiagnosticStatusDBNameLength {
            get { return GetMaxStringLengthConstraintValue(DiagnosticStatusDBNameString); }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> DiagnosticStatusDBNameChanged {
            add {
                AddEventHandlerToList(value, DiagnosticStatusDBNameString);
            }
            remove {
                RemoveEventHandlerFromList(value, DiagnosticStatusDBNameString);
            }
        }

        public int DiagnosticStatusDBNumber {
            get {
                return m_RseCpuSettingsData.DiagnosticStatusDBNumber;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.DiagnosticStatusDBNumber = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> DiagnosticStatusDBNumberChanged {
            add {
                AddEventHandlerToList(value, DiagnosticStatusDBNumberString);
            }
            remove {
                RemoveEventHandlerFromList(value, DiagnosticStatusDBNumberString);
            }
        }

        /// <summary>
        /// Gibt an, ob deaktivierte Geräte ausgewertet werden.
        /// </summary>
        public bool EvalDeviceDeactivated {
            get {
                return m_RseCpuSettingsData.EvalDeviceDeactivated;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.EvalDeviceDeactivated = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> EvalDeviceDeactivatedChanged {
            add {
                AddEventHandlerToList(value, c_EvalDeviceDeactivatedString);
            }
            remove {
                RemoveEventHandlerFromList(value, c_EvalDeviceDeactivatedString);
            }
        }

        /// <summary>
        /// Gibt an, ob für deaktivierte Geräte ein Alarm gesendet wird.
        /// </summary>
        public bool SendAlarmForDeviceDeactivated {
            get {
                return m_RseCpuSettingsData.SendAlarmForDeviceDeactivated;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.SendAlarmForDeviceDeactivated = value;
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> SendAlarmForDeviceDeactivatedChanged {
            add {
                AddEventHandlerToList(value, c_SendAlarmForDeviceDeactivated);
            }
            remove {
                RemoveEventHandlerFromList(value, c_SendAlarmForDeviceDeactivated);
            }
        }

        /// <summary>
        /// Zeitstempel des letzten Übersetzungsvorgangs.
        /// Hier wird die Zeit in UTC verwaltet.
        /// </summary>
        public DateTime TimeStampOfLastGeneration {
            get {
                return m_RseCpuSettingsData.TimeStampOfLastGeneration;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                // Stored as UTC. A value with Kind Unspecified is treated as local time by
                // ToUniversalTime.
                m_RseCpuSettingsData.TimeStampOfLastGeneration = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Zeitstempel des letzten FB-Übersetzungsvorgangs. 
        /// </summary>
        public DateTime TimeStampOfLastFB {
            get {
                return m_RseCpuSettingsData.TimeStampOfLastFB;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.TimeStampOfLastFB = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Zeitstempel des letzten FC-Übersetzungsvorgangs. 
        /// </summary>
        public DateTime TimeStampOfLastFC {
            get {
                return m_RseCpuSettingsData.TimeStampOfLastFC;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.TimeStampOfLastFC = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Zeitstempel des letzten DB-Übersetzungsvorgangs. 
        /// </summary>
        public DateTime TimeStampOfLastDB {
            get {
                return m_RseCpuSettingsData.TimeStampOfLastDB;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.TimeStampOfLastDB = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Liste mit den letzten Zeitstempeln der globalen Datenbausteine. 
        /// </summary>
        public List<DateTime> TimeStampsOfLastGlobalDBs {
            get {
                return new List<DateTime>(m_RseCpuSettingsData.TimeStampsOfLastGlobalDBs);
            }
        }

        /// <summary>
        /// Tauscht alle bisherigen Zeitstempel der globalen Datenbausteine gegen die in listDateTime mitgelieferten aus.
        /// </summary>
        public void ReplaceTimeStampsOfLastGlobalDBs(List<DateTime> listDateTime) {
            if (listDateTime == null) {
                throw new System.ArgumentNullException("listDateTime");
            }

            CreateRseCpuSettingsDataCoreObjectIfNecessary();

            // Every timestamp is stored as UTC, matching the single-value timestamp setters.
            CoreArrayDateTime coreArrayDateTime = new CoreArrayDateTime(listDateTime.Count);
            foreach (DateTime dateTime in listDateTime) {
                coreArrayDateTime.Add(dateTime.ToUniversalTime());
            }
            m_RseCpuSettingsData.TimeStampsOfLastGlobalDBs = coreArrayDateTime;
        }

        /// <summary>
        /// Zeitstempel der letzten Generierung der Profibus DP - Fehlerdatenbausteine.
        /// </summary>
        public DateTime TimeStampOfLastProfibusDPDB {
            get {
                return m_RseCpuSettingsData.TimeStampOfLastProfibusDPDB;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.TimeStampOfLastProfibusDPDB = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Zeitstempel der letzten Generierung der ProfiNet-IO - Fehlerdatenbausteine.
        /// </summary>
        public DateTime TimeStampOfLastProfiNetIODB {
            get
            {
                return m_RseCpuSettingsData.TimeStampOfLastProfiNetIODB;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.TimeStampOfLastProfiNetIODB = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> TimeStampOfLastGenerationChanged {
            add {
                AddEventHandlerToList(value, TimeStampOfLastGenerationString);
            }
            remove {
                RemoveEventHandlerFromList(value, TimeStampOfLastGenerationString);
            }
        }

        /// <summary>
        /// Groesse des Meldepuffers.
        /// Returns always -1.
        /// </summary>
        public int MessageBufferSize {
            get { return -1; }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.MessageBufferSize = value;                
            }
        }

        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> MessageBufferSizeChanged {
            add {
                AddEventHandlerToList(value, MessageBufferSizeString);
            }
            remove {
                RemoveEventHandlerFromList(value, MessageBufferSizeString);
            }
        }

        public bool ChangeAlarmsPerCycle {
            get { return false; }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.ChangeAlarmsPerCycle = value;
            }
        }


        /// <summary>
        /// Ist ein Event das beim Ändern eines Attributes getriggert wird und die CPU Änderung repräsentiert.         
        /// </summary>
        public event EventHandler<RseSettingChangedEventArgs> ChangeAlarmsPerCycleChanged {
            add {
                AddEventHandlerToList(value, c_ChangeAlarmsPerCycleString);
            }
            remove {
                RemoveEventHandlerFromList(value, c_ChangeAlarmsPerCycleString);
            }
        }

        /// <summary>
        /// Returns always 1.
        /// </summary>
        public int MessagesPerCycle1 {
            get { return 1; }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.MessagesPerCycle_1 = value;
            }
        }

        public event EventHandler<RseSettingChangedEventArgs> MessagesPerCycle1Changed {
            add {
                AddEventHandlerToList(value, MessagesPerCycle1String);
            }
            remove {
                RemoveEventHandlerFromList(value, MessagesPerCycle1String);
            }
        }

        /// <summary>
        /// Returns always 2.
        /// </summary>
        public int MessagesPerCycle2 {
            get { return 2; }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.MessagesPerCycle_2 = value; 
            }
        }

        public event EventHandler<RseSettingChangedEventArgs> MessagesPerCycle2Changed {
            add {
                AddEventHandlerToList(value, MessagesPerCycle2String);
            }
            remove {
                RemoveEventHandlerFromList(value, MessagesPerCycle2String);
            }
        }

        /// <summary>
        /// Returns always 3.
        /// </summary>
        public int MessagesPerCycle3 {
            get { return 3; }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.MessagesPerCycle_3 = value; 
            }
        }

        public event EventHandler<RseSettingChangedEventArgs> MessagesPerCycle3Changed {
            add {
                AddEventHandlerToList(value, MessagesPerCycle3String);
            }
            remove {
                RemoveEventHandlerFromList(value, MessagesPerCycle3String);
            }
        }

        /// <summary>
        /// Hash of the formatted StlCode of the CPU for the last compile,
        /// to be able to avoid unnecessary compilations that result in the same code
        /// </summary>
        public int LastStlCodeHash {
            get {
                return m_RseCpuSettingsData.HashOfLastGraphDescription;
            }
            set {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                m_RseCpuSettingsData.HashOfLastGraphDescription = value;
            }
        }
        #endregion PLC-Einstellungen
        #endregion "Getter/Setter"
        #region "Methoden"

        #region PLC-Einstellungen

        #region Create
        /// <summary>
        /// Initialisiert RseSettingsProxy, es wird die RseCpuSettingsData aus den PlcCoreObject geholt.
        /// </summary>
        /// <param name="controllerTargetObject">IRSECoreObject oder ICoreObject.
        ///  ICoreObject, von der CPU(Typ sind verschieden welche in Hardware konfiguriert ist ..Anderung)</param>
        /// <param name="serviceProvider">IServiceProvider, Verwendung von hier: MetaDataService, TransactionService</param>
        public void Init(Object controllerTargetObject, IServiceProvider serviceProvider) {
            if (controllerTargetObject == null) {
                throw new ArgumentNullException("controllerTargetObject");
            }
            if (serviceProvider == null) {
                throw new ArgumentNullException("serviceProvider");
            }

            // Each Init variant may run only once per instance; a second call throws, because
            // event subscriptions and the event table would be set up twice.
            if (m_InitAlreadyCalled == true) {
                throw new InvalidOperationException("Allready initalised. Reinit not supported.");
            }
            // The flag is set before the work is done, so an Init that fails partway still blocks
            // a retry.
            m_InitAlreadyCalled = true;

            IRseCpuSettingsData rseAttributeSetRseCpuSettingsData;
            // Also resets the comment lists, the CPU object, the 1500 flag, the service provider
            // and the event table.
            IRSECoreObject rseAttributeSetRseCoreObject = GetRSECpuSettingsData(controllerTargetObject, serviceProvider, out rseAttributeSetRseCpuSettingsData);

            if (rseAttributeSetRseCpuSettingsData != null) {
                m_RseCpuSettingsData = rseAttributeSetRseCpuSettingsData;
                m_RseCpuSettingsCoreObject = rseAttributeSetRseCoreObject;
                // Stored settings exist: listen for attribute changes on them.
                m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(ObjectChangedEventHandler);
            } else {
                IList<int> sysDiagObNumberList;
                // m_xInsideSDEL is only true while GetSysDiagGraph runs; during that call no
                // supported OBs are queried and the list stays empty.
                if (m_xInsideSDEL) {
                    sysDiagObNumberList = new List<int>();
                } else {
                    sysDiagObNumberList = GetSupportedObNumbers(m_CpuCoreObject);
                    // A null result from the CPU is turned into an empty list, so DefaultSettings
                    // never receives null.
                    if (sysDiagObNumberList == null) {
                        sysDiagObNumberList = new List<int>();
                    }
                }

                // Must be set before DefaultSettings is first read, because the defaults are built
                // lazily from this list.
                m_PlcSupportedObs = sysDiagObNumberList;
                m_RseCpuSettingsData = DefaultSettings;
                // No stored settings yet: watch the CPU for the settings link to appear, see
                // RseSettingsProxy_LinkCreatedEvent.
                m_CpuCoreObject.ICoreObjectEvents.LinkCreatedEvent += new Siemens.Automation.ObjectFrame.Events.CoreObjectEventHandler(RseSettingsProxy_LinkCreatedEvent);
            }
        }

        /// <summary>
        /// Initialisiert RseSettingsProxy, es wird die RseCpuSettingsData aus den PlcCoreObject geholt.
        /// </summary>
        /// <param name="controllerTargetObject">IRSECoreObject oder ICoreObject.
        ///  ICoreObject, von der CPU(Typ sind verschieden welche in Hardware konfiguriert ist ..Anderung)</param>
        /// <param name="serviceProvider">IServiceProvider, Verwendung von hier: MetaDataService, TransactionService</param>
        public void InitWithDefaultPlcSupportedObNumbers(Object controllerTargetObject, IServiceProvider serviceProvider) {
            if (controllerTargetObject == null) {
                throw new ArgumentNullException("controllerTargetObject");
            }
            if (serviceProvider == null) {
                throw new ArgumentNullException("serviceProvider");
            }

            if (m_InitAlreadyCalled == true) {
                throw new InvalidOperationException("Allready initalised. Reinit not supported.");
            }
            m_InitAlreadyCalled = true;

            IRseCpuSettingsData rseAttributeSetRseCpuSettingsData;
            IRSECoreObject rseAttributeSetRseCoreObject = GetRSECpuSettingsData(controllerTargetObject, serviceProvider, out rseAttributeSetRseCpuSettingsData);

            if (rseAttributeSetRseCpuSettingsData != null) {
                m_RseCpuSettingsData = rseAttributeSetRseCpuSettingsData;
                m_RseCpuSettingsCoreObject = rseAttributeSetRseCoreObject;
                m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(ObjectChangedEventHandler);
            } else {
                // Uses the fixed OB list 1, 82, 83, 85, 86 instead of asking the CPU; the list is
                // empty while m_xInsideSDEL is set.
                List<int> obNumberList = new List<int>();
                if (m_xInsideSDEL == false) {
                    obNumberList.Add(1);
                    obNumberList.Add(82);
                    obNumberList.Add(83);
                    obNumberList.Add(85);
                    obNumberList.Add(86);
                }
                m_PlcSupportedObs = obNumberList;
                m_RseCpuSettingsData = DefaultSettings;
                m_CpuCoreObject.ICoreObjectEvents.LinkCreatedEvent += new Siemens.Automation.ObjectFrame.Events.CoreObjectEventHandler(RseSettingsProxy_LinkCreatedEvent);
            }
        }

        private IRSECoreObject GetRSECpuSettingsData(Object controllerTargetObject, IServiceProvider serviceProvider, out IRseCpuSettingsData rseCpuSettingData) {
            m_ListMultiLanguageComment = new List<MultiLanguageComment>();
            m_DeletedCompileUnitTitleDictionary.Clear();
            m_CpuCoreObject = GetControllerTargetCoreObject(controllerTargetObject);
            m_xIs15xxPLC = Is1500CPU(m_CpuCoreObject);

            m_ServiceProvider = serviceProvider;
            m_EventTable = new Dictionary<string, EventHandler<RseSettingChangedEventArgs>>();

            IRSECoreObject rseAttributeSetRseCoreObject;
            rseCpuSettingData = GetAttributeSet(m_CpuCoreObject, out rseAttributeSetRseCoreObject);

            return rseAttributeSetRseCoreObject;
        }

        /// <summary>
        /// Extracts the CPU CoreObject from the input. If already RSECoreObject, just cast the Object.
        /// </summary>
        /// <param name="controllerTargetObject"></param>
        /// <returns></returns>
        private static IRSECoreObject GetControllerTargetCoreObject(Object controllerTargetObject) {
            IRSECoreObject rseControllerTargetCoreObject;
            if (controllerTargetObject is ICoreObject) {
                rseControllerTargetCoreObject = new RSECoreObject(controllerTargetObject as ICoreObject);
            } else {
                rseControllerTargetCoreObject = controllerTargetObject as IRSECoreObject;
            }

            return rseControllerTargetCoreObject;
        }

        /// <summary>
        /// Fires when a link is added to the CPU object while the proxy still uses default values.
        /// Only a newly linked RseCpuSettingsData object is handled; other links are ignored.
        /// </summary>
        void RseSettingsProxy_LinkCreatedEvent(object sender, CoreObjectEventArgs e) {
            // A CPU that is being deleted or is already deleted is skipped, so no settings are
            // reloaded into it.
            if (m_CpuCoreObject == null || m_CpuCoreObject.IsDeleting || m_CpuCoreObject.IsDeleted) {
                return;
            }
            LinkCreatedEventArgs linkCreatedEventArgs = e as LinkCreatedEventArgs;
            ICoreObject coreObject = null;
            IObjectTypeInfo objTypeInfo = null;
            string type = "";
            if (linkCreatedEventArgs != null) {
                coreObject = linkCreatedEventArgs.AddedObject;
                if (coreObject != null) {
                    objTypeInfo = coreObject.GetObjectType();
                    if (objTypeInfo != null) {
                        type = objTypeInfo.FullName;
                    }
                }
            }

            if (DnnModule.EqualWithInvariantCulture("Siemens.Simatic.Rse.Model.RseCpuSettingsData", type)) {
                // Holds the settings core object from before the reload; it is null when the proxy
                // was using defaults.
                object cpuSetting = m_RseCpuSettingsCoreObject;
                ObjectChangedEventArgs objChangeEvent = new ObjectChangedEventArgs((Siemens.Automation.ObjectFrame.ICoreObject)m_CpuCoreObject.TheObject, null, "RSE", cpuSetting);

                IRSECoreObject rseObject;
                // Switches the proxy from defaults to the settings that were just linked.
                m_RseCpuSettingsData = GetAttributeSet(m_CpuCoreObject, out rseObject);
                m_RseCpuSettingsCoreObject = rseObject;
                if (m_RseCpuSettingsCoreObject != null) {
                    m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(ObjectChangedEventHandler);
                    m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(ObjectChangedEventHandler);
                }

                // Every registered listener is told that the settings changed, because the whole
                // set was replaced and not a single attribute.
                foreach (KeyValuePair<string, EventHandler<RseSettingChangedEventArgs>> item in m_EventTable) {
                    string propertyName = item.Key;
                    //
                    // The user interface parameters will never influence the CPU configuration.
                    // This has to be ignored because of the cpu-link replacement!
                    if (propertyName != null && propertyName.Contains("User") == true) {
                        continue;
                    }
                    EventHandler<RseSettingChangedEventArgs> value = item.Value;
                    if (value != null) {
                        value(sender, new RseSettingChangedEventArgs(objChangeEvent));
                    }
                }
            }
        }

        /// <summary>
        /// Liefert die vom Programm unterstuetzten OB-Bausteine.
        /// </summary>
        /// <param name="controllerTargetCoreObject">CPUCoreObject</param>
        /// <returns>Liste der OB-Nummern der CPU oder, ohne CPU, eine Standardliste.</returns>
        private IList<int> GetSupportedObNumbers(IRSECoreObject controllerTargetCoreObject) {
            // Fallback for when there is no CPU object. With a CPU, the CPU's own list replaces
            // it, and that list may be null.
            IList<int> obList = new List<int>() { 1, 82, 83, 85, 86 };

            if (controllerTargetCoreObject != null) {
                obList = controllerTargetCoreObject.GetIecplOBNumbers();
            }
            
            return obList;
        }

        /// <summary>
        /// Liefert die Sysdiag-Graph der Hardware
        /// </summary>
        private INodeBaseInfo GetSysDiagGraph(IRSECoreObject CpuCoreObject, ISysDiagGraphReader sysDiagGraphReader, IServiceProvider serviceProvider) {
            INodeBaseInfo nodeBaseInfo;

            // While the flag is set, Init variants skip the CPU OB query. The flag is cleared on
            // success and on RseException only; any other exception leaves it set.
            m_xInsideSDEL = true;
            try {
                IObjectFrameAccessorService accessor = (IObjectFrameAccessorService)serviceProvider.GetService(typeof(IObjectFrameAccessorService));
                MemoryStream sysdiagGraphDescBytes = null;
                if (accessor != null) {
                    sysdiagGraphDescBytes = accessor.GetSysdiagGraph(CpuCoreObject);
                }

                // An empty or missing graph stream gives a null node info without calling the
                // reader.
                if (sysdiagGraphDescBytes != null && sysdiagGraphDescBytes.Length > 0) {
                    nodeBaseInfo = sysDiagGraphReader.GetDiagNodeInfosFromGraphDescription(sysdiagGraphDescBytes);
                } else {
                    nodeBaseInfo = null;
                }
                m_xInsideSDEL = false;
           } catch (RseException) {
                m_xInsideSDEL = false;
                nodeBaseInfo = null;
            }

            return nodeBaseInfo;
        }

        /// <summary>
        /// Initialisiert RseSettingsProxy,
        /// es wird die RseCpuSettingsData aus den PlcCoreObject geholt.
        /// </summary>
        /// <param name="coreObject">ICoreObject, von der CPU(Typ sind verschieden welche in Hardware konfiguriert ist ..Anderung)</param>
        /// <param name="plcSupportedObNumbers">IList, Liste mit allen CPU unterstützten OB-Nummern</param>
        /// <param name="serviceProvider">IServiceProvider, Verwendung von hier: MetaDataService, TransactionService</param>
        public void Init(Object coreObject, IList<int> plcSupportedObNumbers, IServiceProvider serviceProvider) {
            // The cast throws InvalidCastException when coreObject is not an ICoreObject.
            IRSECoreObject rseCoreObject = new RSECoreObject((ICoreObject)coreObject);
            Init(rseCoreObject, plcSupportedObNumbers, serviceProvider);
        }

        /// <summary>
        /// Initialisiert RseSettingsProxy, es wird die RseCpuSettingsData aus den PlcCoreObject geholt.
        /// </summary>
        /// <param name="controllerTargetCoreObject">IRSECoreObject, von der CPU(Typ sind verschieden welche in Hardware konfiguriert ist ..Anderung)</param>
        /// <param name="plcSupportedObNumbers">IList, Liste mit allen CPU unterstützten OB-Nummern</param>
        /// <param name="serviceProvider">IServiceProvider, Verwendung von hier: MetaDataService, TransactionService</param>
        public void Init(IRSECoreObject controllerTargetCoreObject, IList<int> plcSupportedObNumbers, IServiceProvider serviceProvider) {
            if (m_InitAlreadyCalled == true) {
                throw new InvalidOperationException("Allready initalised. Reinit not supported.");
            }
            m_InitAlreadyCalled = true;

            // The CPU object is stored before the remaining arguments are checked, so a null OB
            // list or null provider leaves the proxy partly set and already marked as initialised.
            m_CpuCoreObject = controllerTargetCoreObject ?? throw new ArgumentNullException("controllerTargetCoreObject");
            m_xIs15xxPLC = Is1500CPU(m_CpuCoreObject);
            m_PlcSupportedObs = plcSupportedObNumbers ?? throw new ArgumentNullException("plcSupportedObNumbers");
            m_ServiceProvider = serviceProvider ?? throw new ArgumentNullException("serviceProvider");
            m_EventTable = new Dictionary<string, EventHandler<RseSettingChangedEventArgs>>();

            IRSECoreObject rseAttributeSetRseCoreObject;
            IRseCpuSettingsData rseAttributeSetRSECpuSettingsData = GetAttributeSet(m_CpuCoreObject, out rseAttributeSetRseCoreObject);

            if (rseAttributeSetRSECpuSettingsData != null) {
                m_RseCpuSettingsData = rseAttributeSetRSECpuSettingsData;
                m_RseCpuSettingsCoreObject = rseAttributeSetRseCoreObject;
                m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(ObjectChangedEventHandler);
            } else {
                // Unlike the other Init variants, this one keeps the OB list the caller passed in.
                m_RseCpuSettingsData = DefaultSettings;
                m_CpuCoreObject.ICoreObjectEvents.LinkCreatedEvent += new Siemens.Automation.ObjectFrame.Events.CoreObjectEventHandler(RseSettingsProxy_LinkCreatedEvent);
            }
        }

        /// <summary>
        /// Initialisiert RseSettingsProxy mit den Default-Einstellungen.
        /// </summary>
        /// <param name="plcSupportedObNumbers">IList, Liste mit allen CPU unterstützten OB-Nummern</param>
        public void InitAsDefaultSettings(IList<int> plcSupportedObNumbers) {
            if (plcSupportedObNumbers == null) {
                throw new System.ArgumentNullException("plcSupportedObNumbers");
            }

            // Null is checked before the once-only check, so a null argument does not use up the
            // single Init.
            if (m_InitAlreadyCalled == true) {
                throw new InvalidOperationException("Allready initalised. Reinit not supported.");
            }
            m_InitAlreadyCalled = true;

            // No CPU or service provider is set here. Any setter that needs to create stored
            // settings would then call through a null m_ServiceProvider.
            m_PlcSupportedObs = plcSupportedObNumbers;
            m_RseCpuSettingsData = DefaultSettings;

            m_EventTable = new Dictionary<string, EventHandler<RseSettingChangedEventArgs>>();
        }

        /// <summary>
        /// Update the internal list of Timestamps to the Timestamps of the provided
        /// global databases.
        /// </summary>
        /// <param name="globalDBs">List of global databases.</param>
        public void UpdateTimeStampsOfLastGlobalDBs(IList<IDataBlock> globalDBs) {
            // A null list clears the stored timestamps instead of leaving the old ones in place.
            if (globalDBs != null) {
                List<DateTime> dateTimes = new List<DateTime>();
                foreach (IDataBlock dataBlock in globalDBs) {
                    if (dataBlock != null) {
                        // Null blocks are skipped, so the timestamp list can be shorter than
                        // globalDBs and its indexes need not line up with it.
                        dateTimes.Add(dataBlock.TimeStamps.Modified);
                    }
                }

                ReplaceTimeStampsOfLastGlobalDBs(dateTimes);
            } else {
                ReplaceTimeStampsOfLastGlobalDBs(new List<DateTime>());
            }
        }

        /// <summary>
        /// Handlers are combined per property name into one multicast delegate. Adding the same
        /// handler twice makes it run twice.
        /// </summary>
        private void AddEventHandlerToList(EventHandler<RseSettingChangedEventArgs> value, string propertyName) {
            EventHandler<RseSettingChangedEventArgs> eventTableEventHandler;
            if (m_EventTable.TryGetValue(propertyName, out eventTableEventHandler)) {
                // The event in eventTable exists
                m_EventTable[propertyName] = eventTableEventHandler + value;
            } else {
                // The entry in the event table doesn't exist add it, because
                // the event should be getting throwed
                m_EventTable[propertyName] = value;
            }
        }

        private void RemoveEventHandlerFromList(EventHandler<RseSettingChangedEventArgs> value, string propertyName) {            
            EventHandler<RseSettingChangedEventArgs> eventTableEventHandler;
            // Removing a handler that was never added leaves the table unchanged.
            if (m_EventTable.TryGetValue(propertyName, out eventTableEventHandler)) {
                // The event in eventTable exists
                m_EventTable[propertyName] = eventTableEventHandler - value;
                // Once the last handler is gone the key is removed, so the table never holds null
                // entries.
                if (m_EventTable[propertyName] == null) {
                    m_EventTable.Remove(propertyName);
                }
            }
        }        
        #endregion Create

        #region Private methoden

        /// <summary>
        /// Is used only internally. Will not be called via interface.
        /// </summary>
        protected void CreateRseCpuSettingsDataCoreObjectIfNecessary() {
            // Settings are read from a shared defaults object until the first write; this swaps
            // them for a stored attribute set via the "Rse.Create" command, so every setter must
            // call it before writing, or the value lands in the defaults object and is never
            // stored.
            if (m_RseCpuSettingsData is RseSettingsDefaultValues) {
                ICommandProcessor commandProcessor = (ICommandProcessor)m_ServiceProvider.GetService(typeof(ICommandProcessor));
                ICommand command = commandProcessor.CreateCommand("Rse.Create");
                command.CommandTarget = null;
                command.CommandObjects = new List<RseSettingsProxy>(1);
                command.CommandObjects.Add(this);
                command = commandProcessor.Execute(command);
            }
        }

        /// <summary>
        /// Runs as the target of the "Rse.Create" command. It reuses an attribute set that already
        /// exists, so a second create never duplicates the stored settings.
        /// </summary>
        internal void InternallyCreateRseCoreObject() {
            IRSECoreObject rseAttributeSetRseCoreObject;
            IRseCpuSettingsData rseAttributeSetRseCpuSettingsData = GetAttributeSet(m_CpuCoreObject, out rseAttributeSetRseCoreObject);

            if (rseAttributeSetRseCpuSettingsData == null) {
                // Writes m_RseCpuSettingsCoreObject directly through the out parameter; if
                // m_CpuCoreObject is null, both the data and the core object become null.
                m_RseCpuSettingsData = CreateAttributeSet(m_CpuCoreObject, out m_RseCpuSettingsCoreObject);
                bool xIsInnovationPLC = IsInnovationPLC(m_CpuCoreObject);
                // The new set is filled from DefaultSettings, so its first values match what the
                // getters returned before the set existed.
                SetDefaultValuesInAttributeSet(m_RseCpuSettingsData, xIsInnovationPLC);
                // Both branches subscribe to ObjectChangedEvent; setting-change events reach
                // listeners only after this subscription.
                m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(ObjectChangedEventHandler);
                m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(ObjectChangedEventHandler);
            } else {
                m_RseCpuSettingsData = rseAttributeSetRseCpuSettingsData;
                m_RseCpuSettingsCoreObject = rseAttributeSetRseCoreObject;
                m_RseCpuSettingsCoreObject.ICoreObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(ObjectChangedEventHandler);
            }
        }

        /// <summary>
        /// Hilfmethode, die gleichzeitig die Eigenschaft der PLC zurückgibt
        /// </summary>
        /// <returns></returns>
        private static bool IsInnovationPLC(IRSECoreObject plcCoreObject) {
            //
            // Have to do this this way because of compatibility issues
            // earlier RSECoreObject was derived from ICoreObject, so the cast didn't work
            bool xIsInnovationPLC = false;
            if (plcCoreObject != null) {
                xIsInnovationPLC = plcCoreObject.IsInnovationPLC;
            }

            return xIsInnovationPLC;
        }

        /// <summary>
        /// Legt einen neuen AttributSet im RseCpuSettingsData
        /// 
        /// Es wird von hier aus auch der neue RseCpuSettingsData-Link abgelegt.
        /// </summary>
        /// <returns>
        /// Der neue AttributeSet oder null, wenn kein CPU-Objekt vorhanden ist.
        /// </returns>
        private static IRseCpuSettingsData CreateAttributeSet(IRSECoreObject cpuCoreObject, out IRSECoreObject rseCpuSettingsCoreObject) {
            IRseCpuSettingsData rseCpuSettingsData;
            if (cpuCoreObject != null) {
               ICoreObject coreObject;
               rseCpuSettingsData = cpuCoreObject.CreateAttributeSet(out coreObject);
               rseCpuSettingsCoreObject = new RSECoreObject(coreObject);
            } else {
                rseCpuSettingsData = null;
                rseCpuSettingsCoreObject = null;
            }
            
            return rseCpuSettingsData;
        }


        /// <summary>
        /// Gibt zurück, ob das Controllerobjekt eine von RSE unterstützte CPU ist.
        /// </summary>
        /// <param name="controllerTargetCoreObject">Controllerobjekt.</param>
        /// <returns>True, wenn von RSE unterstützte CPU, sonst false.</returns>
        public static bool ControllerSupportbyRSE(IRSECoreObject controllerTargetCoreObject) {
            bool result = false;

            if (controllerTargetCoreObject != null) {
                result = controllerTargetCoreObject.ControllerSupportbyRSE();
            }
            return result;
        }

        /// <summary>
        /// Der AttributeSet wird versucht aufzulösen.
        /// </summary>
        /// <returns>Null wenn AttributeSet nicht aufgelöst werden kann</returns>
        private static IRseCpuSettingsData GetAttributeSet(IRSECoreObject controllerTargetCoreObject, out IRSECoreObject rseCoreObject) {
            try {
                if (ControllerSupportbyRSE(controllerTargetCoreObject)) {
                    // If the CPU is not supported, or the link lookup throws one of the caught
                    // exceptions, the result is null and the caller falls back to defaults.
                    rseCoreObject = controllerTargetCoreObject.GetLinkedObject(RseCpuSettingsData.InRelations.ControllerTargetDataToRseCpuSettingsData);
                } else {
                    rseCoreObject = null;
                }
            } catch (TypeInitializationException tie) {
                RseHelper.Assert(false, tie.Message + @" " + tie.GetType().ToString());
                rseCoreObject = null;
            } catch (ArgumentException ae) {
                RseHelper.Assert(false, ae.Message + @" " + ae.GetType().ToString());
                rseCoreObject = null;
            } catch (CanLinkException cle) {
                RseHelper.Assert(false, cle.Message + @" " + cle.GetType().ToString());
                rseCoreObject = null;
            }

            IRseCpuSettingsData cpuSettingData;
            if (rseCoreObject != null) {
                cpuSettingData = rseCoreObject.GetRseCpuSettingsDataAttributeSet();
            } else {
                cpuSettingData = null;
                rseCoreObject = null;
            }

            return cpuSettingData;
        }

        /// <summary>
        /// Setzt Default-Werte, ausströmen von RseCpuSettingsDefaultValues in der Node im Object Frame
        /// </summary>
        /// <param name="attributeSet">Der neu angelegte AttributeSet</param>
        private void SetDefaultValuesInAttributeSet(IRseCpuSettingsData attributeSet, bool xIsInnovationPLC) {
            IRseCpuSettingsData defaultSettings = DefaultSettings;
            attributeSet.EnableRse = defaultSettings.EnableRse;
            attributeSet.SendHMIMessages = defaultSettings.SendHMIMessages;
            attributeSet.AutoGenerateAndDownload = defaultSettings.AutoGenerateAndDownload;
            attributeSet.GenerateByHWCompile = defaultSettings.GenerateByHWCompile;

            attributeSet.FBBlockName = defaultSettings.FBBlockName;
            attributeSet.FBBlockNumber = defaultSettings.FBBlockNumber;
            attributeSet.DBBlockName = defaultSettings.DBBlockName;
            attributeSet.DBBlockNumber = defaultSettings.DBBlockNumber;
            attributeSet.GlobalDBBlockName = defaultSettings.GlobalDBBlockName;
            attributeSet.GlobalDBBlockNumber = defaultSettings.GlobalDBBlockNumber;
            attributeSet.FCBlockName = defaultSettings.FCBlockName;
            attributeSet.FCBlockNumber = defaultSettings.FCBlockNumber;
            attributeSet.ProfibusDPDB = defaultSettings.ProfibusDPDB;
            attributeSet.PBBlockName = defaultSettings.PBBlockName;
            attributeSet.PBBlockNumber = defaultSettings.PBBlockNumber;
            attributeSet.ProfiNetIODB = defaultSettings.ProfiNetIODB;
            attributeSet.PNBlockName = defaultSettings.PNBlockName;
            attributeSet.PNBlockNumber = defaultSettings.PNBlockNumber;

            attributeSet.HMIExportDirectory = defaultSettings.HMIExportDirectory;
            attributeSet.OBNumbersToInsertRSECall = defaultSettings.OBNumbersToInsertRSECall;
            attributeSet.OBNumbersToDeleteRSECall = defaultSettings.OBNumbersToDeleteRSECall;
            attributeSet.OBsToCreate = defaultSettings.OBsToCreate;
            attributeSet.ExportAfterGeneration = defaultSettings.ExportAfterGeneration;
            attributeSet.ExportDirectory = defaultSettings.ExportDirectory;

            attributeSet.CpuInStopByChannelError = defaultSettings.CpuInStopByChannelError;
            attributeSet.CpuInStopByComponentError = defaultSettings.CpuInStopByComponentError;
            attributeSet.CpuInStopByRackError = defaultSettings.CpuInStopByRackError;
            attributeSet.CpuInStopBySubComponentError = defaultSettings.CpuInStopBySubComponentError;

            attributeSet.CallUserBlock = defaultSettings.CallUserBlock;
            attributeSet.UserFBBlockName = defaultSettings.UserFBBlockName;
            attributeSet.UserFBBlockNumber = defaultSettings.UserFBBlockNumber;
            attributeSet.UserDBBlockName = defaultSettings.UserDBBlockName;
            attributeSet.UserDBBlockNumber = defaultSettings.UserDBBlockNumber;
            attributeSet.UserBlockInterfaceArguments = defaultSettings.UserBlockInterfaceArguments;

            attributeSet.MessageBufferSize = defaultSettings.MessageBufferSize;
            attributeSet.MessagesPerCycle_1 = defaultSettings.MessagesPerCycle_1;
            attributeSet.MessagesPerCycle_2 = defaultSettings.MessagesPerCycle_2;
            attributeSet.MessagesPerCycle_3 = defaultSettings.MessagesPerCycle_3;
            attributeSet.AlarmBufferSizeCalculated = defaultSettings.AlarmBufferSizeCalculated;

            attributeSet.UseDiagnosticStatusDB = defaultSettings.UseDiagnosticStatusDB;
            attributeSet.DiagnosticStatusDBName = defaultSettings.DiagnosticStatusDBName;
            attributeSet.DiagnosticStatusDBNumber = defaultSettings.DiagnosticStatusDBNumber;

            //
            // Default settings
            attributeSet.EvalDeviceDeactivated = defaultSettings.EvalDeviceDeactivated;
            attributeSet.SendAlarmForDeviceDeactivated = defaultSettings.SendAlarmForDeviceDeactivated;

            attributeSet.TimeStampOfLastGeneration = defaultSettings.TimeStampOfLastGeneration;
            attributeSet.TimeStampOfLastFB = defaultSettings.TimeStampOfLastFB;
            attributeSet.TimeStampOfLastFC = defaultSettings.TimeStampOfLastFC;
            attributeSet.TimeStampOfLastDB = defaultSettings.TimeStampOfLastDB;
            attributeSet.TimeStampsOfLastGlobalDBs = defaultSettings.TimeStampsOfLastGlobalDBs;
            attributeSet.TimeStampOfLastProfibusDPDB = defaultSettings.TimeStampOfLastProfibusDPDB;
            attributeSet.TimeStampOfLastProfiNetIODB = defaultSettings.TimeStampOfLastProfiNetIODB;

            // Load types are registered only once per proxy and never for innovation PLCs.
            if (m_LoadTypesAlreadyRegistered == false && xIsInnovationPLC == false) {
                RegisterLoadTypes();
            }
        }

        /// <summary>
        /// Sends a stored-attribute change only to the handlers registered under that attribute
        /// name; attributes with no handlers are dropped.
        /// </summary>
        private void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e) {
            string propertyName = e.Attribute;
            EventHandler<RseSettingChangedEventArgs> value;
            // The result of TryGetValue is ignored on purpose; value stays null when no handler is
            // registered.
            m_EventTable.TryGetValue(propertyName, out value);
            if (value != null) {
                value(sender, new RseSettingChangedEventArgs(e));
            }
        }

        private int GetMaxStringLengthConstraintValue(string stringAttributeName) {
            // Fails when no CPU object is set, for example after InitAsDefaultSettings.
            return m_CpuCoreObject.GetMaxStringLengthConstraintValue(stringAttributeName);
        }

        /// <summary>
        /// Sets the flag only when the CompileLogic was loaded; otherwise a later call tries again.
        /// </summary>
        private void RegisterLoadTypes() {
            // no need to have the register twice
            if (m_LoadTypesAlreadyRegistered) {
                return;
            }
            RseBusinessLogic rseBusinessLogic = m_ServiceProvider.GetService(typeof(IRseBusinessLogic)) as RseBusinessLogic;
            if (rseBusinessLogic != null) {
                ICompileLogic compileLogic = (ICompileLogic)rseBusinessLogic.WorkingContext.DlcManager.Load("Siemens.Simatic.Rse.Logic.Services.CompileLogic", true);
                if (compileLogic != null && compileLogic is CompileLogic) {
                    (compileLogic as CompileLogic).RegisterLoadTypes(m_CpuCoreObject);
                    m_LoadTypesAlreadyRegistered = true;
                }
            }
        }
        #endregion Private methoden
        #endregion PLC-Einstellungen
        #endregion "Methoden"

        #region IEquatable<IRseSettingsProxy> Members

        public bool Equals(IRseSettingsProxy other)  {
            bool result = false;

            if (other != null) {
                // Two proxies are equal when they share the same settings core object, or when
                // both have none and run on defaults.
                result = RseCpuSettingsCoreObject == null ? other.RseCpuSettingsCoreObject == null : RseCpuSettingsCoreObject.Equals(other.RseCpuSettingsCoreObject);
            }

            return result;
        }

        #endregion

        #region Object overrides

        /// <summary>
        /// Equals(object) and GetHashCode keep reference identity, unlike
        /// Equals(IRseSettingsProxy); hashed collections therefore treat two matching proxies as
        /// different.
        /// </summary>
        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
        #endregion
    }
}
