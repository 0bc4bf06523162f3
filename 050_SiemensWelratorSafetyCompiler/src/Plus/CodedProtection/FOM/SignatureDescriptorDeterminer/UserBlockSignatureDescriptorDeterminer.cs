/*
 * Creates signature descriptors for ordinary user blocks, meaning blocks that are not library
 * blocks. Each descriptor pairs the block name, resolved once at construction, with an identifier,
 * a signature kind, an index or call number, an array qualifier and a range. Names pass through
 * the string factory. Member names come from converting a fully qualified identifier built by the
 * qualifier identifier factory. Array elements of XP cover blocks take a precomputed signature
 * from the driver repository. Requests for user constants, array temps and generic system arrays
 * throw, because these apply only to library blocks.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.SignatureDescriptorDeterminer
{
  internal class UserBlockSignatureDescriptorDeterminer : FailsafeSupplementObjectBase<IOfflineBlockBase>, ISignatureDescriptorDeterminer
  {
    private readonly IQualifiersConvert m_QualifierConvert;
    private readonly IQualifierIdentifierFactory m_QualifierIdentifierFactory;
    /// <summary>
    /// Consulted only for array elements of XP cover blocks. Unlike the other dependencies, the
    /// constructor stores it without a null check.
    /// </summary>
    private readonly IDriverXpBlocksBSignatureRepository m_DriverXpBlocksBSignatureRepository;

    private IStringFactory StringFactory { get; }

    private string BlockName { get; }

    public UserBlockSignatureDescriptorDeterminer(IOfflineBlockBase baseBlock, IQualifiersConvert qualifierConvert, IQualifierIdentifierFactory qualifierIdentifierFactory, IStringFactory stringFactory, IDriverXpBlocksBSignatureRepository driverXpBlocksBSignatureRepository)
      : base(baseBlock)
    {
      this.StringFactory = stringFactory ?? throw new ArgumentNullException("stringFactory");
      this.m_QualifierConvert = qualifierConvert ?? throw new ArgumentNullException("qualifierConvert");
      this.m_QualifierIdentifierFactory = qualifierIdentifierFactory ?? throw new ArgumentNullException("qualifierIdentifierFactory");
      // Resolved once, so every descriptor from this instance carries the same block name, even if
      // the block's extension changes later.
      this.BlockName = UserBlockSignatureDescriptorDeterminer.ResolveBlockName(baseBlock);
      this.m_DriverXpBlocksBSignatureRepository = driverXpBlocksBSignatureRepository;
    }

    public ISignatureDescriptorBase GetTempBSignatureDescriptor(string identifier, int tempIndex, FailsafeBSignatureRangeType range, LocalConstantDefinition localConstantDefinition)
    {
      // The temp index occupies the index slot and the call number is fixed at 0. No array
      // qualifier is set, and the caller chooses the range.
      return new CalculatedStandardSignatureDescriptor(this.StringFactory.GetString(this.BlockName), this.StringFactory.GetString(identifier), FailsafeBSignatureType.Temp, tempIndex, 0, ArrayQualifier.NoArrayQualifier, range);
    }

    public ISignatureDescriptorBase GetInstanceDescriptor(
      IBlockEvtalinble blockEvtalinble,
      int callNumber)
    {
      // A multi-instance is named after its member name. A separate instance data block is named
      // like the calling block, preferring the plain block's original name.
      string instanceName = blockEvtalinble.HasMultiInstance ? blockEvtalinble.MultiInstance.Name : UserBlockSignatureDescriptorDeterminer.ResolveBlockName(blockEvtalinble.DataBlock);
      FailsafeBSignatureType failsafeBSignatureType = blockEvtalinble.HasMultiInstance ? FailsafeBSignatureType.MultiInstance : FailsafeBSignatureType.Instance;
      // The call number tells repeated calls of the same instance apart, and the index slot stays
      // 0.
      return new CalculatedStandardSignatureDescriptor(this.StringFactory.GetString(this.BlockName), this.StringFactory.GetString(instanceName), failsafeBSignatureType, 0, callNumber, ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.EntireBlock);
    }

    public ISignatureDescriptorBase GetInstanceDescriptor(
      IBlockEvtalinble blockEvtalinble,
      FailsafeFixedBSignatureType fixedBSignatureType)
    {
      // Same naming and kind selection as the call-number overload, but the result is a fixed
      // descriptor of the given fixed type instead.
      string instanceName = blockEvtalinble.HasMultiInstance ? blockEvtalinble.MultiInstance.Name : UserBlockSignatureDescriptorDeterminer.ResolveBlockName(blockEvtalinble.DataBlock);
      FailsafeBSignatureType failsafeBSignatureType = blockEvtalinble.HasMultiInstance ? FailsafeBSignatureType.MultiInstance : FailsafeBSignatureType.Instance;
      return new CalculatedFixedSignatureDescriptor(this.StringFactory.GetString(this.BlockName), this.StringFactory.GetString(instanceName), failsafeBSignatureType, fixedBSignatureType, ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.EntireBlock);
    }

    public ISignatureDescriptorBase GetFixedBSignatureDescriptor(
      IInterfaceMember dataMember,
      FailsafeFixedBSignatureType fixedBSignatureType)
    {
      string memberName = this.ResolveMemberName(dataMember);
      // The element-specific descriptors apply only to array elements whose parent type has static
      // dimensions. Elements with dynamic dimensions, and all non-array members, fall through to
      // the plain fixed descriptor.
      if (dataMember.AreYouA(DataMemberContext.Array) && !TypeDataUtilities.ContainsDynamicDimensions(dataMember.Parent.TypeData))
      {
        if (dataMember.Block.IsXp123CoverBlock)
        {
          string arrayName = this.StringFactory.GetString(dataMember.ArrayName);
          // The last index group must hold exactly one index, or Single throws. For example,
          // element 3 of a one-dimensional array gives a last group of [3] and an index of 3.
          int arrayIndex = dataMember.ArrayIndices.Last<int[]>().Single<int>();
          // The block's CPU must be an IFCpu; otherwise the cast throws.
          int xpArrayBsignature = this.GetXpArrayBSignature((IFCpu) dataMember.Block.Cpu, arrayName, arrayIndex);
          return new CalculatedFixedGenericXPArrayElementSigDescriptor(this.StringFactory.GetString(this.BlockName), arrayName, FailsafeBSignatureType.Data, fixedBSignatureType, ArrayQualifier.Empty, FailsafeBSignatureRangeType.EntireBlock, xpArrayBsignature);
        }
        // User-block array elements carry the element index itself, not a repository signature.
        // The converted member name is used as the identifier.
        return new CalculatedFixedUserArrayElementSignatureDescriptor(this.StringFactory.GetString(this.BlockName), this.StringFactory.GetString(memberName), FailsafeBSignatureType.Data, fixedBSignatureType, ArrayQualifier.Empty, FailsafeBSignatureRangeType.EntireBlock, dataMember.ArrayIndices.Last<int[]>().Single<int>());
      }
      return new CalculatedFixedSignatureDescriptor(this.StringFactory.GetString(this.BlockName), this.StringFactory.GetString(memberName), FailsafeBSignatureType.Data, fixedBSignatureType, ArrayQualifier.Empty, FailsafeBSignatureRangeType.EntireBlock);
    }

    public ISignatureDescriptorBase GetFixedGenericXPArrayElementSigDescriptor(
      IInterfaceMember dataMember,
      FailsafeFixedBSignatureType fixedBSignatureType,
      IArrayQualifier arrayQualifier,
      string arrayName)
    {
      // Only XP cover blocks are accepted here. The array index comes from the first entry of the
      // qualifier, and the block name comes from the member's own block without the string
      // factory.
      if (dataMember.Block.IsXp123CoverBlock)
      {
        int arrayIndex = arrayQualifier.First<int>();
        int xpArrayBsignature = this.GetXpArrayBSignature((IFCpu) dataMember.Block.Cpu, arrayName, arrayIndex);
        return new CalculatedFixedGenericXPArrayElementSigDescriptor(dataMember.Block.BlockName, arrayName, FailsafeBSignatureType.Data, fixedBSignatureType, ArrayQualifier.Empty, FailsafeBSignatureRangeType.EntireBlock, xpArrayBsignature);
      }
      // Any other block is rejected, since only XP cover blocks have repository array signatures.
      throw new InvalidOperationException("DataMember is no XP-CoverBlock");
    }

    public ISignatureDescriptorBase GetPropagationDescriptor(
      int expectationIndex,
      ulong functionalSignature,
      LocalConstantDefinition localConstantDefinition)
    {
      // The descriptor carries only the block name, the expectation index and the functional
      // signature; no identifier, kind or range is given.
      return new CalculatedPropagationSignatureDescriptor(this.StringFactory.GetString(this.BlockName), expectationIndex, functionalSignature);
    }

    public ISignatureDescriptorBase GetVirtualFixedBSignatureDescriptor(
      IInterfaceMember dataMember,
      FailsafeFixedBSignatureType fixedBSignatureType)
    {
      // The prefix keeps this name apart from the regular fixed descriptor of the same member. For
      // example, a member converted to "x" yields "VirtualFixed:x".
      string paramName = "VirtualFixed:" + this.ResolveMemberName(dataMember);
      return new CalculatedFixedSignatureDescriptor(this.StringFactory.GetString(this.BlockName), this.StringFactory.GetString(paramName), FailsafeBSignatureType.Data, fixedBSignatureType, ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.EntireBlock);
    }

    public ISignatureDescriptorBase GetTracerDescriptor(ITracerBSignatureDescription tracerBSignatureDescription)
    {
      // Tracer signatures are keyed by the tracer's signature name, with index and call number
      // both 0.
      return new CalculatedStandardSignatureDescriptor(this.StringFactory.GetString(this.BlockName), this.StringFactory.GetString(tracerBSignatureDescription.BSignatureName), FailsafeBSignatureType.Trc, 0, 0, ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.EntireBlock);
    }

    public ISignatureDescriptorBase GetVirtualFixedBSignatureDescriptorForGenericSystemArray(
      IInterfaceMember resolvedDataMember,
      IArrayQualifier arrayQualifier,
      FailsafeFixedBSignatureType fixedBSignatureType)
    {
      // Generic system arrays are handled only for library blocks, so this always throws for user
      // blocks.
      throw new NotImplementedException("GenericArrays are currently only supported for library blocks, because they need special handling");
    }

    /// <summary>
    /// Exposes the block this determiner was built for.
    /// </summary>
    public IOfflineBlockBase Block => this.FObject;

    private string ResolveMemberName(IInterfaceMember member)
    {
      // The qualifier identifier factory must also implement
      // IUserInterfaceQualifierIdentifierFactory; otherwise the cast throws InvalidCastException.
      return this.m_QualifierConvert.Convert(((IUserInterfaceQualifierIdentifierFactory) this.m_QualifierIdentifierFactory).CreateFullyQualifiedIdentifier(member, false));
    }

    /// <summary>
    /// This overload and the other single-string overloads below all throw. User constant
    /// signatures are expected only on library blocks, and the message names the constant involved.
    /// </summary>
    public ISignatureDescriptorBase GetTempBSignatureDescriptor(
      string localConstantName)
    {
      throw new InvalidOperationException("Creating \"user constant signatures\" on a non library block is somewhat unexpected. User constant = '" + localConstantName + "'");
    }

    public ISignatureDescriptorBase GetFixedBSignatureDescriptor(string localConstantName)
    {
      throw new InvalidOperationException("Creating \"user constant signatures\" on a non library block is somewhat unexpected. User constant = '" + localConstantName + "'");
    }

    public ISignatureDescriptorBase GetFixedArrayBSignatureDescriptor(string localConstantName)
    {
      throw new InvalidOperationException("Creating \"user constant signatures\" on a non library block is somewhat unexpected. User constant = '" + localConstantName + "'");
    }

    public ISignatureDescriptorBase GetPropagationDescriptor(string localConstantName)
    {
      throw new InvalidOperationException("Creating \"user constant signatures\" on a non library block is somewhat unexpected. User constant = '" + localConstantName + "'");
    }

    public ISignatureDescriptorBase GetArrayTempDescriptor(
      IInterfaceMember dataMember,
      IArrayQualifier arrayQualifier,
      int tempIndex)
    {
      // Array temp signatures are likewise reserved for library blocks. The message names the data
      // member involved.
      throw new InvalidOperationException("Creating array temp signatures on a non library block is somewhat unexpected. Datamember = '" + dataMember.Name + "'");
    }

    public ISignatureDescriptorBase GetArrayTempDescriptor(string localConstantName)
    {
      throw new InvalidOperationException("Creating \"user constant signatures\" on a non library block is somewhat unexpected. User constant = '" + localConstantName + "'");
    }

    public ISignatureDescriptorBase GetInstanceDescriptor(string localConstantName)
    {
      throw new InvalidOperationException("Creating \"user constant signatures\" on a non library block is somewhat unexpected. User constant = '" + localConstantName + "'");
    }

    private int GetXpArrayBSignature(IFCpu fCpu, string arrayName, int arrayIndex)
    {
      // Returns the precomputed element signature that the repository holds for this CPU, array
      // name and index.
      return this.m_DriverXpBlocksBSignatureRepository.GetXpArrayBSignature(fCpu, arrayName, arrayIndex);
    }

    internal static string ResolveBlockName(IOfflineBlockBase blockBase)
    {
      // A coded block that has a plain counterpart takes the plain block's original name, so both
      // forms produce the same descriptor names. Every other block uses its own original name.
      if (blockBase is IFBlock block && block.FBlockExtension is IFCodedBlock fBlockExtension && fBlockExtension.HasPlainBlock)
        return fBlockExtension.PlainBlock.FBlock.OriginalBlockName;
      return blockBase.OriginalBlockName;
    }
  }
}
