using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using ICoverVariableInitialize = Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection.ICoverVariableInitialize;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface {
  /// <summary>
  /// Performs the whole coded protection from creating signatures, inserting identifiers
  /// in blocks, protecting initial values up to checking which variable use Coding Rule III
  /// </summary>
  internal interface IFailsafeCodedProtection : ICoverVariableInitialize {
    /// <summary>
    /// Begins the coded protection transformation by finding DSignatures in the F-Organization
    /// block an its successors in the call tree. The 
    /// CheckBSignature instructions are already inserted,
    /// after a call to this method you must provide the BSignature assigner and BSignature assignments.
    /// </summary>
    /// <param name="interfaceEditSession">interface edit session that should be used and commited.</param>
    void ProtectInterface(IFCodedBlock fCodedBlock, ICompileInterfaceEditSession interfaceEditSession);

    /// <summary>
    /// Factory for identifier mappings used across this protection run.
    /// </summary>
    IIdentifierMappingFactory IdentifierMappingFactory { get; }

    /// <summary>
    /// Source of expectation signatures for propagation checks.
    /// </summary>
    IPropagationExpectationFactory PropagationExpectationFactory { get; }

    /// <summary>
    /// Creates a protector that protects one code piece.
    /// </summary>
    /// <param name="codedTree">coded code of piece</param>
    /// <param name="progressFeedback">callback for progress</param>
    /// <returns>coded protection of one code piece (call Protect() to do the job)</returns>
    ICodedTreeProtection CreateCodedTreeProtection(ICodedTree codedTree, IProgressFeedback progressFeedback);

    /// <summary>
    /// Creates a converter that can change user program specified values (in the initialization sections)
    /// BSignatures and IxsaLor constants in compliance with PLCSIM Advanced so that they can
    /// be put into instructions.
    /// </summary>
    /// <param name="targetType">type of the value</param>
    /// <returns>the converter</returns>
    ICodedProtectionValueConverter CreateValueConverter(TypeClass targetType);

    /// <summary>
    /// Creates a fom package necessary for coded protection information.
    /// </summary>
    IFomPackage CreateCodedProtectionFomPackage();

    /// <summary>
    /// Builds trees for protecting global data.
    /// </summary>
    IGlobalTreeFactory GlobalTreeFactory { get; }
  }

  /// <summary>
  /// One protection step that is run through Protect.
  /// </summary>
  interface IProtector {
    void Protect();
  }
}
