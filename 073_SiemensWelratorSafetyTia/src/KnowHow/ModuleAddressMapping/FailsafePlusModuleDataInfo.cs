/*
 * Presents a fail-safe plus module through the IFailsafeModuledataInfo, IFModuleInfo and
 * IFIODataStructure interfaces, built from a list of channel driver infos and, when the core
 * object is an FModuleInfo, the two attribute sets read from it. Module parameters such as
 * monitoring time, CRC and data-structure counts come from those attribute sets, or from mirroring
 * fields when no set is attached. Channel counts, byte counts and the module's start and end
 * addresses are computed from the driver infos, and entry 0 supplies the module-wide addresses.
 * GetChannelAtAddr classifies an address by walking from the module start through qualified, bool,
 * int and dint channel blocks in that order, then testing the PROFIsafe area that follows them.
 * Members with no meaning for a plus module throw instead of returning a value.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
  internal class FailsafePlusModuleDataInfo : IFailsafeModuledataInfo, IFModuleInfo, IAttributeSet, IFIODataStructure
  {
    /// <summary>
    /// Attribute set taken from the core object in ResolveAttributeSets. It stays null when the
    /// core object is not an FModuleInfo, and then the Count*, Length*, DataStructureVersion and
    /// FIOStructureDescCRC properties use the fields below instead.
    /// </summary>
    private IFIODataStructure m_DataStructure;
    /// <summary>
    /// Fallback copies for the attribute-backed properties. Each setter writes its field even when
    /// a set is attached, and a getter reads the field only when no set is attached.
    /// </summary>
    private bool m_AutomaticNumber;
    private int m_ChannelMaskIn;
    private int m_ChannelMaskOut;
    private int m_UsesChannelPassivation;
    private int m_ChannelPassivationSupported;
    private int m_FParVersionMode;
    private int m_IdbNr;
    private int m_LogAdr;
    private int m_ModuleCRC;
    private string m_ModuleId;
    private int m_ModuleType;
    private int m_MonitoringTime;
    private bool m_UsesOperatorAck;
    private int m_CountBoolByteIn1v1;
    private int m_AnzBoolByteOut;
    private int m_CountByteCompositeIn;
    private int m_CountByteCompositeOut;
    private int m_CountByteU8U8In;
    private int m_CountByteU8U8Out;
    private int m_AnzChBoolOut;
    private int m_AnzChDIntIn;
    private int m_AnzChDIntOut;
    private int m_AnzChIntIn;
    private int m_AnzChRealIn;
    private int m_AnzChIntOut;
    private int m_AnzChRealOut;
    private int m_DataStructureVersion;
    private long m_FIOStructureDescCRC;
    private int m_LengthByteInWithFailsafe;
    private int m_LengthByteOutWithFailsafe;
    /// <summary>
    /// Shape of the module as GetModuleRangeType reports it. Only the Input value changes
    /// behaviour, in IsAddressInProfiSafeAdditionalInfoRange.
    /// </summary>
    private enum ModuleRangeType
    {
      Input,
      Output,
      Mixed,
    }
    /// <summary>
    /// Order in which CheckAddressInAnyChannelRange walks the channel blocks from the module start:
    /// qualified channels, then bool rest bytes, then int and dint channels. Reordering this
    /// changes where each block is assumed to begin in the module's address range.
    /// </summary>
    private static IEnumerable<FailsafeDriverChannelType> DifferentChannelTypes
    {
        get
        {
            yield return FailsafeDriverChannelType.CVC_QUALIFIED;
            yield return FailsafeDriverChannelType.CVC_BOOL;
            yield return FailsafeDriverChannelType.CVC_INT;
            yield return FailsafeDriverChannelType.CVC_DINT;
        }
    }

 /// <summary>
 /// Driver infos for the module's channel groups. Entry 0 supplies the logical address, the cover
 /// instance block number and the start and end bytes, so the address members need a non-empty
 /// list. Lookups that scan the list return the first match in list order.
 /// </summary>
 private IList<IIoChannelDriverInfo> ChannelDriverInfos { get; }

    /// <summary>
    /// Only a core object of type FModuleInfo gets its attribute sets resolved. For any other
    /// object FailsafeModuleInfo and the data structure stay null, and every attribute-backed
    /// property reads and writes only its field.
    /// </summary>
    public FailsafePlusModuleDataInfo(IList<IIoChannelDriverInfo> channelDriverInfos, ICoreObject coreObject)
    {
      this.ChannelDriverInfos = channelDriverInfos;
      if (!coreObject.IsTypeOf(typeof (FModuleInfo)))
        return;
      this.ResolveAttributeSets(coreObject);
    }

    /// <summary>
    /// Pattern for the properties below: read from the attribute set when one is attached,
    /// otherwise from the field. Writes go to both so that the two stay equal.
    /// </summary>
    // The classic compiler's module data checks (CRC7 over the classic module data, channel structure, the
    // signature members of the classic driver instance) run on classic module data infos; a plus module's data
    // have none of these, and the checks are refused, not passed.
    public FailsafeCRC7State CheckCRC7() => throw new InvalidOperationException("No classic module data: " + nameof(CheckCRC7));

    public uint ComputeCRC7(out bool success) => throw new InvalidOperationException("No classic module data: " + nameof(ComputeCRC7));

    public bool CheckForValidChannelStructure() => throw new InvalidOperationException("No classic module data: " + nameof(CheckForValidChannelStructure));

    public bool AddFSignature(string name) => throw new InvalidOperationException("No classic module data: " + nameof(AddFSignature));

    public bool AutomaticNumber
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        // An attached set always wins, even when its value is 0 or false, because
        // GetValueOrDefault uses the field only when FailsafeModuleInfo is null. The value-type
        // properties below follow the same form.
        bool? nullable = failsafeModuleInfo != null ? new bool?(failsafeModuleInfo.AutomaticNumber) : new bool?();
        return nullable.GetValueOrDefault(this.m_AutomaticNumber);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.AutomaticNumber = value;
        this.m_AutomaticNumber = value;
      }
    }

    /// <summary>
    /// Explicit implementation: only a caller holding an IFModuleInfo reference reaches this
    /// attribute-backed value, while the public ChannelMaskIn further down throws
    /// NotSupportedException. ChannelMaskOut and ChannelPassivation are split the same way.
    /// </summary>
    int IFModuleInfo.ChannelMaskIn
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.ChannelMaskIn) : new int?();
        return nullable.GetValueOrDefault(this.m_ChannelMaskIn);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.ChannelMaskIn = value;
        this.m_ChannelMaskIn = value;
      }
    }

    int IFModuleInfo.ChannelMaskOut
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.ChannelMaskOut) : new int?();
        return nullable.GetValueOrDefault(this.m_ChannelMaskOut);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.ChannelMaskOut = value;
        this.m_ChannelMaskOut = value;
      }
    }

    int IFModuleInfo.ChannelPassivation
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.ChannelPassivation) : new int?();
        return nullable.GetValueOrDefault(this.m_UsesChannelPassivation);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.ChannelPassivation = value;
        this.m_UsesChannelPassivation = value;
      }
    }

    public int ChannelPassivationSupported
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.ChannelPassivationSupported) : new int?();
        return nullable.GetValueOrDefault(this.m_ChannelPassivationSupported);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.ChannelPassivationSupported = value;
        this.m_ChannelPassivationSupported = value;
      }
    }

    public int FParVersionMode
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.FParVersionMode) : new int?();
        return nullable.GetValueOrDefault(this.m_FParVersionMode);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.FParVersionMode = value;
        this.m_FParVersionMode = value;
      }
    }

    /// <summary>
    /// Reached only through IFModuleInfo. The public IDBNr further down reads the cover driver
    /// instance block number from the first driver info instead, and nothing here keeps the two
    /// equal.
    /// </summary>
    int IFModuleInfo.IDBNr
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.IDBNr) : new int?();
        return nullable.GetValueOrDefault(this.m_IdbNr);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.IDBNr = value;
        this.m_IdbNr = value;
      }
    }

    /// <summary>
    /// Attribute-backed. LogicalAdress further down reads the first driver info instead, and the
    /// two are not synchronised.
    /// </summary>
    public int LogicalAdr
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.LogicalAdr) : new int?();
        return nullable.GetValueOrDefault(this.m_LogAdr);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.LogicalAdr = value;
        this.m_LogAdr = value;
      }
    }

    public int ModuleCRC
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.ModuleCRC) : new int?();
        return nullable.GetValueOrDefault(this.m_ModuleCRC);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.ModuleCRC = value;
        this.m_ModuleCRC = value;
      }
    }

    public string ModuleId
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        // Unlike the value-type properties, a null ModuleId on an attached set also falls back to
        // the field, because ?? tests the string itself and not whether the set is present.
        return (failsafeModuleInfo != null ? failsafeModuleInfo.ModuleId : (string) null) ?? this.m_ModuleId;
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.ModuleId = value;
        this.m_ModuleId = value;
      }
    }

    public int ModuleType
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.ModuleType) : new int?();
        return nullable.GetValueOrDefault(this.m_ModuleType);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.ModuleType = value;
        this.m_ModuleType = value;
      }
    }

    public int MonitoringTime
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        int? nullable = failsafeModuleInfo != null ? new int?(failsafeModuleInfo.MonitoringTime) : new int?();
        return nullable.GetValueOrDefault(this.m_MonitoringTime);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.MonitoringTime = value;
        this.m_MonitoringTime = value;
      }
    }

    /// <summary>
    /// OutputBaseAddress, InputBaseAddress and StoredNameStorage are plain storage. They are not
    /// mirrored into an attribute set, and the address lookups do not use them because they take
    /// module addresses from the driver infos.
    /// </summary>
    public uint OutputBaseAddress { get; set; }

    public string StoredNameStorage { get; set; }

    public bool UsesOperatorAck
    {
      get
      {
        IFModuleInfo failsafeModuleInfo = this.FailsafeModuleInfo;
        bool? nullable = failsafeModuleInfo != null ? new bool?(failsafeModuleInfo.UsesOperatorAck) : new bool?();
        return nullable.GetValueOrDefault(this.m_UsesOperatorAck);
      }
      set
      {
        if (this.FailsafeModuleInfo != null)
          this.FailsafeModuleInfo.UsesOperatorAck = value;
        this.m_UsesOperatorAck = value;
      }
    }

    public ICoreObject CoreObject { get; private set; }

 /// <summary>
 /// Each member that throws NotSupportedException has no backing data in a plus module info. A
 /// caller must avoid these members for this type because there is no default value to fall back
 /// on.
 /// </summary>
 public int VbgInfo => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int ObjType => throw new NotSupportedException("Not Supported in Plus Module Infos");

 /// <summary>
 /// Read from entry 0 of the driver infos on every call. An empty list fails in the indexer instead
 /// of yielding a default.
 /// </summary>
 public int LogicalAdress => this.ChannelDriverInfos[0].LogicalAddressOfModule;

 public int IDBNr => this.ChannelDriverInfos[0].NumberOfCorrespondingCoverDriverInstanceBlock;

    public uint InputBaseAddress { get; set; }

    /// <summary>
    /// The channel driver data block number and all its offsets throw on both get and set, so even
    /// assigning a value fails.
    /// </summary>
    public int ChanneldriverDatablockNumber
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffset
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetPVBoolIn
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetPVDIntIn
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetPVIntIn
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetPVBoolOut
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetPVDIntOut
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetPVIntOut
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetQBADBoolIn
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetQBADDIntIn
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetQBADIntIn
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetQBADBoolOut
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetQBADDIntOut
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public int ChanneldriverDatablockOffsetQBADIntOut
    {
      get => throw new NotSupportedException("Not Supported in Plus Module Infos");
      set => throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

 public int ChannelMaskIn => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int ChannelMaskOut => throw new NotSupportedException("Not Supported in Plus Module Infos");

 /// <summary>
 /// Channel counts are summed from the driver infos on every call and narrowed from long to int.
 /// Nothing is cached, so changes to the driver infos show up at once.
 /// </summary>
 public int AnzChannelBoolIn => (int) this.CountModuleBoolInputChannels;

 public int AnzChannelBoolOut => (int) this.CountModuleBoolOutputChannels;

 /// <summary>
 /// Bool byte counts are summed over the drivers of the matching range on every call.
 /// GetAnzBoolByte uses them to size the bool rest-byte window.
 /// </summary>
 public int AnzBoolByteIn => this.CountModuleBoolInputBytes;

 public int CountBoolByteIn1v1 => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int AnzBoolByteOut => this.CountModuleBoolOutputBytes;

 public int AnzByteInWithProfisafe => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int AnzByteOutWithProfisafe => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int AnzByteInWithoutFailsafe => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int AnzByteOutWithoutFailsafe => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int AnzChannelIntIn => (int) this.CountModuleIntInputChannels;

 public int AnzChannelIntOut => (int) this.CountModuleIntOutputChannels;

 public int AnzChannelDIntIn => (int) this.CountModuleDIntInputChannels;

 public int AnzChannelDIntOut => (int) this.CountModuleDIntOutputChannels;

 public int AnzChannelRealIn => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int AnzChannelRealOut => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int ModuleSignature => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int ChannelPassivation => throw new NotSupportedException("Not Supported in Plus Module Infos");

    public IFModuleInfo FailsafeModuleInfo { get; private set; }

    public IFModule FailsafeModule => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public int FailsafeMonitoringTime => throw new NotSupportedException("Not Supported in Plus Module Infos");

 public bool FParVersion2 => throw new NotSupportedException("Not Supported in Plus Module Infos");

    /// <summary>
    /// No channel mask exists for a plus module, so the per-channel bit tests throw instead of
    /// reporting false.
    /// </summary>
    public bool IsBitSetInChannelMaskIn(int channelNr)
    {
      throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public bool IsBitSetInChannelMaskOut(int channelNr)
    {
      throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    /// <summary>
    /// Create and Read throw as well, so the constructor is the only way to fill an instance.
    /// </summary>
    public void Create(ICoreContext context, ICoreObject parent)
    {
      throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    public bool Read(ISyntaxCheck syntaxChecker, IMember parentItem)
    {
      throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    /// <summary>
    /// Gives bit 0 of the module's first byte in the range. Only EInputRange selects the input
    /// start; any other range, qualifier ranges included, selects the output start.
    /// </summary>
    public IFailsafeAddress GetStartAddress(OperandRange range)
    {
      return this.GetStartAddressOfRange(range);
    }

    /// <summary>
    /// Gives bit 7 of the module's last byte in that direction, so an inclusive comparison against
    /// it covers every bit of the end byte.
    /// </summary>
    public IFailsafeAddress GetEndAddress(bool isInput)
    {
      return this.GetEndAddressOfRange(isInput ? OperandRange.EInputRange : OperandRange.EOutputRange);
    }

    public int CalcCodedDrvValSize()
    {
      throw new NotSupportedException("Not Supported in Plus Module Infos");
    }

    /// <summary>
    /// Only a FailsafeAddress can be classified, because any other IFailsafeAddress becomes null
    /// here and CheckAddressInAnyChannelRange then reads its Range. On a miss, channelType is
    /// CVC_BOOL and channelStartAddress has OperandRange.INVALID.
    /// </summary>
    public bool GetChannelAtAddr(
      IFailsafeAddress address,
      bool isInput,
      out FailsafeDriverChannelType channelType,
      out IFailsafeAddress channelStartAddress)
    {
      FailsafeAddress checkAddress = address as FailsafeAddress;
      return this.CheckAddressInAnyChannelRange(checkAddress, isInput, out channelType, out channelStartAddress);
    }

    /// <summary>
    /// Scans the driver infos in order and returns the first one that matches in either of two
    /// ways. The first is the same range, with byteAddress equal to the channel's start byte and
    /// bitAddress not past its end bit. The second applies to an input address and needs its bit
    /// position inside the driver's qualifier bits.
    /// </summary>
    public bool TryGetChannelDriverInfoByAddress(
      int byteAddress,
      int bitAddress,
      OperandRange range,
      out IIoChannelDriverInfo foundChannelDriverInfo)
    {
      foundChannelDriverInfo = (IIoChannelDriverInfo) null;
      foreach (IIoChannelDriverInfo channelDriverInfo in (IEnumerable<IIoChannelDriverInfo>) this.ChannelDriverInfos)
      {
        // Only the start byte is compared here, so for a channel spanning several bytes an address
        // in a later byte cannot match through this test.
        if (range == channelDriverInfo.RangeOfDriver && byteAddress == channelDriverInfo.ChannelStartAddressByte && bitAddress <= channelDriverInfo.ChannelEndAddressBit)
        {
          foundChannelDriverInfo = channelDriverInfo;
          return true;
        }
        // Example: byte 3, bit 2 gives 26. A driver whose qualifiers start at bit 24 with a count
        // of 4 covers 24 to 27, so it matches. This test runs only for EInputRange, and only after
        // the same driver's direct test has failed.
        int bitPosition = byteAddress * 8 + bitAddress;
        if (range == OperandRange.EInputRange && bitPosition >= channelDriverInfo.QualifierBitStartAddress && bitPosition < channelDriverInfo.QualifierBitStartAddress + channelDriverInfo.QualifierCount)
        {
          foundChannelDriverInfo = channelDriverInfo;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Input drivers number their channels from 0. An output driver's channels are shifted by the
    /// number of input driver infos with the same logical address, counting driver infos and not
    /// subchannels. Example: two input drivers and one output driver at logical address 256 give
    /// the output driver an offset of 2.
    /// </summary>
    public uint GetChannelNumberOffsetForMixModule(IIoChannelDriverInfo channelDriverInfo)
    {
      if (channelDriverInfo == null)
        throw new ArgumentNullException(nameof (channelDriverInfo));
      if (channelDriverInfo.RangeOfDriver == OperandRange.EInputRange)
        return 0;
      return (uint) this.ChannelDriverInfos.Where<IIoChannelDriverInfo>((Func<IIoChannelDriverInfo, bool>) (t => t.LogicalAddressOfModule == channelDriverInfo.LogicalAddressOfModule && t.RangeOfDriver == OperandRange.EInputRange)).Count<IIoChannelDriverInfo>();
    }

    public int CountByteBoolIn1v1
    {
      get
      {
        // Same fallback pattern as the module properties, but against the IFIODataStructure set
        // held in m_DataStructure.
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountByteBoolIn1v1) : new int?();
        return nullable.GetValueOrDefault(this.m_CountBoolByteIn1v1);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountByteBoolIn1v1 = value;
        this.m_CountBoolByteIn1v1 = value;
      }
    }

    public int CountByteBoolOut
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountByteBoolOut) : new int?();
        // Falls back to the field m_AnzBoolByteOut, not to the AnzBoolByteOut property, which
        // counts bytes from the driver infos. The two can hold different values.
        return nullable.GetValueOrDefault(this.m_AnzBoolByteOut);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountByteBoolOut = value;
        this.m_AnzBoolByteOut = value;
      }
    }

    public int CountByteCompositeIn
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountByteCompositeIn) : new int?();
        return nullable.GetValueOrDefault(this.m_CountByteCompositeIn);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountByteCompositeIn = value;
        this.m_CountByteCompositeIn = value;
      }
    }

    public int CountByteCompositeOut
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountByteCompositeOut) : new int?();
        return nullable.GetValueOrDefault(this.m_CountByteCompositeOut);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountByteCompositeOut = value;
        this.m_CountByteCompositeOut = value;
      }
    }

    public int CountByteU8U8In
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountByteU8U8In) : new int?();
        return nullable.GetValueOrDefault(this.m_CountByteU8U8In);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountByteU8U8In = value;
        this.m_CountByteU8U8In = value;
      }
    }

    public int CountByteU8U8Out
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountByteU8U8Out) : new int?();
        return nullable.GetValueOrDefault(this.m_CountByteU8U8Out);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountByteU8U8Out = value;
        this.m_CountByteU8U8Out = value;
      }
    }

    public int CountChannelBoolIn1v1
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelBoolIn1v1) : new int?();
        // Without a data structure this getter falls back to AnzChannelBoolIn, which is counted
        // from the driver infos, not to a field.
        return nullable.GetValueOrDefault(this.AnzChannelBoolIn);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelBoolIn1v1 = value;
        throw new NotSupportedException("Not Supported in Plus Module Infos");
      }
    }

    public int CountChannelBoolOut
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelBoolOut) : new int?();
        return nullable.GetValueOrDefault(this.m_AnzChBoolOut);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelBoolOut = value;
        this.m_AnzChBoolOut = value;
      }
    }

    public int CountChannelDIntIn
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelDIntIn) : new int?();
        return nullable.GetValueOrDefault(this.m_AnzChDIntIn);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelDIntIn = value;
        this.m_AnzChDIntIn = value;
      }
    }

    public int CountChannelDIntOut
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelDIntOut) : new int?();
        return nullable.GetValueOrDefault(this.m_AnzChDIntOut);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelDIntOut = value;
        this.m_AnzChDIntOut = value;
      }
    }

    public int CountChannelIntIn
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelIntIn) : new int?();
        return nullable.GetValueOrDefault(this.m_AnzChIntIn);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelIntIn = value;
        this.m_AnzChIntIn = value;
      }
    }

    public int CountChannelIntOut
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelIntOut) : new int?();
        return nullable.GetValueOrDefault(this.m_AnzChIntOut);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelIntOut = value;
        this.m_AnzChIntOut = value;
      }
    }

    public int CountChannelRealIn
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelRealIn) : new int?();
        return nullable.GetValueOrDefault(this.m_AnzChRealIn);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelRealIn = value;
        this.m_AnzChRealIn = value;
      }
    }

    public int CountChannelRealOut
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.CountChannelRealOut) : new int?();
        return nullable.GetValueOrDefault(this.m_AnzChRealOut);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.CountChannelRealOut = value;
        this.m_AnzChRealOut = value;
      }
    }

    public int DataStructureVersion
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.DataStructureVersion) : new int?();
        return nullable.GetValueOrDefault(this.m_DataStructureVersion);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.DataStructureVersion = value;
        this.m_DataStructureVersion = value;
      }
    }

    public long FIOStructureDescCRC
    {
      get
      {
        // The value is cut to its low 32 bits and read back as a non-negative long. In the default
        // unchecked context, -1 becomes 4294967295 and 0x100000005 becomes 5. The setter narrows
        // the field the same way but hands the unnarrowed value to an attached set.
        return (long) (uint) (this.m_DataStructure?.FIOStructureDescCRC ?? this.m_FIOStructureDescCRC);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.FIOStructureDescCRC = value;
        this.m_FIOStructureDescCRC = (long) (uint) value;
      }
    }

    public int LengthByteInWithFailsafe
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.LengthByteInWithFailsafe) : new int?();
        return nullable.GetValueOrDefault(this.m_LengthByteInWithFailsafe);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.LengthByteInWithFailsafe = value;
        this.m_LengthByteInWithFailsafe = value;
      }
    }

    public int LengthByteOutWithFailsafe
    {
      get
      {
        IFIODataStructure dataStructure = this.m_DataStructure;
        int? nullable = dataStructure != null ? new int?(dataStructure.LengthByteOutWithFailsafe) : new int?();
        return nullable.GetValueOrDefault(this.m_LengthByteOutWithFailsafe);
      }
      set
      {
        if (this.m_DataStructure != null)
          this.m_DataStructure.LengthByteOutWithFailsafe = value;
        this.m_LengthByteOutWithFailsafe = value;
      }
    }

    /// <summary>
    /// Direction selectors: isInput picks between the input and output counts computed from the
    /// driver infos. They feed GetNumOfChannel and the bool rest-byte test.
    /// </summary>
    private int GetBoolChannel(bool isInput)
    {
      return isInput ? this.AnzChannelBoolIn : this.AnzChannelBoolOut;
    }

    private int GetIntChannel(bool isInput)
    {
      return isInput ? this.AnzChannelIntIn : this.AnzChannelIntOut;
    }

    private int GetDIntChannel(bool isInput)
    {
      return isInput ? this.AnzChannelDIntIn : this.AnzChannelDIntOut;
    }

    private int GetAnzBoolByte(bool isInput)
    {
      return isInput ? this.AnzBoolByteIn : this.AnzBoolByteOut;
    }

    /// <summary>
    /// Both sets are fetched once, here, and the properties then read these references on every
    /// call. A null core object leaves both references null.
    /// </summary>
    private void ResolveAttributeSets(ICoreObject coreObject)
    {
      if (coreObject == null)
        return;
      this.FailsafeModuleInfo = coreObject.GetAttributeSet<IFModuleInfo>();
      this.m_DataStructure = coreObject.GetAttributeSet<IFIODataStructure>();
    }

    /// <summary>
    /// Sums the inclusive byte spans of the drivers in rangeType with the given data type. Example:
    /// spans 4 to 5 and 8 to 8 give 2 + 1 = 3. Only this one range is tested, unlike the channel
    /// count, which also takes a qualifier or additional-information range.
    /// </summary>
    private int GetCountOfBytesForModule(ProfisafeDataType dataType, OperandRange rangeType)
    {
      int byteCount = 0;
      foreach (IIoChannelDriverInfo channelDriverInfo in ((IEnumerable<IIoChannelDriverInfo>) this.ChannelDriverInfos).Where<IIoChannelDriverInfo>((Func<IIoChannelDriverInfo, bool>) (t => t.RangeOfDriver == rangeType)))
      {
        if (channelDriverInfo.DataTypeOfChannel == dataType)
          byteCount += channelDriverInfo.ChannelEndAddressByte - channelDriverInfo.ChannelStartAddressByte + 1;
      }
      return byteCount;
    }

    /// <summary>
    /// Adds CountOfSubchannels for each driver of dataType in either range. The second range lets
    /// qualifier or additional-information drivers add channels too. The long result is narrowed by
    /// the Anz* properties.
    /// </summary>
    private long GetCountOfChannelsForModule(
      ProfisafeDataType dataType,
      OperandRange rangeType,
      OperandRange pRangeType)
    {
      long countOfChannelsForModule = 0;
      foreach (IIoChannelDriverInfo channelDriverInfo in (IEnumerable<IIoChannelDriverInfo>) this.ChannelDriverInfos)
      {
        if (channelDriverInfo.DataTypeOfChannel == dataType && (channelDriverInfo.RangeOfDriver == rangeType || channelDriverInfo.RangeOfDriver == pRangeType))
          countOfChannelsForModule += channelDriverInfo.CountOfSubchannels;
      }
      return countOfChannelsForModule;
    }

    /// <summary>
    /// Input counts pair EInputRange with EInputQualifier. Output counts pair EOutputRange with
    /// EOutputAdditionalInformation.
    /// </summary>
    private long CountModuleBoolInputChannels
    {
      get
      {
        return this.GetCountOfChannelsForModule(ProfisafeDataType.Bool, OperandRange.EInputRange, OperandRange.EInputQualifier);
      }
    }

    private long CountModuleBoolOutputChannels
    {
      get
      {
        return this.GetCountOfChannelsForModule(ProfisafeDataType.Bool, OperandRange.EOutputRange, OperandRange.EOutputAdditionalInformation);
      }
    }

    private long CountModuleIntInputChannels
    {
      get
      {
        return this.GetCountOfChannelsForModule(ProfisafeDataType.Int, OperandRange.EInputRange, OperandRange.EInputQualifier);
      }
    }

    private long CountModuleIntOutputChannels
    {
      get
      {
        return this.GetCountOfChannelsForModule(ProfisafeDataType.Int, OperandRange.EOutputRange, OperandRange.EOutputAdditionalInformation);
      }
    }

    private long CountModuleDIntInputChannels
    {
      get
      {
        return this.GetCountOfChannelsForModule(ProfisafeDataType.DInt, OperandRange.EInputRange, OperandRange.EInputQualifier);
      }
    }

    private long CountModuleDIntOutputChannels
    {
      get
      {
        return this.GetCountOfChannelsForModule(ProfisafeDataType.DInt, OperandRange.EOutputRange, OperandRange.EOutputAdditionalInformation);
      }
    }

    private int CountModuleBoolInputBytes
    {
      get => this.GetCountOfBytesForModule(ProfisafeDataType.Bool, OperandRange.EInputRange);
    }

    private int CountModuleBoolOutputBytes
    {
      get => this.GetCountOfBytesForModule(ProfisafeDataType.Bool, OperandRange.EOutputRange);
    }

    /// <summary>
    /// Entry 0 holds the module-wide start bytes. The INVALID-free result is always built with bit
    /// 0 and no core object.
    /// </summary>
    private IFailsafeAddress GetStartAddressOfRange(OperandRange range)
    {
      return range == OperandRange.EInputRange ? (IFailsafeAddress) new FailsafeAddress(range, (int) this.ChannelDriverInfos[0].StartAddressOfModuleInRangeByte, 0, (ICoreObject) null) : (IFailsafeAddress) new FailsafeAddress(range, (int) this.ChannelDriverInfos[0].StartAddressOfModuleOutRangeByte, 0, (ICoreObject) null);
    }

    private IFailsafeAddress GetEndAddressOfRange(OperandRange range)
    {
      return range == OperandRange.EInputRange ? (IFailsafeAddress) new FailsafeAddress(range, (int) this.ChannelDriverInfos[0].EndAddressOfModuleInRangeByte, 7, (ICoreObject) null) : (IFailsafeAddress) new FailsafeAddress(range, (int) this.ChannelDriverInfos[0].EndAddressOfModuleOutRangeByte, 7, (ICoreObject) null);
    }

    /// <summary>
    /// Mixed only when both an input and an output driver are present. The hasInput &amp; hasOutput test
    /// overrides the last value seen. An empty list, or one with only qualifier or info ranges,
    /// reports Input.
    /// </summary>
    private FailsafePlusModuleDataInfo.ModuleRangeType GetModuleRangeType()
    {
      FailsafePlusModuleDataInfo.ModuleRangeType moduleRangeType = FailsafePlusModuleDataInfo.ModuleRangeType.Input;
      bool hasInput = false;
      bool hasOutput = false;
      foreach (IIoChannelDriverInfo channelDriverInfo in (IEnumerable<IIoChannelDriverInfo>) this.ChannelDriverInfos)
      {
        if (channelDriverInfo.RangeOfDriver == OperandRange.EInputRange)
        {
          moduleRangeType = FailsafePlusModuleDataInfo.ModuleRangeType.Input;
          hasInput = true;
        }
        if (channelDriverInfo.RangeOfDriver == OperandRange.EOutputRange)
        {
          moduleRangeType = FailsafePlusModuleDataInfo.ModuleRangeType.Output;
          hasOutput = true;
        }
      }
      if (hasInput & hasOutput)
        moduleRangeType = FailsafePlusModuleDataInfo.ModuleRangeType.Mixed;
      return moduleRangeType;
    }

    /// <summary>
    /// CVC_BOOL is not listed and gets 0 channels, so the walk makes no step for it and
    /// CheckChannelInRange goes on to the bool rest-byte test. CVC_QUALIFIED takes the bool channel
    /// count.
    /// </summary>
    private int GetNumOfChannel(bool isInput, FailsafeDriverChannelType channelType)
    {
      switch (channelType)
      {
        case FailsafeDriverChannelType.CVC_INT:
          return this.GetIntChannel(isInput);
        case FailsafeDriverChannelType.CVC_DINT:
          return this.GetDIntChannel(isInput);
        case FailsafeDriverChannelType.CVC_QUALIFIED:
          return this.GetBoolChannel(isInput);
        default:
          return 0;
      }
    }

    /// <summary>
    /// Width of one channel in bits, used as the step of the address walk: 1 for a qualified bool,
    /// 16 for INT and 32 for DINT. CVC_BOOL gets 0, but its channel count is also 0, so no step is
    /// taken with it.
    /// </summary>
    private int GetBitAddressSize(FailsafeDriverChannelType channelType)
    {
      switch (channelType)
      {
        case FailsafeDriverChannelType.CVC_QUALIFIED:
          return 1;
        case FailsafeDriverChannelType.CVC_INT:
          return 16;
        case FailsafeDriverChannelType.CVC_DINT:
          return 32;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Steps from currentAddress one channel width at a time, for at most numChannel steps, while
    /// the address has not passed checkAddress. It returns the address after the last step and the
    /// start of the channel stepped over last. When no step is taken, both values are the incoming
    /// address.
    /// </summary>
    private (FailsafeAddress currentAdr, FailsafeAddress lastAdr) GetLastAndCurrentAddressInChannel(
      int numChannel,
      FailsafeAddress currentAddress,
      FailsafeAddress checkAddress,
      int bitAdressSize)
    {
      int channelIndex = 0;
      FailsafeAddress failsafeAddress = currentAddress;
      // Example, with positions counted in bits from the block start, a width of 16, three
      // channels and a check at 37. The walk goes 0 to 16, 16 to 32, then 32 to 48 and stops after
      // three steps, returning (48, 32); 32 <= 37 < 48 places the check in the third channel. A
      // check at 60 returns the same pair, which fails the range test, and 48 becomes the next
      // block's start.
      while (channelIndex < numChannel && currentAddress <= checkAddress)
      {
        failsafeAddress = currentAddress;
        currentAddress += new FailsafeAddress(currentAddress.Range, 0, bitAdressSize, (ICoreObject) null);
        ++channelIndex;
      }
      return (currentAddress, failsafeAddress);
    }

    private bool IsAddressInChannelRange(
      FailsafeAddress checkAddress,
      FailsafeAddress currentAddress,
      FailsafeAddress lastAddress,
      int numChannel)
    {
      // A hit needs at least one channel and checkAddress in [lastAddress, currentAddress). When
      // the channels ran out before checkAddress was reached, currentAddress is not past it, so
      // the test fails.
      return numChannel >= 1 && currentAddress > checkAddress && lastAddress <= checkAddress;
    }

    private bool IsAddressInChannelAdditionalInfo(FailsafeAddress checkAddress)
    {
      // True when the byte lies outside the four bytes that begin at entry 0's input start byte.
      // Example: with an input start of 10, bytes 10 to 13 are inside, so byte 12 gives false and
      // byte 15 gives true.
      return checkAddress.ByteAdr < ChannelDriverInfos[0].StartAddressOfModuleInRangeByte || !(checkAddress.ByteAdr < ChannelDriverInfos[0].StartAddressOfModuleInRangeByte + 4);
    }

    private bool CheckAddressInAnyChannelRange(
      FailsafeAddress checkAddress,
      bool isInput,
      out FailsafeDriverChannelType channelType,
      out IFailsafeAddress channelStartAddress)
    {
      // The walk starts at the module start for checkAddress.Range, and the tuple assignment below
      // carries the returned address into the next channel type. Each block therefore begins where
      // the previous walk stopped.
      FailsafeAddress currentAddress = GetStartAddress(checkAddress.Range) as FailsafeAddress;
      channelType = FailsafeDriverChannelType.CVC_BOOL;
      channelStartAddress = new FailsafeAddress(OperandRange.INVALID, 0, 0, (ICoreObject) null);
      foreach (FailsafeDriverChannelType differentChannelType in DifferentChannelTypes)
      {
        int numOfChannel = GetNumOfChannel(isInput, differentChannelType);
        int bitAddressSize = GetBitAddressSize(differentChannelType);
        // For CVC_BOOL the walk is a no-op, so the rest-byte window tested in CheckChannelInRange
        // begins where the qualified block ended.
        FailsafeAddress lastAdr;
        (currentAddress, lastAdr) = GetLastAndCurrentAddressInChannel(numOfChannel, currentAddress, checkAddress, bitAddressSize);
        if (CheckChannelInRange(numOfChannel, currentAddress, checkAddress, lastAdr, isInput, differentChannelType, out channelStartAddress))
        {
          channelType = differentChannelType;
          return true;
        }
      }
      // If no block claims the address, currentAddress now points just past the last walked
      // channel, and the rest of the module up to its end address is tested as the PROFIsafe area.
      return CheckAddressInProfiSafeRange(currentAddress, checkAddress, isInput, out channelType, out channelStartAddress);
    }

    private bool CheckChannelInRange(
      int numChannel,
      FailsafeAddress currentAddress,
      FailsafeAddress checkAddress,
      FailsafeAddress lastAddress,
      bool isInput,
      FailsafeDriverChannelType channel,
      out IFailsafeAddress channelStartAddress)
    {
      channelStartAddress = new FailsafeAddress(OperandRange.INVALID, 0, 0, (ICoreObject) null);
      // The channel-window test runs first. Only CVC_BOOL, which never passes it because its
      // channel count is 0, goes on to the rest-byte test.
      if (IsAddressInChannelRange(checkAddress, currentAddress, lastAddress, numChannel))
      {
        channelStartAddress = lastAddress;
        return true;
      }
      if (channel != FailsafeDriverChannelType.CVC_BOOL)
        return false;
      return CheckIfAddressIsInRestbitOfBoolChannel(currentAddress, checkAddress, isInput, out channelStartAddress);
    }

    /// <summary>
    /// Accepts checkAddress in [currentAddress, currentAddress + bool bytes × 8 bits). Example:
    /// with 2 bool bytes the window holds 16 bit positions, and the start reported for any of them
    /// is currentAddress itself, not the byte of the bit that was checked.
    /// </summary>
    private bool CheckIfAddressIsInRestbitOfBoolChannel(
      FailsafeAddress currentAddress,
      FailsafeAddress checkAddress,
      bool isInput,
      out IFailsafeAddress channelStartAddress)
    {
      channelStartAddress = new FailsafeAddress(OperandRange.INVALID, 0, 0, (ICoreObject) null);
      FailsafeAddress failsafeAddress = currentAddress;
      FailsafeAddress currentAdr1 = currentAddress;
      int boolByteCount = this.GetAnzBoolByte(isInput);
      FailsafeAddress currentAdr2 = currentAddress + new FailsafeAddress(failsafeAddress.Range, 0, boolByteCount * 8, (ICoreObject) null);
      if (!(checkAddress < currentAdr2) || !(checkAddress >= currentAdr1))
        return false;
      channelStartAddress = currentAdr1;
      return true;
    }

    private bool CheckAddressInProfiSafeRange(
      FailsafeAddress currentAddress,
      FailsafeAddress checkAddress,
      bool isInput,
      out FailsafeDriverChannelType channel,
      out IFailsafeAddress channelStartAddress)
    {
      channelStartAddress = new FailsafeAddress(OperandRange.INVALID, 0, 0, (ICoreObject) null);
      channel = FailsafeDriverChannelType.CVC_BOOL;
      // Both bounds are inclusive. The end bound is chosen by isInput, while the walk's start came
      // from checkAddress.Range, so the two are chosen independently. Inputs are then resolved
      // against the drivers' qualifier bits, and outputs are reported as additional information.
      if (!(checkAddress >= currentAddress) || !(checkAddress <= GetEndAddress(isInput)))
        return false;
      return !isInput ? IsAddressInProfiSafeAdditionalInfoRange(currentAddress, checkAddress, out channel, out channelStartAddress) : IsAddressInProfiSafeQualifierRange(checkAddress, out channel, out channelStartAddress);
    }

    private bool IsAddressInProfiSafeQualifierRange(
      FailsafeAddress checkAddress,
      out FailsafeDriverChannelType channel,
      out IFailsafeAddress channelStartAddress)
    {
      channelStartAddress = new FailsafeAddress(OperandRange.INVALID, 0, 0, (ICoreObject) null);
      channel = FailsafeDriverChannelType.CVC_BOOL;
      foreach (IIoChannelDriverInfo channelDriverInfo in (IEnumerable<IIoChannelDriverInfo>) this.ChannelDriverInfos)
      {
        // Example: byte 6, bit 1 gives 49. A driver with qualifiers from bit 48 and a count of 4
        // covers 48 to 51, so it matches and is reported under the driver's own range. The first
        // matching driver in list order wins, whatever its range.
        int bitIndex = checkAddress.ByteAdr * 8 + checkAddress.BitAdr;
        if (bitIndex >= channelDriverInfo.QualifierBitStartAddress && bitIndex < channelDriverInfo.QualifierBitStartAddress + channelDriverInfo.QualifierCount)
        {
          // The byte comes from the qualifier start bit divided by 8, and the bit from its
          // remainder.
          channelStartAddress = new FailsafeAddress(channelDriverInfo.RangeOfDriver, channelDriverInfo.QualifierBitStartAddress / 8, channelDriverInfo.QualifierBitStartAddress % 8, (ICoreObject) null);
          channel = FailsafeDriverChannelType.CVC_PROFIQUALIFIED;
          return true;
        }
      }
      return false;
    }

    private bool IsAddressInProfiSafeAdditionalInfoRange(
      FailsafeAddress currentAddress,
      FailsafeAddress checkAddress,
      out FailsafeDriverChannelType channel,
      out IFailsafeAddress channelStartAddress)
    {
      channelStartAddress = new FailsafeAddress(OperandRange.INVALID, 0, 0, (ICoreObject) null);
      channel = FailsafeDriverChannelType.CVC_BOOL;
      // For an Input module, an address for which IsAddressInChannelAdditionalInfo is true is
      // refused. Output and Mixed modules accept any address that got this far, and the start
      // reported is currentAddress, the first position after the last walked channel.
      if (this.GetModuleRangeType() == FailsafePlusModuleDataInfo.ModuleRangeType.Input && this.IsAddressInChannelAdditionalInfo(checkAddress))
        return false;
      channel = FailsafeDriverChannelType.CVC_PROFIADDITIONALINFO;
      channelStartAddress = currentAddress;
      return true;
    }
  }
}
