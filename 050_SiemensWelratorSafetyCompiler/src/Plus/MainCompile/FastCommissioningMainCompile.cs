/*
 * Runs a main compile for fast commissioning whose steps, as shown, only verify the safety
 * program. CompileInternal starts from Success and reports a CPU status section. If the user has
 * access, it builds plain trees for all runtime groups inside a bulk scope, then runs the fast
 * commissioning checks, then the semantic checks. Both check steps write the shared CompileResult.
 * Check errors always set RaisedError, and warnings lower the result to RaisedWarning only while
 * it is still Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
   internal class FastCommissioningMainCompile : CompileBase
   {
      /// <summary>
      /// Collaborators are injected through the constructor and checked for null there, so they are
      /// never null after construction.
      /// </summary>
      private readonly ITreeBuilder m_TreeBuilder;
      private readonly IBulkService m_BulkService;
      private readonly IFastCommissioningCheckService m_FastCommissioningCheckService;
      private readonly ISemanticCheckExecutor m_SemanticCheckExecutor;

      internal FastCommissioningMainCompile
      (
         CompileType compileType,
         IFCompileData fCompileData,
         ISemanticCheckExecutor semanticCheckExecutor,
         IFailsafeDevSetting failsafeDevSetting,
         ITreeBuilder treeBuilder,
         IFailsafeAccessControl failsafeAccessControl,
         IPlusCompileBlFactory compilerBlFactory,
         IBulkService bulkService,
         IFailsafeKnowHowProtection failsafeKnowHowProtection,
         IFastCommissioningCheckService fastCommissioningCheckService
      )
         : base(compileType, fCompileData, compilerBlFactory, failsafeDevSetting, failsafeAccessControl, failsafeKnowHowProtection)
      {
         if (semanticCheckExecutor == null) { throw new ArgumentNullException("semanticCheckExecutor"); }
         if (treeBuilder == null) { throw new ArgumentNullException("treeBuilder"); }
         if (bulkService == null) { throw new ArgumentNullException("bulkService"); }
         if (fastCommissioningCheckService == null) { throw new ArgumentNullException("fastCommissioningCheckService"); }
         m_SemanticCheckExecutor = semanticCheckExecutor;
         m_TreeBuilder = treeBuilder;
         m_BulkService = bulkService;
         m_FastCommissioningCheckService = fastCommissioningCheckService;
      }

      private CompileReturnValue CompileResult { get; set; }

      protected override bool CheckOverallCompileResult
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// Builds a new disabled compile filter for the CPU on every read rather than caching one,
      /// matching the No filter type reported below.
      /// </summary>
      public override FCompileFilterBase FCompileFilter
      {
         get
         {
            return PlusCompilerBlFactory.CreateFDisabledCompileFilter(FCompileData.Cpu);
         }
      }

      public override CompileFilterType FCompileFilterType
      {
         get { return CompileFilterType.No; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      protected override CompileReturnValue CompileInternal()
      {
         CompileResult = CompileReturnValue.Success;

         // Sent before the access check, so the section is reported even when the compile stops
         // for lack of access.
         ProgressFeedback.Send(FeedbackEntryFactory.CreateCpuSection(FeedbackType.Status, FCompileData.FCpu));

         GeneratingCompile();

         return CompileResult;
      }

      private void GeneratingCompile()
      {
         // Without access nothing is built or checked, and the run ends as RaisedUnexpectedError
         // rather than as a plain error.
         if (!UserHasAccess)
         {
            CompileResult = CompileReturnValue.RaisedUnexpectedError;
            return;
         }

         // Tree building and both checks share one Bulking scope, which the using block disposes
         // even if a check throws.
         using (new Bulking(m_BulkService))
         {
            RunChecksAndGenerate();
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void RunChecksAndGenerate()
      {
         ProgressFeedback.UpdateProgress(PlusCompileResources.VerifiyingSafetyProgram);

         // The trees are also stored in FCompileData.PlainTrees, so later users of the compile
         // data see the same trees these checks used.
         ITreeEnumeration plainTrees = FCompileData.PlainTrees = BuildTreeList(FProgram);

         // Order matters: an error from this step must already be set so that a later semantic
         // warning cannot replace it.
         RunFastCommissioningChecks(plainTrees);

         RunSemanticChecks(plainTrees);
      }

      private void RunFastCommissioningChecks(ITreeEnumeration treeEnumeration)
      {
         IEnumerable<IFeedbackEntry> feedbackEntries = m_FastCommissioningCheckService.RunChecks(FCompileData.FCpu, FastCommissioningCheckLocation.MainCompile, treeEnumeration);

         if (feedbackEntries.Any())
         {
            CompileResult = CompileReturnValue.RaisedError;

            ProgressFeedback.Send(feedbackEntries.ToArray());
         }
      }

      private void RunSemanticChecks(ITreeEnumeration treeEnumeration)
      {
         var result = m_SemanticCheckExecutor.Execute(FProgram, treeEnumeration, out var semanticFeedback);

         if (!result)
         {
            CompileResult = CompileReturnValue.RaisedError;
         }
         else if (CompileResult == CompileReturnValue.Success && m_SemanticCheckExecutor.HasWarnings(semanticFeedback))
         {
            // For example, Success plus semantic warnings gives RaisedWarning, while a RaisedError
            // left by the fast commissioning step stays RaisedError.
            CompileResult = CompileReturnValue.RaisedWarning;
         }

         // Semantic feedback is sent in every case, passing runs included, whereas fast
         // commissioning entries are sent only when present.
         ProgressFeedback.Send(semanticFeedback.ToArray());
      }

      private ITreeEnumeration BuildTreeList(IFProgram fProgram)
      {
         return m_TreeBuilder.GetPlainTrees(fProgram.Runtimegroups);
      }
   }
}
