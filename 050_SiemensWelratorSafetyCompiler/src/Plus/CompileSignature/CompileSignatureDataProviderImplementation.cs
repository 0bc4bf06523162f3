/*
 * Gathers compile signature expectations for a coded tree. It selects the relevant instruction
 * blocks, runs every data collector from the factory over each one, and stores each block's
 * results as a two-level map: expectation kind, then the collector's data kind, then the element.
 * Block selection depends on preProtectRun. In the pre-protect run it walks each runtime group's
 * used callables and their deep calls, then adds the group Fobs. Otherwise it keeps only the
 * blocks flagged IsBlockGroupGlobalFContext. The collectors are built once per Extract call and
 * shared by all blocks.
 */
using Siemens.Automation.Basics.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
  internal class CompileSignatureDataProviderImplementation : ICompileSignatureDataProvider
  {
    /// <summary>
    /// Handed to the data factory when it creates the extractors for an Extract call.
    /// </summary>
    private ISupplementCachingFailsafeObjectFactory SupplementCachingFactory { get; }
    private ICompileSignatureDataFactory DataFactory { get; }

    public CompileSignatureDataProviderImplementation(ISupplementCachingFailsafeObjectFactory supplementCachingFactory, ICompileSignatureDataFactory dataFactory)
    {
      if (supplementCachingFactory == null)
      {
        throw new ArgumentNullException(nameof(supplementCachingFactory));
      }

      if (dataFactory == null)
      {
        throw new ArgumentNullException(nameof(dataFactory));
      }

      this.SupplementCachingFactory = supplementCachingFactory;
      this.DataFactory = dataFactory;
    }

    public ICompileSignatureExpectationData Extract(ICodedTree codedTree, bool preProtectRun)
    {
      if (codedTree == null)
      {
        throw new ArgumentNullException(nameof(codedTree));
      }

      var compileSignatureExpectationData = new CompileSignatureExpectationData();
      // Materialised once, so the factory is not enumerated again for each block.
      var allCompileSignatureDataExtractors = this.DataFactory.GetAllDataExtractors(this.SupplementCachingFactory, preProtectRun).ToArray();

      foreach (var instructionBlock in GetRelevantInstructionBlocks(codedTree, preProtectRun))
      {
        var codeBlockExpectationData = this.DataFactory.CreateCodeBlockExpectationData();
        foreach (var dataCollector in allCompileSignatureDataExtractors)
        {
          ExtractExpectations(codeBlockExpectationData, dataCollector, instructionBlock);
        }

        // The cast requires the Block of each selected instruction block to be an IFCodeBlock;
        // otherwise InvalidCastException is thrown.
        compileSignatureExpectationData.Add((IFCodeBlock)instructionBlock.Block, codeBlockExpectationData);
      }

      return compileSignatureExpectationData;
    }

    /// <summary>
    /// The pre-protect path returns a finished list without duplicates. The other path returns a
    /// deferred query that is evaluated when Extract enumerates it.
    /// </summary>
    private IEnumerable<IInstructionBlock> GetRelevantInstructionBlocks(ICodedTree codedTree, bool preProtectRun)
    {
      if (preProtectRun)
      {
        // For pre run, we need to get all instruction blocks to make a correct group signature calculation.
        var instructionBlocksOfRtgs = codedTree.RuntimeGroups
          .SelectMany(t => GetAllUsedInstructionBlocksOfRuntimeGroup(t, codedTree))
          .Where(IsBlockRelevant)
          .Distinct()
          .ToList();

        // Fobs are appended after Distinct, skipping any Fob already reached through a call.
        instructionBlocksOfRtgs.AddRange(GetAllFobs(codedTree).Except(instructionBlocksOfRtgs).ToList());

        return instructionBlocksOfRtgs;
      }
      else
      {
        return codedTree.Where(t => t.IsBlockGroupGlobalFContext);
      }
    }

    /// <summary>
    /// A block qualifies if it is a coded system block, or a Fob or cover block backed by an
    /// IFCodeBlock, and in either case it must not be user know-how protected and locked.
    /// </summary>
    private bool IsBlockRelevant(IInstructionBlock instructionBlock)
    {
      return (instructionBlock.IsCodedSystemBlock || this.IsFobOrCoverCodeBlock(instructionBlock))
             && !instructionBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
    }

    private bool IsFobOrCoverCodeBlock(IInstructionBlock instructionBlock)
    {
      return (instructionBlock.IsFob || instructionBlock.IsCoverCodeBlock)
             && instructionBlock.Block is IFCodeBlock;
    }

    /// <summary>
    /// The inner map for an expectation kind is created on first use. Entries in it are keyed by
    /// the collector's Collects value, so in the Dictionary created here a second element of the
    /// same kind would make Add throw ArgumentException.
    /// </summary>
    private void ExtractExpectations(ICodeBlockExpectationData expectations, ICompileSignatureDataCollector compileSignatureDataCollector, IInstructionBlock instructionBlock)
    {
      var exps = compileSignatureDataCollector.CollectFrom(instructionBlock);
      foreach (var keyValuePair in exps)
      {
        if (!expectations.ContainsKey(keyValuePair.Key))
        {
          expectations.Add(keyValuePair.Key, new Dictionary<CodeBlockExpectationDataKind, ICodeBlockExpectationDataElement>());
        }

        expectations[keyValuePair.Key].Add(compileSignatureDataCollector.Collects, keyValuePair.Value);
      }
    }

    /// <summary>
    /// The HashSet removes duplicates within one runtime group; duplicates across groups are
    /// removed later by Distinct in GetRelevantInstructionBlocks.
    /// </summary>
    private IEnumerable<IInstructionBlock> GetAllUsedInstructionBlocksOfRuntimeGroup(IFRuntimegroup runtimegroup, ICodedTree codedTree)
    {
      var instructionBlocks = new HashSet<IInstructionBlock>();

      // Only callables that are used in the F program and are actually called become starting
      // points.
      GetAllUsedInstructionBlocks(codedTree.GetAllCallablesOf(runtimegroup).Where(t => t.UsedInFProgram && t.IsCalled), instructionBlocks);
      return instructionBlocks;
    }

    /// <summary>
    /// Adds the code block of each callable that has one, then the code blocks of all callables
    /// reached through its deep call references whose GenerationNeeded is set. A callable without a
    /// code block is skipped, and its callees are not followed.
    /// </summary>
    private void GetAllUsedInstructionBlocks(IEnumerable<ICallable> callablesAssignedToRuntimeGroup, HashSet<IInstructionBlock> instructionBlocks)
    {
      foreach (var callable in callablesAssignedToRuntimeGroup)
      {
        if (callable.HasCodeBlock)
        {
          instructionBlocks.Add(callable.CodeBlock);

          var callReferences = callable.CallContext.CallReferencesDeep.Where(t => t.HasCallable).Select(x => x.Callable)
                                       .ToList() as IList<ICallable>;
          if (callReferences.Any())
          {
            // The starting callable's own block is added regardless of GenerationNeeded, while
            // deeper callees are filtered by it.
            callReferences.Where(t => t.CodeBlock.GenerationNeeded).ForEach(t => instructionBlocks.Add(t.CodeBlock));
          }
        }
      }
    }

    /// <summary>
    /// Yields one block per runtime group, as returned by GetFob.
    /// </summary>
    private IEnumerable<IInstructionBlock> GetAllFobs(ICodedTree codedTree)
    {
      return codedTree.RuntimeGroups.Select(codedTree.GetFob);
    }
  }
}
