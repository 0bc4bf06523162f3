/*
 * Collects the global accesses of one F code block so that repeated accesses merge into one entry
 * each: periphery and memory accesses are keyed by failsafe address range, and block accesses by
 * the accessed data member. Each Add method either appends a usage to the entry already under its
 * key or creates the entry with that first usage. The node-based overloads get the range from the
 * address-module know-how and the usage type from the node's cross-reference access kind, while
 * the other overloads take these values from the caller. GetInputOutputAccessTypes classifies the
 * block's current input/output references against the cover cache, and UsedFCommunications is
 * derived from the block accesses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Core.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleDescription;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Baustein;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
// The access type storage of the F-program (one class in this group: the one the plain tree storage converter builds).
using AccessTypeStorage = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.AccessTypeStorage;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
  /// <summary>
  /// Container structure for address and memory access
  /// </summary>
  internal class PlainGlobalAccesses : IPlainGlobalAccessesVisitorData
  {
    #region private fields

    private readonly IDictionary<IFailsafeAddressRange, IPeripheryAccess> m_PeripheryAccesses;

    private readonly IDictionary<IFailsafeAddressRange, IMemoryAccess> m_MemoryAccesses;

    private readonly IDictionary<IFDataMember, IBlockAccess> m_BlockAccesses;

    /// <summary>
    /// Only these four access kinds are mapped; GetAccessKind throws for any other kind, so a new
    /// CrossRefAccessKind value needs an entry here.
    /// </summary>
    private readonly IDictionary<CrossRefAccessKind, UsageType> m_AccessKindUsageTypeMapping = new Dictionary<CrossRefAccessKind, UsageType>()
    { 
      { CrossRefAccessKind.READ, UsageType.Read },
      { CrossRefAccessKind.WRITE, UsageType.Write },
      { CrossRefAccessKind.READ_WRITE, UsageType.ReadWrite },
      { CrossRefAccessKind.None, UsageType.None }
    };

    private readonly IAddressModuleKnowHow m_AddressModuleKnowHow;

    private readonly ICoverCache m_CoverCache;

    #endregion private fields

    #region lifecycle management

    /// <summary>
    /// Constructor of <see cref="PlainGlobalAccesses"/>
    /// </summary>
    /// <param name="fBlock">The <see cref="IFCodeBlock"/> which uses these addresses</param>
    /// <param name="addressModuleKnowHow">module knowhow</param>
    /// <param name="coverCache">To look which address is mapped to a module/channel.</param>
    public PlainGlobalAccesses(IFCodeBlock fBlock, IAddressModuleKnowHow addressModuleKnowHow, ICoverCache coverCache)
    {
      if (fBlock == null) throw new ArgumentNullException("fBlock");
      if (addressModuleKnowHow == null) throw new ArgumentNullException("addressModuleKnowHow");

      FBlock = fBlock;
      m_AddressModuleKnowHow = addressModuleKnowHow;
      // The cover cache is only consulted by GetInputOutputAccessTypes.
      m_CoverCache = coverCache;

      m_PeripheryAccesses = new Dictionary<IFailsafeAddressRange, IPeripheryAccess>();
      m_MemoryAccesses = new Dictionary<IFailsafeAddressRange, IMemoryAccess>();
      m_BlockAccesses = new Dictionary<IFDataMember, IBlockAccess>();
      // Created empty and not filled by this class; GetInputOutputAccessTypes builds and returns a
      // separate dictionary instead.
      StoredInputOutputAccessTypes = new Dictionary<IFailsafeAddressStorage, IAccessTypeStorage>();
    }

    #endregion lifecycle management

    #region IPlainGlobalAccesses Members

    /// <summary>
    /// Returns an <see cref="IEnumerable&lt;PeripheryAccess&gt;"/> which holds the accesses
    /// </summary>
    public IEnumerable<IPeripheryAccess> PeripheryAccesses
    {
      get
      {
        // Returns the dictionary's live value collection, so later Add calls show up in an
        // enumeration taken earlier, and adding during an enumeration breaks it.
        return this.m_PeripheryAccesses.Values;
      }
    }

    /// <summary>
    /// Gets the memory accesses.
    /// </summary>
    /// <value>The memory accesses.</value>
    public IEnumerable<IMemoryAccess> StandardMemoryAccesses
    {
      get
      {
        return m_MemoryAccesses.Values;
      }
    }

    /// <summary>
    /// Gets the block accesses.
    /// </summary>
    /// <value>The block accesses.</value>
    public IEnumerable<IBlockAccess> BlockAccesses
    {
      get
      {
        return m_BlockAccesses.Values;
      }
    }

    /// <summary>
    /// The block
    /// </summary>
    public IFCodeBlock FBlock { get; private set; }

    /// <summary>
    /// Gets the stored input output access types.
    /// </summary>
    /// <value>The stored input output access types.</value>
    public IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> StoredInputOutputAccessTypes { get; private set; }

    /// <summary>
    /// Gets the input output access types.
    /// </summary>
    public IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> GetInputOutputAccessTypes()
    {
      // Built fresh on each call from the block's current references, so the result reflects the
      // references at call time and nothing is cached.
      var cAccessTypeMapping = new Dictionary<IFailsafeAddressStorage, IAccessTypeStorage>();
      foreach (var reference in this.FBlock.GetCurrentInputOutputReferences())
      {
        IFChannel fChannel;
        IFModule fModule;

        var overallBitAdr = reference.OverallBitAddress;
        // Any range other than INPUT is treated as OUTPUT.
        var dir = reference.Range == OperandRange.INPUT ? Direction.INPUT : Direction.OUTPUT;

        IAccessTypeStorage accessTypeStorage;
        bool dynamicCheck;
        // A channel match takes precedence over a module match; only the channel path yields a
        // dynamic-check flag from the cache, and the other two paths store false.
        if (this.m_CoverCache.TryGetChannelFor(overallBitAdr, dir, out fChannel, out dynamicCheck))
        {
          fModule = fChannel.FModule;
          // The module start address becomes a single bit address: byte 10, bit 2 gives 10 ×
          // OneByteBitLength + 2.
          var startAddress = fModule.AddressLogic.GetStartAddress(reference.Range);
          accessTypeStorage = new AccessTypeStorage(AccessType.CoverAccess, // AccessType
                                                    fChannel.ChannelNumber, // ChannelNumber
                                                    fChannel.BitStartAddress, // ChannelStartAddress
                                                    (uint)(startAddress.BitAdr + startAddress.ByteAdr * BitValues.OneByteBitLength), // ModuleStartAddress
                                                    fChannel.IsInput ? Direction.INPUT : Direction.OUTPUT, // Direction
                                                    fChannel.DataType, // DataType
                                                    dynamicCheck,
                                                    fModule.HasQualifiers, // HasQualifiers
                                                    fModule.Id.ToString()); // F-Block id of the F-Module is the reference id
        }
        else if (this.m_CoverCache.TryGetModuleFor(overallBitAdr, dir, out fModule))
        {
          var startAddress = fModule.AddressLogic.GetStartAddress(reference.Range);
          // No channel was found, so uint.MaxValue is stored as the channel number, the
          // reference's own bit address as the channel start and INTEGER as the data type.
          accessTypeStorage = new AccessTypeStorage(AccessType.ModuleAccess,
                                                    uint.MaxValue, // ChannelNumber
                                                    overallBitAdr, // ChannelStartAddress
                                                    (uint)(startAddress.BitAdr + startAddress.ByteAdr * BitValues.OneByteBitLength), // ModuleStartAddress
                                                    dir,
                                                    ProfisafeDataType.INTEGER,
                                                    false,
                                                    fModule.HasQualifiers, // HasQualifiers
                                                    fModule.Id.ToString());
        }
        else
        {
          // Neither a channel nor a module covers the address: both start addresses are the
          // reference's own bit address and the module id is empty.
          accessTypeStorage = new AccessTypeStorage(AccessType.NoAccess,
                                                    uint.MaxValue, // ChannelNumber
                                                    overallBitAdr, // ChannelStartAddress
                                                    overallBitAdr, //ModuleStartAddress
                                                    dir, // Direction
                                                    ProfisafeDataType.INTEGER, // DataType
                                                    false, // Dynchk
                                                    false, // HasQualifiers
                                                    string.Empty); // F-Block id of the F-Module
        }

        // The same reference may appear more than once; a repeat is accepted only if it yields an
        // equal storage, otherwise the method throws.
        if (cAccessTypeMapping.ContainsKey(reference))
        {
          if (cAccessTypeMapping[reference].Equals(accessTypeStorage) == false)
          {
            throw new InvalidOperationException(string.Format("This reference {0} has been already added with a different access type storage.", reference));
          }
        }
        else
        {
          cAccessTypeMapping.Add(reference, accessTypeStorage);
        }
      }
      return cAccessTypeMapping;
    }

    /// <summary>
    /// Gets the used F-communications.
    /// </summary>
    public IEnumerable<IFCommunication> UsedFCommunications
    {
      get
      {
        // Follows each block access to its member's block, keeps instance data blocks whose
        // extension is a communication cover instance with an F-communication, and removes
        // duplicates when several members lead to the same communication; ToList returns a
        // snapshot.
        return this.BlockAccesses
                   .Select(t => t.AccessedMember)
                   .Where(t => t.HasBlock)
                   .Select(t => t.Block)
                   .OfType<IFInstanceDataBlock>()
                   .Select(t => t.FBlockExtension)
                   .OfType<ICommunicationCoverInstance>()
                   .Where(t => t.HasFCommunication)
                   .Select(t => t.FCommunication)
                   .Distinct()
                   .ToList();
      }
    }

    /// <summary>
    /// Adds <see cref="PeripheryAccess"/>, if not already contained for the address range of the node.
    /// </summary>
    /// <param name="usedFModules">Used F-modules depends on the overall bit address.</param>
    /// <param name="node">The fnode.</param>
    /// <param name="peripheryType">Type of the periphery.</param>
    public void AddPeripheryAccess(IEnumerable<UsedFModule> usedFModules, IFNode node, PeripheryType peripheryType)
    {
      // Null arguments throw InvalidOperationException here, not ArgumentNullException as in the
      // other methods.
      if (node == null || usedFModules == null)
      {
        throw new InvalidOperationException();
      }

      // Nodes whose idents map to the same address range share one entry.
      var addressRange = this.m_AddressModuleKnowHow.GetAddressRange(node.Ident);
      IPeripheryAccess peripheryAccess;
      if (this.m_PeripheryAccesses.TryGetValue(addressRange, out peripheryAccess))
      {
        // For an existing range only the usage is added; the usedFModules and peripheryType of
        // this call are not used.
        peripheryAccess.AddUsages(this.FBlock, this.GetAccessKind(node), false, false, node);
        return;
      }

      // Every periphery access created here gets AccessType.CoverAccess.
      m_PeripheryAccesses.Add(addressRange,
        new PeripheryAccess(usedFModules.Select(t => t.FModule), addressRange, peripheryType, AccessType.CoverAccess, this.FBlock, GetAccessKind(node), node));
    }

    /// <summary>
    /// Adds  <see cref="PeripheryAccess"/> too.
    /// </summary>
    public void AddPeripheryAccess(IEnumerable<IFModule> fModule, IFailsafeAddressRange addressRange, PeripheryType peripheryType, UsageType usageType, int networkDisplayNumber, IFRuntimegroup runtimegroupIdOfUsage, IIdentWrapper identWrapper)
    {
      IPeripheryAccess peripheryAccess;
      // Same merge rule as the node overload, but the caller supplies the usage type, network
      // number, runtime group and ident directly instead of a node.
      if (this.m_PeripheryAccesses.TryGetValue(addressRange, out peripheryAccess))
      {
        peripheryAccess.AddUsages(this.FBlock, usageType, false, false, networkDisplayNumber, runtimegroupIdOfUsage, identWrapper);
        return;
      }

      // The modules passed here are stored as given; this overload also always uses
      // AccessType.CoverAccess.
      m_PeripheryAccesses.Add(addressRange,
        new PeripheryAccess(fModule, addressRange, peripheryType, AccessType.CoverAccess, this.FBlock, usageType, networkDisplayNumber, runtimegroupIdOfUsage, identWrapper));
    }

    /// <summary>
    /// Adds the memory access.
    /// </summary>
    /// <param name="node">The fnode.</param>
    public void AddStandardMemoryAccess(IFNode node)
    {
      // The usage flags for library read/write parameters and acknowledge-operand parameters are
      // read from the node, as in the block access overload taking a node.
      if (node == null) throw new ArgumentNullException("node");
      if (node.HasIdent == false && node.Ident.IsFailSafe == false && (node.Ident is ISimpleAccessWrapper) == false) throw new ArgumentOutOfRangeException("node");

      // The node's ident is resolved to an address range, so different idents covering the same
      // range merge into one memory access.
      var addressRange = this.m_AddressModuleKnowHow.GetAddressRange(node.Ident);
      IMemoryAccess memoryAccess;
      if (this.m_MemoryAccesses.TryGetValue(addressRange, out memoryAccess))
      {
        // On a repeat hit only a usage is added; the access type of the existing entry stays as
        // created.
        memoryAccess.AddUsages(this.FBlock, GetAccessKind(node), node.IsLibraryParameterWithAllowedStandardReadWrite, node.IsAckOpParameter, node);
        return;
      }

      // Memory accesses created from a node always get AccessType.NoAccess; only the other
      // overload lets the caller choose the access type.
      m_MemoryAccesses.Add(addressRange,
        new MemoryAccess(addressRange, AccessType.NoAccess, this.FBlock, GetAccessKind(node), node.IsLibraryParameterWithAllowedStandardReadWrite, node.IsAckOpParameter, node));
    }

    public void AddStandardMemoryAccess(IFailsafeAddressRange addressRange, AccessType access, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup runtimegroupIdOfUsage, IIdentWrapper identWrapper)
    {
      IMemoryAccess memoryAccess;
      // Keyed by address range like the node overload, so entries from both overloads merge into
      // the same dictionary entry.
      if (this.m_MemoryAccesses.TryGetValue(addressRange, out memoryAccess))
      {
        memoryAccess.AddUsages(this.FBlock, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, networkDisplayNumber, runtimegroupIdOfUsage, identWrapper);
        return;
      }

      // The access argument only matters when the range is new; for an existing range it is not
      // used.
      m_MemoryAccesses.Add(addressRange,
        new MemoryAccess(addressRange, access, this.FBlock, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, networkDisplayNumber, runtimegroupIdOfUsage, identWrapper));
    }

    /// <summary>
    /// Adds the block access.
    /// </summary>
    /// <param name="ident">The ident.</param>
    /// <param name="accessedMember">The memberidx.</param>
    /// <param name="access">The access.</param>
    public void AddBlockAccess(IIdentWrapper ident, IFDataMember accessedMember, AccessType access, IFNode node, UsageType usageType)
    {
      if (ident == null) throw new ArgumentNullException("ident");
      if (node == null) throw new ArgumentNullException("node");

      // UsageType.None means derive the usage from the node, so a caller cannot record an explicit
      // None usage through this overload.
      if (usageType == UsageType.None) usageType = GetAccessKind(node);

      IBlockAccess blockAccess;
      // Keyed by the accessed data member; the ident argument is checked for null but not stored.
      if (this.m_BlockAccesses.TryGetValue(accessedMember, out blockAccess))
      {
        // An existing entry keeps the access type it was created with; this call contributes only
        // a usage.
        blockAccess.AddUsages(this.FBlock, usageType, node.IsLibraryParameterWithAllowedStandardReadWrite, node.IsAckOpParameter, node);
        return;
      }

      // The access type is fixed by the first call for this member.
      m_BlockAccesses.Add(accessedMember,
        new BlockAccess(accessedMember, access, this.FBlock, usageType,
          node.IsLibraryParameterWithAllowedStandardReadWrite, node.IsAckOpParameter, node));
    }

    /// <summary>
    /// Adds the block access.
    /// </summary>
    public void AddBlockAccess(IFDataMember accessedMember, AccessType access, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup runtimegroupIdOfUsage, IIdentWrapper identWrapper)
    {
      IBlockAccess blockAccess;
      // Shares the dictionary with the node overload, so a member first added through either
      // overload merges with later calls of the other.
      if (this.m_BlockAccesses.TryGetValue(accessedMember, out blockAccess))
      {
        blockAccess.AddUsages(this.FBlock, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, networkDisplayNumber, runtimegroupIdOfUsage, identWrapper);
        return;
      }

      // As in the other overload, the access argument only takes effect when the member is new.
      m_BlockAccesses.Add(accessedMember,
        new BlockAccess(accessedMember, access, this.FBlock, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, networkDisplayNumber, runtimegroupIdOfUsage,
          identWrapper));
    }

    /// <summary>
    /// Gets the type of the access kind.
    /// </summary>
    /// <param name="fNode">The f node.</param>
    private UsageType GetAccessKind(IFNode fNode)
    {
      // The usage is taken from the node's cross-reference location unless the gate type overrides
      // it below.
      var accessKind = fNode.XRefLocation.AccessKind;
      // NEW and NEWES gates are always recorded as read-write, whatever the cross-reference
      // reports; for example a NEW gate whose location says READ yields UsageType.ReadWrite.
      if (fNode.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.NEWES || fNode.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.NEW)
      {
        accessKind = CrossRefAccessKind.READ_WRITE;
      }

      UsageType usageType;
      // A kind missing from the mapping, for example one added to CrossRefAccessKind later, throws
      // NotImplementedException rather than falling back to a default.
      if (m_AccessKindUsageTypeMapping.TryGetValue(accessKind, out usageType) == false)
      {
        throw new NotImplementedException("Implement handling for XRefAccessKind" + accessKind);
      }

      return usageType;
    }
    #endregion IPlainGlobalAccesses Members
  }
}
