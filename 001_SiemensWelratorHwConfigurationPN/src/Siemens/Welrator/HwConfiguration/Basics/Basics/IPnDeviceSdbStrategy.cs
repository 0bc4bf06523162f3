using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IPnDeviceSdbStrategy
    {
        int GetProxyStationNumber();

        ushort GetAttributeValue(string attributeName, int defalutValue);

        ushort GetArType();

        void ReleaseCaches();

        IList<object> GetModules();

        void InitializeArData(IConfigObject controllerInterfaceSubmodule);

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

        IList<byte[]> GetLogicalAddressBlocks(object module, ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr, ref int outputDSNr, bool vgaGenerationForIOXSDisabled, bool inputAddressIsTheFirstInAddressTable);

        IList<byte[]> GetLocalSCFAdaptionBlock();

        uint GetIdentNumber(object module);

        byte[] GetIRInfoBlock();

        uint GetDeviceAddressMode();

        byte[] GetDataRecords(object module);

        IList<byte[]> GetConsistencyData();

        byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber);

        uint GetAlarmFilter();
    }
}
