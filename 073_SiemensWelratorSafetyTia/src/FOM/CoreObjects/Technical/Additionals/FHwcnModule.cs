/*
 * Reads the fail-safe parameters of one periphery module from the HWCN info service, each property
 * asking for one named attribute of the module core in the context of its CPU core. Every typed
 * read goes through GetAttributeValue, which picks the typed lookup by the requested type and
 * returns the type's default when the lookup does not report success. A few properties return
 * fixed values while developer settings are active, and some catch InvalidOperationException from
 * the lookup and return 0 or false. The attribute names sit in string properties at the end and
 * are shared by the getters.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  /// <summary>
  /// This class accesses all F_parameters that are not part of the hardware engineering (OMS).
  /// It gets the values out of the HWCN/FHWCN. All not safety relevant parameters could be accessed as "normal" OMS parameters.
  /// </summary>
  internal class FHwcnModule : IFHwcnModule, IFModuleInformation, IFModuleDataStructure, IFModuleInformationExtension,
    IFModuleInformationStrings, IFModuleDataStructureStrings
  {
    /// <summary>
    /// Value of F_BaseId that IsBaseIdDelayed treats as delayed transfer; it is only compared when
    /// the address type reports base ID support.
    /// </summary>
    private const int BaseIdDelayedTransferValue = 0x7c6;

    private readonly IHwcnInfo m_HwcnInfo;

    private readonly IFModuleModel m_FModuleModel;

    private readonly IFailsafeDevSetting m_FailsafeDevSetting;

    /// <summary>
    /// All three dependencies are required, and a null argument throws ArgumentNullException at
    /// construction, so the getters do not check them again.
    /// </summary>
    public FHwcnModule(IHwcnInfo hwcnInfo, IFModuleModel fModuleModel, IFailsafeDevSetting failsafeDevSetting)
    {
      this.m_HwcnInfo = hwcnInfo ?? throw new ArgumentNullException(nameof(hwcnInfo));
      this.m_FModuleModel = fModuleModel ?? throw new ArgumentNullException(nameof(fModuleModel));
      this.m_FailsafeDevSetting =
        failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
    }

    // just for internal convenience.
    private ICoreObject PeripheryCore => this.m_FModuleModel.ModuleCore;

    /// <summary>
    /// This CPU core is passed with every lookup together with the module core, so values are read
    /// for this module under this CPU.
    /// </summary>
    private ICoreObject CpuCore => this.m_FModuleModel.CpuCore;

    #region IFHwcnModule

    /// <summary>
    /// Read as string; a failed lookup gives null rather than the fallback.
    /// </summary>
    public string HwcnName => this.GetAttributeValue<string>("Name");

    public object RootModule => this.GetAttributeValue<object>("RootModule");

    #endregion

    #region IFModuleInformation

    public uint ChannelMaskIn
    {
      get
      {
        // Only the lookup can throw here, since uint is a supported type; an
        // InvalidOperationException becomes a mask of 0 with no bits set.
        try
        {
          return this.GetAttributeValue<uint>(this.ChannelMaskInString);
        }
        catch (InvalidOperationException)
        {
          return 0;
        }
      }
    }

    public uint ChannelMaskOut
    {
      get
      {
        try
        {
          return this.GetAttributeValue<uint>(this.ChannelMaskOutString);
        }
        catch (InvalidOperationException)
        {
          return 0;
        }
      }
    }

    /// <summary>Gets the value of Passivation.</summary>
    public int ChannelPassivation
    {
      get
      {
        // The developer setting short-circuits the lookup, so the attribute is not read at all
        // while the setting is active.
        if (this.m_FailsafeDevSetting.IsDeveloperSettingActive(
              DevelopmentSettings.ForceChannelPassivationToPassivate))
        {
          return 0;
        }

        // Without the setting the value comes straight from the attribute; a failed lookup gives
        // 0, the same as the forced value.
        return this.GetAttributeValue<int>(this.ChannelPassivationString);
      }
    }

    public int ChannelPassivationSupported => this.GetAttributeValue<int>(this.ChannelPassivationSupportedString);

    public uint FParVersionMode => this.GetAttributeValue<uint>(this.FParVersionModeString);

    public int LogicalAdr => this.GetAttributeValue<int>(this.LogicalAdrString);

    public int ModuleCRC => this.GetAttributeValue<int>(this.ModuleCRCString);

    public int ModuleFDestAdd => this.GetAttributeValue<int>(this.ModuleFDestAddAttributeName);

    public int ModuleFSrcAdd => this.GetAttributeValue<int>(this.ModuleFSrcAddAttributeName);

    /// <summary>
    /// Taken from the module core's Id, not from an HWCN attribute; ModuleIdString and
    /// ModuleTypeString are not read by ModuleId or ModuleType.
    /// </summary>
    public string ModuleId => this.PeripheryCore.Id.ToString();

    /// <summary>
    /// Fixed at 0 for every module; no attribute is read.
    /// </summary>
    public int ModuleType => 0; 

    public uint MonitoringTime => this.GetAttributeValue<uint>(this.MonitoringTimeString);

    public bool UsesOperatorAck => this.GetAttributeValue<bool>(this.UsesOperatorAckString);

    /// <summary>
    /// The attribute is read as int and then converted; Convert.ToUInt32 throws OverflowException
    /// for a negative value, while a failed lookup gives 0.
    /// </summary>
    public uint InputBaseAddress =>
      Convert.ToUInt32(this.GetAttributeValue<int>(this.InputBaseAddressString));

    public uint OutputBaseAddress =>
      Convert.ToUInt32(this.GetAttributeValue<int>(this.OutputBaseAddressString));

    #endregion

    #region IFModuleDataStructure

    /// <summary>
    /// The data structure counts below are plain int reads; a failed lookup gives 0 rather than
    /// throwing.
    /// </summary>
    public int CountByteBoolIn1v1 => this.GetAttributeValue<int>(this.CountByteBoolIn1v1String);

    public int CountByteBoolOut => this.GetAttributeValue<int>(this.CountByteBoolOutString);

    public int CountByteCompositeIn => this.GetAttributeValue<int>(this.CountByteCompositeInString);

    public int CountByteCompositeOut => this.GetAttributeValue<int>(this.CountByteCompositeOutString);

    public int CountByteU8U8In => this.GetAttributeValue<int>(this.CountByteU8U8InString);

    public int CountByteU8U8Out => this.GetAttributeValue<int>(this.CountByteU8U8OutString);

    public int CountChannelBoolIn1v1 => this.GetAttributeValue<int>(this.CountChannelBoolIn1v1String);

    public int CountChannelBoolOut => this.GetAttributeValue<int>(this.CountChannelBoolOutString);

    public int CountChannelDIntIn => this.GetAttributeValue<int>(this.CountChannelDIntInString);

    public int CountChannelDIntOut => this.GetAttributeValue<int>(this.CountChannelDIntOutString);

    public int CountChannelIntIn => this.GetAttributeValue<int>(this.CountChannelIntInString);

    public int CountChannelIntOut => this.GetAttributeValue<int>(this.CountChannelIntOutString);

    public int CountChannelRealIn => this.GetAttributeValue<int>(this.CountChannelRealInString);

    public int CountChannelRealOut => this.GetAttributeValue<int>(this.CountChannelRealOutString);

    public uint DataStructureVersion => this.GetAttributeValue<uint>(this.DataStructureVersionString);

    /// <summary>
    /// Read as uint and widened to long, so it is never negative; Crc7Hwcn reads the same attribute
    /// name as uint.
    /// </summary>
    public long FIOStructureDescCRC => this.GetAttributeValue<uint>(this.FIOStructureDescCRCString);

    public int LengthByteInWithFailsafe => this.GetAttributeValue<int>(this.LengthByteInWithFailsafeString);

    public int LengthByteOutWithFailsafe => this.GetAttributeValue<int>(this.LengthByteOutWithFailsafeString);

    /// <summary>
    /// Read through the byte-array branch; a failed lookup gives null, not an empty array.
    /// </summary>
    public byte[] QualiBits => this.GetAttributeValue<byte[]>(this.QualiBitsString);

    #endregion

    #region IFModuleExtension

    public uint F_WD_Time2 => this.GetAttributeValue<uint>(F_WD_Time2String);

    /// <summary>
    /// Read with the Int64 lookup, so a failed lookup gives 0L.
    /// </summary>
    public long F_BaseId => this.GetAttributeValue<long>(F_BaseIdString);

    public uint F_BaseId_CRC => this.GetAttributeValue<uint>(F_BaseId_CRCString);

    /// <summary>
    /// Base ID support is decided by the address type attribute alone; a failed lookup gives 0,
    /// which counts as unsupported.
    /// </summary>
    public bool IsBaseIdSupported => this.GetAttributeValue<uint>(F_ProfisafeAddressType) == 3;

    /// <summary>
    /// The &amp;&amp; keeps F_BaseId from being read unless base ID is supported.
    /// </summary>
    public bool IsBaseIdDelayed => this.IsBaseIdSupported && this.F_BaseId == BaseIdDelayedTransferValue;

    public int F_CRC_Seed
    {
      get
      {
        // The zero setting is checked first, so with both settings active the seed is 0. The try
        // also covers the setting checks, and any InvalidOperationException gives 0.
        try
        {
          if (this.m_FailsafeDevSetting.IsDeveloperSettingActive(
                DevelopmentSettings.ForceFCrcSeedToZero))
          {
            return 0;
          }

          if (this.m_FailsafeDevSetting.IsDeveloperSettingActive(
                DevelopmentSettings.ForceFCrcSeedToOne))
          {
            return 1;
          }

          return this.GetAttributeValue<int>(this.F_CRC_SeedString);
        }
        catch (InvalidOperationException)
        {
          return 0;
        }
      }
    }

    public uint Crc7Hwcn => this.GetAttributeValue<uint>(this.F_CRC_7String);

    public bool IsCentral()
    {
      // Decided by the HWCN info from the module core alone, without the CPU core.
      return this.m_HwcnInfo.IsCentralPeriphery(this.PeripheryCore);
    }

    /// <summary>
    /// Slot and subslot use literal attribute names instead of the name properties below.
    /// </summary>
    public uint SlotNumber => this.GetAttributeValue<uint>("AsGeoAddress_Slot");

    public uint SubSlotNumber => this.GetAttributeValue<uint>("AsGeoAddress_Subslot");

    public bool F_CRC_Seed_Supported
    {
      get
      {
        // A thrown InvalidOperationException means not supported; a lookup that fails without
        // throwing also gives false, the default of bool.
        try
        {
          return this.GetAttributeValue<bool>(this.F_CRC_Seed_SupportedString);
        }
        catch (InvalidOperationException)
        {
          return false;
        }
      }
    }

    /// <summary>
    /// There is no try here, unlike F_CRC_Seed and F_CRC_Seed_Supported, so an
    /// InvalidOperationException from the lookup reaches the caller.
    /// </summary>
    public int F_CRC_Seed_Length => this.GetAttributeValue<int>(this.F_CRC_Seed_LengthString);

    public int F_Passivation => this.GetAttributeValue<int>(this.F_PassivationString);

    public uint F_CRC_FPP => this.GetAttributeValue<uint>(this.F_CRC_FPPString);

    #endregion

    #region private methods

    private T GetAttributeValue<T>(string attributeName)
    {
      // Starts as Unknown, so a lookup that leaves it unchanged counts as failed in the check
      // below.
      var successCode = SuccessCode.Unknown;
      object ret;
      var type = typeof(T);
      // Only exact type matches count: each supported T gets its own typed lookup and a fallback
      // of matching type. For example, GetAttributeValue<int>("StartAddress") calls
      // GetPeripheryInt32Attribute with fallback 0.
      if (type == typeof(bool))
      {
        const bool defaultValue = false;
        ret = this.m_HwcnInfo.GetPeripheryBooleanAttribute(
          attributeName,
          this.CpuCore,
          this.PeripheryCore,
          ref successCode,
          defaultValue);
      }
      else if (type == typeof(int))
      {
        ret = this.m_HwcnInfo.GetPeripheryInt32Attribute(
          attributeName,
          this.CpuCore,
          this.PeripheryCore,
          ref successCode,
          0);
      }
      else if (type == typeof(uint))
      {
        ret = this.m_HwcnInfo.GetPeripheryUInt32Attribute(
          attributeName,
          this.CpuCore,
          this.PeripheryCore,
          ref successCode,
          0u);
      }
      else if (type == typeof(string))
      {
        ret = this.m_HwcnInfo.GetPeripheryStringAttribute(
          attributeName,
          this.CpuCore,
          this.PeripheryCore,
          ref successCode,
          string.Empty);
      }
      else if (type == typeof(long))
      {
        ret = this.m_HwcnInfo.GetPeripheryInt64Attribute(
          attributeName,
          this.CpuCore,
          this.PeripheryCore,
          ref successCode,
          0L);
      }
      else if ((type == typeof(System.Collections.Generic.IEnumerable<byte>)) || type == typeof(byte[]))
      {
        // Both byte[] and IEnumerable<byte> use the untyped lookup with an empty byte array as
        // fallback; the result is then cast to T.
        ret = this.m_HwcnInfo.GetPeripheryAttribute(
          attributeName,
          this.CpuCore,
          this.PeripheryCore,
          ref successCode,
          Array.Empty<byte>());
      }
      else if (type == typeof(object))
      {
        // Object requests pass null as fallback, so RootModule may be null.
        ret = this.m_HwcnInfo.GetPeripheryAttribute(
          attributeName,
          this.CpuCore,
          this.PeripheryCore,
          ref successCode,
          null);
      }
      else
      {
        // Any other T, such as short or double, is rejected; the getters in this class only ask
        // for the supported types.
        throw new InvalidOperationException("Type: " + typeof(T) + " not supported!");
      }

      // On anything but Succeeded, the value from the lookup is dropped and default(T) is used
      // instead. This gives 0 or false for value types and null for string, object and byte
      // arrays, not the fallbacks passed above.
      if (successCode != SuccessCode.Succeeded)
      {
        ret = default(T);
      }

      return (T) ret;
    }

    private bool HasFHwcnAttribute(string hwcnAttributeName)
    {
      var successCode = SuccessCode.Unknown;
      this.m_HwcnInfo.GetPeripheryAttribute(hwcnAttributeName, this.CpuCore, this.PeripheryCore, ref successCode, null);
      return successCode == SuccessCode.Succeeded;
    }

    #endregion

    #region Attribute access

    /// <summary>
    /// Attribute names used by the getters above; the public ones can also be read by callers, the
    /// private ones only inside this class.
    /// </summary>
    public string ChannelMaskInString => "Failsafe_ChannelMaskIn";

    public string ChannelMaskOutString => "Failsafe_ChannelMaskOut";

    public string ChannelPassivationString => "Failsafe_Channel_Passivation";

    public string ChannelPassivationSupportedString => "Failsafe_ChannelPassivationSupported";

    public string FParVersionModeString => "Failsafe_F_Par_Version";

    public string LogicalAdrString => "StartAddress";

    public string ModuleCRCString => "Failsafe_F_Par_CRC";

    private string ModuleFDestAddAttributeName => "Failsafe_F_Dest_Add";

    private string ModuleFSrcAddAttributeName => "Failsafe_F_Source_Add";

    public string ModuleIdString => "ModuleId";

    public string ModuleTypeString => "ModuleType";

    public string MonitoringTimeString => "Failsafe_F_WD_Time";

    public string UsesOperatorAckString => "OperatorAcknowledgeRequestSupported";

    public string CountByteBoolIn1v1String => "Failsafe_CountPSInputBytesBoolMax";

    public string CountByteBoolOutString => "Failsafe_CountPSOutputBytesBool";

    public string CountByteCompositeInString => "Failsafe_CountPSInputBytesComposite";

    public string CountByteCompositeOutString => "Failsafe_CountPSOutputBytesComposite";

    public string CountByteU8U8InString => "Failsafe_CountPSInputBytes_U8_U8";

    public string CountByteU8U8OutString => "Failsafe_CountPSOutputBytes_U8_U8";

    public string CountChannelBoolIn1v1String => "Failsafe_CountPSInputChannelsBoolMax";

    public string CountChannelBoolOutString => "Failsafe_CountPSOutputChannelsBool";

    public string CountChannelDIntInString => "Failsafe_CountPSInputChannels_D_Int";

    public string CountChannelDIntOutString => "Failsafe_CountPSOutputChannels_D_Int";

    public string CountChannelIntInString => "Failsafe_CountPSInputChannelsInt";

    public string CountChannelIntOutString => "Failsafe_CountPSOutputChannelsInt";

    public string CountChannelRealInString => "Failsafe_CountPSInputChannelsReal";

    public string CountChannelRealOutString => "Failsafe_CountPSOutputChannelsReal";

    public string DataStructureVersionString => "Failsafe_F_IO_StructureDescVersion";

    public string FIOStructureDescCRCString => "Failsafe_F_IO_StructureDescCRC";

    public string LengthByteInWithFailsafeString => "Failsafe_InAddressRange";

    public string LengthByteOutWithFailsafeString => "Failsafe_OutAddressRange";

    public string QualiBitsString => "Failsafe_QualiBits";

    public string InputBaseAddressString => "InputBaseAddress";

    public string OutputBaseAddressString => "OutputBaseAddress";

    private string F_WD_Time2String => "Failsafe_F_WD_Time_2";

    private string F_BaseIdString => "Failsafe_F_BaseId";

    private string F_BaseId_CRCString => "Failsafe_F_BaseId_CRC";

    private string F_ProfisafeAddressType => "Failsafe_ProfisafeAddressType";

    private string F_CRC_SeedString => "Failsafe_F_CRC_Seed";

    private string F_CRC_7String => "Failsafe_F_IO_StructureDescCRC";

    private string F_CRC_Seed_SupportedString => "Failsafe_F_CRC_Seed_Supported";

    private string F_CRC_Seed_LengthString => "Failsafe_F_CRC_Length";

    private string F_PassivationString => "Failsafe_F_Passivation";

    private string F_CRC_FPPString => "Failsafe_F_Par_CRC_Plus";

    #endregion
  }
}
