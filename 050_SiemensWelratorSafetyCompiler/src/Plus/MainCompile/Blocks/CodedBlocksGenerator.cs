/*
 * Converts plain safety blocks into coded blocks and then checks the resulting interfaces. For
 * each plain, the first registered creator that handles it either reports it as already handled or
 * produces coded blocks, which are collected. Every collected coded block's FBlock is then passed
 * to the interface update state. If that state reports invalid Khp blocks, the compile is
 * cancelled with one error per block. GenerateCodedBlocks also registers blocks as used in the
 * F-program through the compiler flag service, while GenerateUnusedCodedBlocks registers nothing.
 * The flag switch and the result list are instance fields, so overlapping calls on one instance
 * would share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
   internal class CodedBlocksGenerator : ICodedBlocksGenerator
   {
      /// <summary>
      /// Holds the coded blocks of the current run only; it is cleared at the start of each run.
      /// </summary>
      private readonly IList<IFCodedBlock> m_CodedBlocks = new List<IFCodedBlock>();
      private readonly ICompilerFlagService m_CompilerFlagService;
      /// <summary>
      /// True only while a GenerateCodedBlocks call is running; the finally block resets it to
      /// false even when a run throws.
      /// </summary>
      private bool m_SetFlags;
      private readonly IInterfaceUpdateState m_InterfaceUpdateState;
      private readonly ICollection<ICodedBlockCreator> m_BlockCreators;
      private readonly ICompileFeedbackProvider m_CompileFeedbackProvider;

      public CodedBlocksGenerator(ICompilerFlagService compilerFlagService, IEnumerable<ICodedBlockCreator> blockCreators, IInterfaceUpdateState interfaceUpdateState, ICompileFeedbackProvider compileFeedbackProvider)
      {
         if (compilerFlagService == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("compilerFlagService");
         }

         if (blockCreators == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("blockCreators");
         }

         m_CompilerFlagService = compilerFlagService;
         // These two are stored without a null check, unlike the other arguments. A null interface
         // update state fails on the first run because it is always queried.
         m_InterfaceUpdateState = interfaceUpdateState;
         m_CompileFeedbackProvider = compileFeedbackProvider;
         // Copying to a list evaluates the enumerable once and keeps its order, and that order
         // decides which creator First picks for a plain.
         m_BlockCreators = blockCreators.ToList();
      }

      public void GenerateCodedBlocks(IBlockReferenceResolver blockReferenceResolver, IEnumerable<IFPlainBlock> plainBlocks)
      {
         GenerateCodedBlocksInternal(blockReferenceResolver, plainBlocks, true);
      }

      public void GenerateUnusedCodedBlocks(IBlockReferenceResolver blockReferenceResolver, IEnumerable<IFPlainBlock> plainBlocks)
      {
         GenerateCodedBlocksInternal(blockReferenceResolver, plainBlocks, false);
      }

      private void GenerateCodedBlocksInternal(IBlockReferenceResolver blockReferenceResolver, IEnumerable<IFPlainBlock> allPlains, bool setFlag)
      {
         if (blockReferenceResolver == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("blockReferenceResolver");
         }

         if (allPlains == null) // LCOV_EXCL_BR_LINE
         {
            throw new ArgumentNullException("allPlains");
         }

         m_SetFlags = setFlag;
         try
         {
            GenerateCodedBlocksInternal(blockReferenceResolver, allPlains);
         }
         finally
         {
            m_SetFlags = false;
         }
      }

      private void GenerateCodedBlocksInternal(IBlockReferenceResolver blockReferenceResolver, IEnumerable<IFPlainBlock> allPlains)
      {
         // Each run starts with an empty list, so interface updates cover only blocks created in
         // this run.
         m_CodedBlocks.Clear();
         foreach (IFPlainBlock fPlainBlock in allPlains)
         {
            CreateCodedFromPlain(fPlainBlock, blockReferenceResolver);
         }

         // Interface updates start only after every plain has been converted, so all coded blocks
         // exist before any update.
         foreach (IFCodedBlock codedBlock in m_CodedBlocks)
         {
            m_InterfaceUpdateState.UpdateBlock(codedBlock.FBlock);
         }

         if (m_InterfaceUpdateState.ContainsInvalidKhpBlocks)
         {
            CancelCompileWithFeedback();
         }
      }

      /// <summary>
      /// Each invalid user Khp block is reported against its representing block, using a common
      /// editor definition, as an ERROR with SBLD_UD_REOPEN_HLK. All entries are passed to one
      /// CancelCompile call.
      /// </summary>
      private void CancelCompileWithFeedback()
      {
         List<IFeedbackEntry> failedUpdates = new List<IFeedbackEntry>();
         foreach (IFCodeBlock invalidBlock in m_InterfaceUpdateState.InvalidUpdatedUserKhpBlocks)
         {
            IFCodeBlock representingBlock = GetRepresentingBlock(invalidBlock);
            IFeedbackEditorDefinition fed = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(representingBlock);
            failedUpdates.Add(
               FeedbackEntryFactory.CreateFeedbackEntry(
                  FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.OFFLINE_SAFETY, representingBlock),
                  MessageClass.ERROR,
                  FeedbackMessage.SBLD_UD_REOPEN_HLK,
                  representingBlock.Cpu,
                  fed,
                  representingBlock.BlockName));
         }

         m_CompileFeedbackProvider.CompileFeedback.CancelCompile(failedUpdates);
      }

      private void CreateCodedFromPlain(IFPlainBlock fPlainBlock, IBlockReferenceResolver blockReferenceResolver)
      {
         // First throws InvalidOperationException when no creator handles the plain, which aborts
         // the whole run.
         ICodedBlockCreator codedBlockCreator = m_BlockCreators.First(t => t.HandlesPlain(fPlainBlock));

         // A plain that its creator reports as already handled is skipped entirely: no flags are
         // set and no coded blocks are added.
         if (codedBlockCreator.HandledPlain(fPlainBlock))
         {
            return;
         }

         // Flags for the plain and the standard blocks it calls are registered before its coded
         // blocks are created.
         SetCompilerFlags(fPlainBlock, blockReferenceResolver);

         foreach (IFCodedBlock codedBlock in codedBlockCreator.CreateFrom(fPlainBlock))
         {
            SetCompilerFlags(codedBlock.FBlock);
            m_CodedBlocks.Add(codedBlock);
         }
      }

      /// <summary>
      /// Called standard blocks are visited only when registering the plain's own FBlock returned
      /// true. Of its PLAIN_CALL references, only standard references with a valid standard block
      /// are registered, and their return values are ignored.
      /// </summary>
      private void SetCompilerFlags(IFPlainBlock plainBlock, IBlockReferenceResolver blockReferenceResolver)
      {
         if (SetCompilerFlags(plainBlock.FBlock))
         {
            foreach (IStandardBlockReference reference in blockReferenceResolver.GetBlockReferencesFor(plainBlock.FBlock, BlockReferenceType.PLAIN_CALL).OfType<IStandardBlockReference>())
            {
               if (reference.HasStandardBlock)
               {
                  IStandardBlock standardBlock = reference.StandardBlock;
                  if (standardBlock.IsValid)
                  {
                     SetCompilerFlags(standardBlock);
                  }
               }
            }
         }
      }

      /// <summary>
      /// When m_SetFlags is false, the service is never called and the result is false, so the
      /// standard-block references are not walked either.
      /// </summary>
      private bool SetCompilerFlags(IOfflineBlockBase block)
      {
         return m_SetFlags && m_CompilerFlagService.RegisterSetUsedInFProgram(block);
      }

      /// <summary>
      /// A block whose extension is a coded block is reported through its plain block's code block;
      /// any other block is reported as itself.
      /// </summary>
      private IFCodeBlock GetRepresentingBlock(IFCodeBlock defectKhpBlock)
      {
         IFCodedBlock fCodedBlock = defectKhpBlock.FBlockExtension as IFCodedBlock;
         if (fCodedBlock == null)
         {
            return defectKhpBlock;
         }

         return fCodedBlock.PlainBlock.GetFBlock<IFCodeBlock>();
      }
   }
}
