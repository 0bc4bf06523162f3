/*
 * Describes per-block coded-protection data attached to an IFBlock as a supplement object: which
 * signature, propagation, call-check and tracer interface members exist, plus flags for the
 * block's kind.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface {
  internal interface ICodedProtectionBlockExtension : IFSupplementObject {
    IFBlock Block { get; }

    /// <summary>
    /// Pairs with DSignature; the same Has flag and accessor pairing repeats for DCorrSignature,
    /// the local and global propagation variables and CallCheckVariable, while the tracer members
    /// and PropagationGlobalStorageVariable have no flag.
    /// </summary>
    bool HasDSignature { get; }

    ICompileInterfaceMember DSignature { get; }

    bool HasDCorrSignature { get; }

    ICompileInterfaceMember DCorrSignature { get; }

    DataType DSignatureType { get; }

    bool HasPropagationLocalVariable { get; }

    ICompileInterfaceMember PropagationLocalVariable { get; }

    ICompileInterfaceMember PropagationGlobalStorageVariable { get; }

    bool HasPropagationGlobalVariable { get; }

    ICompileInterfaceMember PropagationGlobalVariable { get; }

    /// <summary>
    /// Returns void, so its outcome can be read back only through the block's properties, such as
    /// PropagationLocalVariable.
    /// </summary>
    void GetOrCreatePropagationLocalVariableInTempSection();

    bool HasCallCheckVariable { get; }

    ICompileInterfaceMember CallCheckVariable { get; }

    ICompileInterfaceMember TracerVariable { get; }

    ICompileInterfaceMember TracerStartVariable { get; }

    ICompileInterfaceMember TracerCheckVariable { get; }

    bool IsFob { get; }

    bool IsCover { get; }

    bool HasGctxContextForOutputs { get; }

    /// <summary>
    /// Keyed by DataType, so it holds at most one temp D variable per data type.
    /// </summary>
    IDictionary<DataType, ICompileInterfaceMember> TempDVariables { get; }

    ICodedInterfaceGuideline LibraryFixedInterfaceGuideline { get; }
  }
}
