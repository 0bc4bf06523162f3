/*
 * Computes the propagation signature of a coded instruction block, or returns the one already
 * stored on the block when no generation is needed. To compute it, a fresh state is seeded and the
 * block is walked with this class as the visitor. Blocks and sections recurse into their children,
 * and a basic-block init section triples the basic-block factor. Each macro instruction goes to
 * the first calculation element that claims it. A visit that returns false stops the walk, and the
 * state's block value at that point is stored and returned.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class CodedPropagationCalculator : ICodedPropagationCalculator, IInstructionVisitor<ICodedPropagationCalculationState, bool>
  {
    /// <summary>
    /// Elements are tried in the order this sequence yields them. First throws
    /// InvalidOperationException when no element claims a macro, so at least one element must match
    /// every macro that reaches it.
    /// </summary>
    private readonly IEnumerable<ICodedPropagationCalculationElement> m_PropagationCalculationElements;

    public CodedPropagationCalculator(IEnumerable<ICodedPropagationCalculationElement> propagationCalculationElements)
    {
      m_PropagationCalculationElements = propagationCalculationElements;
    }

    public int Calculate(IInstructionBlock instructionBlock)
    {
      // When no generation is needed the walk is skipped, and the value comes from the block's
      // stored PropagationSignature.
      if (instructionBlock.GenerationNeeded)
      {
        ICodedPropagationCalculationState state = new CodedPropagationCalculationState();
        state.StartBlock();
        instructionBlock.Visit(this, state);
        // The value is stored even when the walk stopped early. If an element invalidated the
        // signature, -1 is stored and returned.
        StorePropagationSignature(instructionBlock, state.BlockSignatureValue);
        return state.BlockSignatureValue;
      }

      return GetStoredPropagationSignature(instructionBlock);
    }

    private int GetStoredPropagationSignature(IInstructionBlock instructionBlock)
    {
      // Reading and storing both require the underlying block to be an IFCodeBlock. Any other
      // block type throws InvalidOperationException naming the block.
      var withPropagationSignature = instructionBlock.Block as IFCodeBlock;
      if (withPropagationSignature == null)
      {
        throw new System.InvalidOperationException("Instructionblock " + instructionBlock.Block.BlockName + " seems not to be an IFCodeblock");
      }
      return withPropagationSignature.PropagationSignature;
    }

    private void StorePropagationSignature(IInstructionBlock instructionBlock, int propagationSignatureValue)
    {
      var withPropagationSignature = instructionBlock.Block as IFCodeBlock;
      if (withPropagationSignature == null)
      {
        throw new System.InvalidOperationException("Instructionblock " + instructionBlock.Block.BlockName + " seems not to be an IFCodeblock");
      }
      withPropagationSignature.PropagationSignature = propagationSignatureValue;
    }

    public bool Accept(ICodedPropagationCalculationState data, IMacroInstruction macro)
    {
      if (data == null)
      {
        throw new System.ArgumentNullException("data");
      }
      if (macro == null)
      {
        throw new System.ArgumentNullException("macro");
      }

      // A macro visit whose Type is not Macro changes nothing and lets the walk continue.
      if (macro.Type != InstructionType.Macro)
      {
        return true;
      }

      var propagationElement = m_PropagationCalculationElements.First(t => t.Handles(macro));
      return propagationElement.Calculate(data, macro);
    }

    public bool Accept(ICodedPropagationCalculationState data, IGenericInstruction generic)
    {
      if (data == null)
      {
        throw new System.ArgumentNullException("data");
      }
      if (generic == null)
      {
        throw new System.ArgumentNullException("generic");
      }

      // A generic instruction contributes only through its section.
      return Accept(data, generic.Section);
    }

    public bool Accept(ICodedPropagationCalculationState data, IInstructionSection section)
    {
      if (data == null)
      {
        throw new System.ArgumentNullException("data");
      }
      if (section == null)
      {
        throw new System.ArgumentNullException("section");
      }

      // The factor is tripled before the section's children are visited, so macros inside the
      // section already see the new factor.
      if (section.TreeSectionDefinition == Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.TreeSectionNames.BasicBlockInit)
      {
        data.MultiplyBasicBlock();
      }

      return VisitChildrenOf(section, data);
    }

    public bool Accept(ICodedPropagationCalculationState data, IInstructionBlock block)
    {
      if (data == null)
      {
        throw new System.ArgumentNullException("data");
      }
      if (block == null)
      {
        throw new System.ArgumentNullException("block");
      }

      return VisitChildrenOf(block, data);
    }

    private bool VisitChildrenOf(IInstructionComposite target, ICodedPropagationCalculationState data)
    {
      if (target == null)
      {
        throw new System.ArgumentNullException("target");
      }

      // ToList snapshots the children before they are visited, so the loop does not enumerate the
      // live collection while visits run.
      foreach (var element in target.Instructions.ToList())
      {
        var result = element.Visit(this, data);
        // The first false result ends this level and is passed up, which stops the whole walk.
        if (!result)
        {
          return false;
        }
      }

      return true;
    }
  }
}
