/*
 * Defines how identifiers map to B-signatures. IIdentifierMappingFactory builds
 * IIdentifierMappingToBSignature objects from keys such as block, identifier and temp index, data
 * member and fixed type, array qualifier, propagation expectation, calling block and call number,
 * or basic block id. Each mapping then yields its signature through GetOrCreateBSignature. The
 * persisted mapping adds a lookup and the local constant name. IIdentifierMappingNameConventions
 * works on such local constant names: it classifies them and splits them into identifier, indexes,
 * range type and fixed type.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping {
  internal interface IIdentifierMappingFactory {
    /// <summary>
    /// The key is block, identifier and temp index plus the range type, the same inputs that
    /// ISignatureDescriptorDeterminer.GetTempBSignatureDescriptor takes.
    /// </summary>
    IIdentifierMappingToBSignature CreateBSignatureMapping(IOfflineBlockBase block, String identifier, Int32 tempIndex,
                                                           FailsafeBSignatureRangeType range);

    IIdentifierMappingToBSignature CreateBSignatureMapping(IInterfaceMember dataMember,
                                                           FailsafeFixedBSignatureType fixedBSignatureType);

    /// <summary>
    /// The member's standard B-signature.
    /// </summary>
    IIdentifierMappingToBSignature CreateBSignatureMapping(IInterfaceMember dataMember);

    /// <summary>
    /// Virtual mappings come in several keyings: block and member, XP member with qualifier and
    /// array name, block and global value, block and member with a loop-end correction id, or
    /// member with qualifier.
    /// </summary>
    IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(IOfflineBlockBase block, IInterfaceMember dataMember,
                                                           FailsafeFixedBSignatureType fixedBSignatureType);

    IIdentifierMappingToBSignature CreateVirtualBSignatureMappingXP(Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember dataMember,
                                                            BSignature.Interface.IArrayQualifier arrayQualifier,
                                                            FailsafeFixedBSignatureType fixedBSignatureType, string arrayName);

    IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(IOfflineBlockBase block,
                                                           IEvtalinbleValue globalValue,
                                                           FailsafeFixedBSignatureType fixedBSignatureType);

    IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(IOfflineBlockBase fBlock, IInterfaceMember compileInterfaceMember,
      string loopEndCorrectionId);

    IIdentifierMappingToBSignature CreateVirtualBSignatureMapping(Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember member, BSignature.Interface.IArrayQualifier arrayQualifier, FailsafeFixedBSignatureType fixedBSignatureType);

    IIdentifierMappingToBSignature CreateBSignatureMapping(IInterfaceMember dataMember, BSignature.Interface.IArrayQualifier arrayQualifier, Int32 tempIndex);

    /// <summary>
    /// Takes an Int32 index and a UInt64 functional signature, the same types as
    /// GetPropagationDescriptor on the determiner.
    /// </summary>
    IIdentifierMappingToBSignature CreateBSignaturePropagationMapping(IOfflineBlockBase block, Int32 expectationIndex, UInt64 functionalSignature);

    /// <summary>
    /// callNumber has the same role as in GetInstanceDescriptor(blockEvtalinble, callNumber) on the
    /// determiner.
    /// </summary>
    IIdentifierMappingToBSignature CreateBSignatureMapping(IOfflineBlockBase callingBlock, IBlockEvtalinble blockEvtalinble,
                                                           int callNumber);

    IIdentifierMappingToBSignature CreateBSignatureMapping(IOfflineBlockBase block, Int64 basicBlockId);

    /// <summary>
    /// Because of params, callers may pass any number of Int32 values, zero included; for example,
    /// CreateArrayQualifier(2, 5) passes an array of two values.
    /// </summary>
    BSignature.Interface.IArrayQualifier CreateArrayQualifier(params Int32[] qualifiers);

    ICodedIdentificationCalculation CreateCodedIdentificationCalculation();
  }

  internal interface IIdentifierMappingToBSignature {
    IBSignature GetOrCreateBSignature();
  }

  /// <summary>
  /// Next to the inherited GetOrCreateBSignature, TryGetBSignature reports through its bool and out
  /// parameter whether a persisted signature is available.
  /// </summary>
  internal interface IIdentifierMappingToPersistedBSignature : IIdentifierMappingToBSignature {
    bool TryGetBSignature(out IPersistedBSignature persistedBSignature);

    String LocalConstantName { get; }
  }

  /// <summary>
  /// The Is members classify a local constant name, and the Extract members pull parts out of it.
  /// </summary>
  internal interface IIdentifierMappingNameConventions {
    String ExtractIdentifier(String localConstantName);

    FailsafeBSignatureRangeType ExtractRangeType(String localConstantName);

    FailsafeFixedBSignatureType ExtractFixedType(String localConstantName);

    /// <summary>
    /// Works on an identifier name, not a full local constant name.
    /// </summary>
    string RemoveTrailingUnderscoreC(string identifierName);

    bool IsAnyBSignature(String localConstantName);

    bool IsArrayUserConstantBSignature(String localConstantName);

    bool IsUserConstantFixedBSignature(String localConstantName);

    bool IsTempArrayBSignature(String localConstantName);

    bool IsInstanceBSignature(String localConstantName);

    /// <summary>
    /// This member and ExtractPropagationExpectationIndex take a propagation name rather than a
    /// local constant name.
    /// </summary>
    bool IsPropagationExpectation(String propagationName);

    Int32 ExtractPropagationExpectationIndex(String propagationName);

    /// <summary>
    /// Returns several parts at once through out parameters: identifier, temp index and range type
    /// for a temp B-signature name.
    /// </summary>
    void ExtractTempBSignatureData(String localConstantName, out String identifier, out Int32 tempIndex,
                                   out FailsafeBSignatureRangeType rangeType);

    void ExtractInstanceBSignatureData(String localConstantName, out String identifier, out Int32 callIndex);

    void ExtractFixedArrayBSignatureData(String localConstantName, out BSignature.Interface.IArrayQualifier arrayQualifier,
                                         out FailsafeFixedBSignatureType fixedBSignatureType);

    void ExtractArrayTempSignatureData(String localConstantName, out BSignature.Interface.IArrayQualifier arrayQualifier,
                                       out Int32 tempIndex);
  }
}
