/*
 * Looks up signature descriptors for a block from one of two kinds of input: a structured key, or
 * a single local constant name. Structured keys include identifier and temp index, instance and
 * call number, data member and fixed type, array qualifier, expectation index and functional
 * signature, or a tracer description. Every lookup returns only ISignatureDescriptorBase, so the
 * specific descriptor kind is not visible in the return type. The persisted variant adds a store
 * of signatures. Signatures can be added, found by descriptor, deleted, listed, persisted, and
 * converted to and from XML.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface {
  internal interface ISignatureDescriptorDeterminer : IFSupplementObject {

    /// <summary>
    /// Most keyed lookups have a string overload that takes a local constant name instead; this
    /// holds for the temp, instance, fixed, propagation and array temp descriptors.
    /// </summary>
    ISignatureDescriptorBase GetTempBSignatureDescriptor(string identifier, int tempIndex, FailsafeBSignatureRangeType range,
                                                         LocalConstantDefinition localConstantDefinition);

    ISignatureDescriptorBase GetTempBSignatureDescriptor(string localConstantName);

    ISignatureDescriptorBase GetInstanceDescriptor(IBlockEvtalinble blockEvtalinble, int callNumber);

    /// <summary>
    /// Uses the same block evtalinble key as the call-number overload, but selects by fixed
    /// signature type instead.
    /// </summary>
    ISignatureDescriptorBase GetInstanceDescriptor(IBlockEvtalinble blockEvtalinble, FailsafeFixedBSignatureType fixedBSignatureType);

    ISignatureDescriptorBase GetInstanceDescriptor(string localConstantName);

    ISignatureDescriptorBase GetFixedBSignatureDescriptor(IInterfaceMember dataMember, FailsafeFixedBSignatureType fixedBSignatureType);

    /// <summary>
    /// Besides the member and fixed type, this takes an array qualifier and the array name as a
    /// string.
    /// </summary>
    ISignatureDescriptorBase GetFixedGenericXPArrayElementSigDescriptor(IInterfaceMember dataMember, FailsafeFixedBSignatureType fixedBSignatureType, IArrayQualifier arrayQualifier, string arrayName);

    ISignatureDescriptorBase GetFixedBSignatureDescriptor(string localConstantName);
    ISignatureDescriptorBase GetFixedArrayBSignatureDescriptor(string localConstantName);

    ISignatureDescriptorBase GetPropagationDescriptor(int expectationIndex, ulong functionalSignature,
                                                      LocalConstantDefinition localConstantDefinition);

    ISignatureDescriptorBase GetPropagationDescriptor(string localConstantName);
    ISignatureDescriptorBase GetArrayTempDescriptor(IInterfaceMember dataMember, IArrayQualifier arrayQualifier, int tempIndex);
    ISignatureDescriptorBase GetArrayTempDescriptor(string localConstantName);

    /// <summary>
    /// The virtual fixed, tracer and generic system array lookups have no overload that takes a
    /// local constant name.
    /// </summary>
    ISignatureDescriptorBase GetVirtualFixedBSignatureDescriptor(IInterfaceMember dataMember,
                                                                  FailsafeFixedBSignatureType fixedBSignatureType);

    ISignatureDescriptorBase GetTracerDescriptor(Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.ITracerBSignatureDescription tracerBSignatureDescription);

    ISignatureDescriptorBase GetVirtualFixedBSignatureDescriptorForGenericSystemArray(IInterfaceMember resolvedDataMember,
                                                                                      IArrayQualifier arrayQualifier,
                                                                                      FailsafeFixedBSignatureType
                                                                                        fixedBSignatureType);

    IOfflineBlockBase Block { get; }
  }

  /// <summary>
  /// TryGetSignature reports through its bool whether a signature exists for the given descriptor,
  /// and AddBSignature and DeleteSignature change the held set.
  /// </summary>
  internal interface IPersistedSignatureDescriptorDeterminer : ISignatureDescriptorDeterminer {
    /// <summary>
    /// Produces a whole XDocument, whereas LoadFromXml takes a single XElement, so reading the
    /// output back needs an element from it, such as its root.
    /// </summary>
    System.Xml.Linq.XDocument ConvertToXml();

    /// <summary>
    /// Yields IPersistedFixedBSignature items, a narrower type than the IPersistedBSignature items
    /// of AllSignatures.
    /// </summary>
    IEnumerable<IPersistedFixedBSignature> FixedSignatures { get; }

    IEnumerable<IPersistedBSignature> AllSignatures { get; }

    void PersistBSignatures();

    void LoadFromXml(System.Xml.Linq.XElement element);

    bool TryGetSignature(IPersistedBSignatureDescriptor signatureDescriptor, out IPersistedBSignature signature);

    void AddBSignature(IPersistedBSignature persistedBSignature);

    void DeleteSignature(IPersistedBSignature persistedBSignature);
  }
}
