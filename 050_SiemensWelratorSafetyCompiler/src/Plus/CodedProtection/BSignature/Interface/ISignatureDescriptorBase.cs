/*
 * Holds data common to signature descriptors: identifier name, signature type, array qualifier,
 * temp index and creation range type; the calculated and persisted descriptor interfaces extend
 * it, and the determiner returns it.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface {
  internal interface ISignatureDescriptorBase {
    string IdentifierName { get; }
    FailsafeBSignatureType FailsafeBSignatureType { get; }
    IArrayQualifier ArrayQualifier { get; }
    int TempIndex { get; }
    FailsafeBSignatureRangeType CreationRangeType { get; }
  }
}
