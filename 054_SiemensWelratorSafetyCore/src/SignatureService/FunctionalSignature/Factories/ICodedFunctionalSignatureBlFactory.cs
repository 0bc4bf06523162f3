using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
  /// <summary>
  /// CX BL Factory designed for coded trees.
  /// Additional to the common BL factory with
  /// it is also possible to set the coded tree.
  /// </summary>
  internal interface ICodedFunctionalSignatureBlFactory : IFunctionalSignatureBlFactory, IDisposable
  {
    /// <summary>
    /// Set the coded tree for calculation.
    /// </summary>
    /// <param name="codedTree">coded tree.</param>
    void SetCodedTree(ICodedTree codedTree);

    /// <summary>
    /// CODED ONLY !!!
    /// </summary>
    ICodedIdentificationStore CodedIdentificationStore { get; }

    /// <summary>
    /// The source analyzer and the coded tree are passed in here instead of being taken from
    /// SetCodedTree.
    /// </summary>
    IFSignatureDetermination GetFSignatureDetermination(ISourceAnalyzer sourceAnalyzer, ICodedTree codedTree);

    IFInstructionInfoFactory GetFInstructionInfoFactory();

    /// <summary>
    /// preProtectRun is handed through to the analyzer so that it can act differently in a run
    /// before protection.
    /// </summary>
    ISourceAnalyzer GetSourceAnalyzer(IFETreeCreator treeCreator, ICodedTree codedTree, bool preProtectRun);

    /// <summary>
    /// CODED ONLY !!!
    /// </summary>
    void CreateCodedIdentificationStore(ICodedIdentificationSignatures codedIdentificationSignatures);

    /// <summary>
    /// Builds the tree creator for IO wirings from the given coded tree.
    /// </summary>
    ISystemCodeStructureTreeCreator GetIoWiringsTreeCreator(ICodedTree codedTree);
    /// <summary>
    /// Wraps a sequence of operands of any type in an operand context.
    /// </summary>
    IOperandContext<TOperand> GetOperandContext<TOperand>(IEnumerable<TOperand> operands);
  }
}
