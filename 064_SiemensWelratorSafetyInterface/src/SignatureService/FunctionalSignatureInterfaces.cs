/*
 * Declares the enumerations naming functional signature kinds and versions, and two internal
 * services that work with them for the plain and the coded program.
 * IPlainFunctionalSignatureService works from an IFCpu and IPlainTree sequences and covers
 * calculation, persistence, compensation between signature versions and know-how protection
 * consistency. ICodedFunctionalSignatureService works from an ICodedTree and instance data blocks
 * and also yields per-module hardware signatures. Each service has a per-CPU cleanup method, and
 * signature values are carried as uint throughout.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Platform.ApplicationArea;
using Siemens.Welrator.Safety.Interface.Platform.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Plain;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface.Utilities.Supplements;
using Siemens.Welrator.Safety.Interface.Utilities.FFunctionDataSettings;
using Siemens.Welrator.Safety.Interface.SafetyDiversity;

using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Compare.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  public enum FunctionalSignatureType
  {
    /// <summary>
    /// BlockTypeSignature, ElementSignature and IdentifierSignature take the implicit values 0, 1
    /// and 2, so the explicit Block = 3 continues the sequence without a gap or a collision.
    /// </summary>
    BlockTypeSignature,
    ElementSignature,
    IdentifierSignature,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    Block = 3,
    BlockInterface = 4,
    BlockSignature = 5,
    BlockType = 6,
    Element = 7,
    FileSignature = 8,
    Identifier = 9,
    Interface = 10,
    SourceCode = 11,
}


  public enum FunctionalSignatureVersion
  {
    None = 0,
    V1 = 1,
    V2 = 2,
    V3 = 3,
    V4 = 4,
    /// <summary>
    /// None is 0 and V1 to V4 are 1 to 4; Latest, and through it Current, equal 4, so Fs4 (5)
    /// through V_FBuilder_669__V20 (15) lie numerically above Latest.
    /// </summary>
    Latest = V4,
    // The names the core's signature calculation uses for the same versions.
    Version1 = V1,
    /// <summary>
    /// Version1 to Version3 share their values with V1 to V3, and for a shared value Enum.ToString
    /// may return either name, so compare these members by value rather than by text.
    /// </summary>
    Version2 = V2,
    Version3 = V3,
    Current = Latest,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    Fs4 = 5,
    V04 = 6,
    V0_NoCompensationNeeded = 7,
    V13 = 8,
    V14 = 9,
    V1_LegacyAndValid = 10,
    V2_RedundantFailsafeDeviceType = 11,
    V_FBuilder_664 = 12,
    V_FBuilder_669__V15 = 13,
    V_FBuilder_669__V18 = 14,
    V_FBuilder_669__V20 = 15,
}

  internal interface IPlainFunctionalSignatureService
  {
    bool CalculatePlainFunctionalSignaturesAndPersist(IFCpu cpu, IEnumerable<IPlainTree> plainTrees);
    void CalculatePlainSystemSignatures(IFCpu cpu);
    void UpdatePlainSystemSignature(IFCpu cpu);
    /// <summary>
    /// The default argument is the constant V4, not Latest, so it is compiled into each call site
    /// and stays 4 even if Latest is moved.
    /// </summary>
    IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(IFCpu fCpu, FunctionalSignatureVersion fSignatureVersion = FunctionalSignatureVersion.V4);
    IFunctionalSignaturesData<uint> CalculateAndProvideAllSignaturesWithoutCompensatingIntegration(IFCpu fCpu, IEnumerable<IPlainTree> plainTrees);
    /// <summary>
    /// Takes the old and new signature versions, the signature kinds to include, and a flag named
    /// for checking a recalculated old signature against the one stored on the block.
    /// </summary>
    void CompensateBlockSignatures(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion,
     FunctionalSignatureVersion newFunctionalSignatureVersion,
     IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate,
     bool verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne);
    void StoreCompensationInformationToKhpBlocks(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion);

    void StoreKnowHowInformation(IFCpu fCpu, IEnumerable<IPlainTree> plainTrees, IEnumerable<IFBlock> fBlocks);
    void InvalidateKnowHowInformation(IEnumerable<IFBlock> fBlocks);
    void CleanupPlainCompilerCacheData(IFCpu cpu);
    /// <summary>
    /// Only this consistency check takes diverse module bit addresses; the plain-coded check below
    /// takes just the plain source block.
    /// </summary>
    bool IsConsistentForUserKnowHowProtection(IFPlainSourceBlock fPlainSourceBlock, IDiverseModuleBitAddresses diverseModuleBitAddresses);
    bool IsPlainCodedConsistentForUserKnowHowProtection(IFPlainSourceBlock plainSourceBlock);

    /// <summary>
    /// fromVersion uses KnowHowProtectedFunctionalSignatureDataVersion, where V0 is -1, Undefined
    /// is 0 and Latest is V3, that is 3.
    /// </summary>
    void UpdateKhpConsistencyPersistenceOnConvert(IFCpu fCpu, KnowHowProtectedFunctionalSignatureDataVersion fromVersion);
  }


  internal interface ICodedFunctionalSignatureService
  {
    /// <summary>
    /// Unlike ICodedFunctionalSignature.CalculateFunctionalSignatures, this takes the IFCpu
    /// alongside the coded tree.
    /// </summary>
    bool CalculateCodedFunctionalSignatures(IFCpu cpu, ICodedTree codedTree);
    void CalculateCodedSystemSignatures(IFCpu fCpu);
    void UpdateCodedSystemSignature(IFCpu cpu);
    uint CalculateModuleFunctionalHardwareSignature(IFInstanceDataBlock coverIdb);
    /// <summary>
    /// Returns one uint per IFBlock key for a whole CPU, whereas the method above takes a single
    /// instance data block.
    /// </summary>
    IDictionary<IFBlock,uint> CalculateAllModuleFunctionalHardwareSignatures(IFCpu cpu);
    void CleanupCodedCompilerCacheData(IFCpu cpu);
  }
}
