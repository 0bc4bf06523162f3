/*
 * Reads what the data blocks of one PROFINET IO device are built from: AR settings, station
 * identity and addresses, modules and submodules with their slot and subslot data, CR entries,
 * address blocks, parameter and data records. Modules and submodules pass in as plain objects,
 * such as those GetModules and GetSubmodules return. InitializeArData takes the controller
 * interface submodule the AR data relate to. ReleaseCaches is where an implementation lets go of
 * any cached data.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Adds the device specific reads to IPnDeviceSdbStrategyBase.
    /// </summary>
    public interface IPnDeviceSdbStrategy : IPnDeviceSdbStrategyBase
    {
        int GetProxyStationNumber();

        /// <summary>
        /// The attribute's value is returned as ushort, while its default is given as int.
        /// </summary>
        ushort GetAttributeValue(string attributeName, int defalutValue);

        ushort GetArType();

        void ReleaseCaches();

        IList<object> GetModules();

        IList<byte[]> GetStationNameAliases();

        void InitializeArData(IConfigBase controllerInterfaceSubmodule);

        byte[] GetFrameRessource(bool input);

        bool SupervisorTakeoverAllowed();

        int StartUpMode();

        int ParameterizationServer();

        bool IsPullModuleAlarmAllowed();

        bool IsMultipleWriteSupported();

        bool IsExchangeWithoutMMCSupported();

        int InitState();

        ushort GetBlockVersion(int blocktyp);

        uint[] GetAPIs();

        int DeviceAccess();

        int CompanionAR();

        int AcknowledgeCompanionAR();

        bool IsSubmodulePropertiesRequired();

        bool IsParamSpeedupSupported();

        bool IsIRInfoBlockRequired();

        bool IsDcpReadOnlyEnabled();

        bool IsAssetManagementDataSupported();

        /// <summary>
        /// The return value says whether overwriting the name of station is supported; the out
        /// value says whether it is active.
        /// </summary>
        bool IsAllowNameOfStationOverwriteSupported(out bool isAllowNameOfStationActive);

        bool IsARRecordSupported(out bool active);

        ushort GetVendorId();

        IList<object> GetSubmodules(object module);

        IStartupModeParams GetStartupModeEx();

        UInt16 GetStartupMode();

        ushort GetSlotNumber(object module);

        void GetSlotCountAndMaxSlotNumber(out ushort slotCount, out ushort maxSlotNumber);

        ushort GetRTATimeoutFactor();

        ushort GetRTARetries();

        string GetNameOfStation();

        uint GetIPAdress();

        UInt16 GetIOSystemNr();

        UInt16 GetDeviceType();

        ushort GetDeviceInstance();

        ushort GetDeviceId();

        uint GetDeviceFunctionStatus();

        UInt16 GetCmiActivityTimeout();

        bool GetCheckDeviceId();

        /// <summary>
        /// Input and output CR entries come back in two separate lists of byte arrays.
        /// </summary>
        void GetCREntry(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi);

        void GetCREntries(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi);

        Guid GetArUuid();

        IList<byte[]> GetARRecordData();

        bool IsDeviceDefaultRouterIndividual();

        bool IsAATSupported();

        UInt16 GetToolId();

        UInt16 GetToolChangerStationNumber();

        UInt16 GetToolChangerPortSubSlotNumber();

        UInt16 GetToolChangerPortSlotNumber();

        byte[] GetSubmodulePropertiesSubslotData(object module, object submodule, long api);

        UInt16 GetStationNr();

        IList<Byte[]> GetParamData();

        /// <summary>
        /// The offsets and record numbers are ref arguments, so the method may advance them. A
        /// caller that passes the same variables for each module carries the values on from one
        /// module to the next.
        /// </summary>
        IList<byte[]> GetLogicalAddressBlocks(object module, ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr, ref int outputDSNr, bool vgaGenerationForIOXSDisabled, bool inputAddressIsTheFirstInAddressTable);

        IList<byte[]> GetLocalSCFAdaptionBlock();

        uint GetIdentNumber(object module);

        byte[] GetIRInfoBlock();

        uint GetDeviceAddressMode();

        byte[] GetDataRecords(object module);

        IList<byte[]> GetConsistencyData();

        /// <summary>
        /// Returns the submodule's configuration data and hands its subslot number back through the
        /// out parameter.
        /// </summary>
        byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber);

        uint GetAlarmFilter();
    }
}
