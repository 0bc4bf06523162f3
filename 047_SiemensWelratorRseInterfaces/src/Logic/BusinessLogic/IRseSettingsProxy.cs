/*
 * RSE settings of one controller, read and written through properties. Most settings pair a
 * property with a ...Changed event that carries RseSettingChangedEventArgs. Block settings come as
 * name and number pairs with a read-only maximum name length, and the OB selections are lists
 * exchanged through Replace methods. Timestamps and LastStlCodeHash record generation state, and
 * Init overloads bind the proxy to a controller target. On two IRseSettingsProxy variables, ==
 * compares references, and Equals(IRseSettingsProxy) gives the IEquatable comparison.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// Provides RseSettings in a save way for readonly and online
    /// </summary>
    public interface IRseSettingsProxy : IEquatable<IRseSettingsProxy>
    {
        /// <summary>
        /// Do not use this member direct for access properties. Use
        /// it for navigation.
        /// </summary>
        object RseCpuSettingsCoreObject { get; }

        /// <summary>
        /// Readonly information about status of device
        /// </summary>
        bool IsCpu15xx { get; }

        /// <summary>
        /// EnableRseChanged follows NetworkFaultsAsMaintenance rather than EnableRse,
        /// AutoDownloadChanged comes before its property, and NetworkFaultsAsMaintenanceChanged
        /// sits among the user FB members. Match events to properties by name, not by position.
        /// </summary>
        bool EnableRse { get; set; }

        /// <summary>
        /// Indication, that in case of network faults the RSE maintenance is
        /// activated. 
        /// </summary>
        bool NetworkFaultsAsMaintenance { get; set; }
        event EventHandler<RseSettingChangedEventArgs> EnableRseChanged;

        /// <summary>
        /// Describe if HMI Messages will be created or not
        /// </summary>
        bool SendHMIMessages { get; set; }
        event EventHandler<RseSettingChangedEventArgs> SendHMIMessagesChanged;

        
        event EventHandler<RseSettingChangedEventArgs> AutoDownloadChanged;
        bool AutoDownload { get; set; }
        
        bool ProfibusDPDB { get; set; }
        event EventHandler<RseSettingChangedEventArgs> ProfibusDPDBChanged;

        bool ProfiNetIODB { get; set; }
        event EventHandler<RseSettingChangedEventArgs> ProfiNetIODBChanged;

        /// <summary>
        /// Name and number settings recur for FB, DB, global DB, FC, user FB, user DB, PB, PN and
        /// the diagnostic status DB. Each has a settable name with its own event, a get-only
        /// Max...NameLength and a settable number with its own event. The setters carry no bound,
        /// so a caller that needs the limit reads the Max property.
        /// </summary>
        string FBBlockName { get; set; }
        int MaxFBBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> FBBlockNameChanged;

        int FBBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> FBBlockNumberChanged;

        string DBBlockName { get; set; }
        int MaxDBBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> DBBlockNameChanged;

        int DBBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> DBBlockNumberChanged;

        string GlobalDBBlockName { get; set; }
        int MaxGlobalDBBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> GlobalDBBlockNameChanged;

        int GlobalDBBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> GlobalDBBlockNumberChanged;

        string FCBlockName { get; set; }
        int MaxFCBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> FCBlockNameChanged;

        int FCBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> FCBlockNumberChanged;

        event EventHandler<RseSettingChangedEventArgs> CallUserBlockChanged;

        string UserFBBlockName { get; set; }
        int MaxUserFBBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> UserFBBlockNameChanged;

        int UserFBBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> UserFBBlockNumberChanged;
        event EventHandler<RseSettingChangedEventArgs> NetworkFaultsAsMaintenanceChanged;

        string UserDBBlockName { get; set; }
        int MaxUserDBBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> UserDBBlockNameChanged;

        int UserDBBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> UserDBBlockNumberChanged;

        /// <summary>
        /// The user block arguments are held as one blob with a setter and a Changed event. They
        /// can also be reached one entry at a time through UserBlockInterfaceArgumentsCount and the
        /// Get and Set methods that take a position.
        /// </summary>
        CoreArrayCoreXmlBlob UserBlockInterfaceArguments { get; set; }
        event EventHandler<RseSettingChangedEventArgs> UserBlockInterfaceArgumentsChanged;
        
        Int32 UserBlockInterfaceArgumentsCount { get; }
        SingleUserBlockParameterData GetUserBlockInterfaceArgumentData(Int32 position);
        void SetUserBlockInterfaceArgumentData(SingleUserBlockParameterData singleUserBlockParameterData, Int32 position);

        string PBBlockName { get; set; }
        int MaxPBBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> PBBlockNameChanged;

        int PBBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> PBBlockNumberChanged;

        string PNBlockName { get; set; }
        int MaxPNBlockNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> PNBlockNameChanged;

        int PNBlockNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> PNBlockNumberChanged;

        /// <summary>
        /// Typed as object, so the interface fixes no folder type, and readers must cast what they
        /// get.
        /// </summary>
        object Ob85BlockFolder { get; set; }

        List<MultiLanguageComment> ListMultiLanguageComment { get; }

        /// <summary>
        /// The outer key is an Int32, and the inner dictionary maps a CultureInfo to text. The
        /// IDictionary indexer throws KeyNotFoundException for an absent key at either level, so
        /// use TryGetValue for lookups that may miss.
        /// </summary>
        IDictionary<Int32, IDictionary<System.Globalization.CultureInfo, string>> DeletedCompileUnitTitleDictionary { get; }

        /// <summary>
        /// There is no setter: the whole list is exchanged through ReplaceOBNumbersToInsertRSECall.
        /// OBNumbersToDeleteRSECall and OBsToCreate follow the same pattern with their own Replace
        /// methods, and each of the three lists has a Changed event.
        /// </summary>
        List<int> OBNumbersToInsertRSECall { get; }
        void ReplaceOBNumbersToInsertRSECall(List<Int32> listint);
        event EventHandler<RseSettingChangedEventArgs> OBNumbersToInsertRSECallChanged;

        List<int> OBNumbersToDeleteRSECall { get; }
        event EventHandler<RseSettingChangedEventArgs> OBNumbersToDeleteRSECallChanged;

        List<int> OBsToCreate { get; }
        event EventHandler<RseSettingChangedEventArgs> OBsToCreateChanged;

        /// <summary>
        /// Four CpuInStopBy flags, for channel, component, rack and subcomponent errors, each with
        /// its own Changed event.
        /// </summary>
        bool CpuInStopByChannelError { get; set; }
        event EventHandler<RseSettingChangedEventArgs> CpuInStopByChannelErrorChanged;

        bool CpuInStopByComponentError { get; set; }
        event EventHandler<RseSettingChangedEventArgs> CpuInStopByComponentErrorChanged;
        bool CpuInStopByRackError { get; set; }

        event EventHandler<RseSettingChangedEventArgs> CpuInStopByRackErrorChanged;
        bool CpuInStopBySubComponentError { get; set; }

        event EventHandler<RseSettingChangedEventArgs> CpuInStopBySubComponentErrorChanged;
        /// <summary>
        /// These five settings come before their five Changed events, which follow in the same
        /// order.
        /// </summary>
        int MessageBufferSize { get; set; }
        bool ChangeAlarmsPerCycle { get; set; }
        int MessagesPerCycle1 { get; set; }
        int MessagesPerCycle2 { get; set; }
        int MessagesPerCycle3 { get; set; }

        event EventHandler<RseSettingChangedEventArgs> MessageBufferSizeChanged;
        event EventHandler<RseSettingChangedEventArgs> ChangeAlarmsPerCycleChanged;
        event EventHandler<RseSettingChangedEventArgs> MessagesPerCycle1Changed;
        event EventHandler<RseSettingChangedEventArgs> MessagesPerCycle2Changed;
        event EventHandler<RseSettingChangedEventArgs> MessagesPerCycle3Changed;

        /// <summary>
        /// DB127SubComponentSize and DB127SchonVorhanden have no Changed event, unlike the settings
        /// around them.
        /// </summary>
        int DB127SubComponentSize { get; set; }

        bool DB127SchonVorhanden { get; set; }

        bool UseDiagnosticStatusDB { get; set; }
        event EventHandler<RseSettingChangedEventArgs> UseDiagnosticStatusDBChanged;

        string DiagnosticStatusDBName { get; set; }
        int MaxDiagnosticStatusDBNameLength { get; }
        event EventHandler<RseSettingChangedEventArgs> DiagnosticStatusDBNameChanged;

        int DiagnosticStatusDBNumber { get; set; }
        event EventHandler<RseSettingChangedEventArgs> DiagnosticStatusDBNumberChanged;

        bool EvalDeviceDeactivated { get; set; }
        event EventHandler<RseSettingChangedEventArgs> EvalDeviceDeactivatedChanged;

        bool SendAlarmForDeviceDeactivated { get; set; }
        event EventHandler<RseSettingChangedEventArgs> SendAlarmForDeviceDeactivatedChanged;

        /// <summary>
        /// Among the timestamps, only TimeStampOfLastGeneration has a Changed event. The per-block
        /// timestamps below are plain get/set properties, and the get-only global DB list is
        /// refreshed through UpdateTimeStampsOfLastGlobalDBs from a list of data blocks.
        /// </summary>
        DateTime TimeStampOfLastGeneration { get; set; }
        event EventHandler<RseSettingChangedEventArgs> TimeStampOfLastGenerationChanged;

        DateTime TimeStampOfLastFB { get; set; }
        DateTime TimeStampOfLastFC { get; set; }
        DateTime TimeStampOfLastDB { get; set; }

        List<DateTime> TimeStampsOfLastGlobalDBs { get; }
        DateTime TimeStampOfLastProfibusDPDB { get; set; }
        DateTime TimeStampOfLastProfiNetIODB { get; set; }

        /// <summary>
        /// WasAllreadyGenerated, IsModified, IsCpuOffline, IsReferenceProject and IsCpu15xx are
        /// get-only, so this interface offers no way to set them.
        /// </summary>
        bool WasAllreadyGenerated { get; }

        bool IsModified { get; }

        bool IsCpuOffline { get; }

        /// <summary>
        /// In some cases (assign OB numbers offline force us to replace
        /// the list of ObsToCreate completely
        /// </summary>
        void ReplaceOBsToCreate(List<int> list);

        bool IsReferenceProject { get; }

        Int32 LastStlCodeHash { get; set; }

        void Init(object controllerTargetObject, IServiceProvider serviceProvider);

        /// <summary>
        /// Takes the same arguments as the two-argument Init but no OB list, unlike the overloads
        /// below that receive one.
        /// </summary>
        void InitWithDefaultPlcSupportedObNumbers(object controllerTargetObject, IServiceProvider serviceProvider);

        /// <summary>
        /// When an OB list is given, an argument whose static type is IRSECoreObject, or a null
        /// literal, binds to the next overload and any other object binds here, because C# picks
        /// the more specific parameter type.
        /// </summary>
        void Init(object coreObject, IList<Int32> plcSupportedObNumbers, IServiceProvider serviceProvider);

        void Init(IRSECoreObject controllerTargetCoreObject, IList<Int32> plcSupportedObNumbers, IServiceProvider serviceProvider);

        /// <summary>
        /// The only Init without a service provider or target object; it takes just the supported
        /// OB numbers.
        /// </summary>
        void InitAsDefaultSettings(IList<Int32> plcSupportedObNumbers);

        void UpdateTimeStampsOfLastGlobalDBs(IList<IDataBlock> globalDBs);

        void ReplaceOBNumbersToDeleteRSECall(List<int> oBNumbersToDeleteRSECall);
    }

}
