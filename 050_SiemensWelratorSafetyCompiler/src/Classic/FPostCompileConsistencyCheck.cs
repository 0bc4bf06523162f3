/*
 * Runs a final set of consistency checks over a compiled fail-safe program and reports each
 * violation through a feedback context. Check is the only entry point: it first attaches the
 * private feedback context to the program's own context and records the parent message cell, then
 * runs four checks in a fixed order. These look for controller DB numbers used twice across
 * algorithm infos, F-DB, F-FB and F-FC numbers outside the CPU's ranges, binaries larger than the
 * CPU's size limits, and in-domain blocks that are not compiled. Every check logs to the same
 * context with the same parent cell and returns false on any violation, and Check combines their
 * results. The classifier used by the compile-state check is loaded lazily from the compile
 * factory and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Interfaces.TelemetryService;
using Siemens.Welrator.CommunicationInterfaces.xml;
using Siemens.Welrator.HwCn.Underlayer.Offline;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.DataStructureInfo;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Types;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.InternalInterface;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia;
using ILoadableBinary = Siemens.Welrator.PlcLanguages.BlockLogic.ILoadableBinary;


namespace Siemens.Welrator.Safety.Compiler.Classic
{
   /// <summary>Performs a check of the compile results at the end of the compile process to double check any settings.</summary>
   class FPostCompileConsistencyCheck : IDisposable
   {
      /// <summary>
      /// Supplies the hardware configuration info, block helper and classifier that the checks use.
      /// </summary>
      IClassicCompileFactory CompileFactory { get; }
      /// <summary>
      /// Private feedback context created by the constructor and disposed in Dispose; each check
      /// casts it to IFeedbackContext to log its messages.
      /// </summary>
      readonly IFProgFeedbackContext m_Feedback;
      /// <summary>
      /// Parent cell passed to every Log call so that messages appear under the controller.
      /// </summary>
      IMessageCell m_ParentMessageCell;

      /// <summary>Constructor.</summary>
      /// <param name="compileFactory">The compile factory that is needed for the compile.</param>
      internal FPostCompileConsistencyCheck(IClassicCompileFactory compileFactory)
      {
         // The context belongs to this instance, so the instance must be disposed after its last
         // Check call.
         m_Feedback = new FProgFeedbackContext();
         CompileFactory = compileFactory;
      }

      /// <summary>Performs the dispose of the object.</summary>
      public void Dispose()
      {
         ((IDisposable)m_Feedback).Dispose();
      }

      /// <summary>Check the generated program.</summary>
      /// <param name="program">The program to check the compiled objects.</param>
      /// <param name="parentMessageCell">Parent message cell of the controller.</param>
      internal bool Check(IFailsafeProgram program, IMessageCell parentMessageCell)
      {
         bool result = true;
         // The attachment is reassigned on every call, even when the program's feedback context is
         // null.
         m_Feedback.AttachedFeedbackContext = program.FeedbackContext;
         if (program.FeedbackContext != null)
            m_ParentMessageCell = m_Feedback.ParentMessageCell = parentMessageCell;

         // Each check runs whatever the earlier results were, so one call logs every violation
         // rather than stopping at the first.
         if (!CheckFCtrlxDBNr(program))
            result = false;

         if (!CheckFBlksInValidRange(program))
            result = false;
         if (!CheckBlockSizes(program))
            result = false;

         if (!CheckCompileStates(program))
            result = false;

         return result;
      }

      bool CheckFCtrlxDBNr(IFailsafeProgram program)
      {
         bool result = true;
         IFailsafeInternProgram prog = program as IFailsafeInternProgram;
         IFeedbackContext feedback = m_Feedback as IFeedbackContext;
         List<int> existingCtrldbNr = new List<int>();
         foreach (IFailsafeAlgInfo algInfo in prog.AlgInfo)
         {
            // A number counts as taken once an earlier entry used it as Ctrl1Nr or Ctrl2Nr. For
            // example, entries (10,11) and then (11,12) log an error for the second entry, whose
            // numbers are not added, so a third entry (12,13) still passes.
            if (existingCtrldbNr.Contains(algInfo.Ctrl1Nr) || existingCtrldbNr.Contains(algInfo.Ctrl2Nr))
            {

               feedback.Log("FeedbackFCompiler", "S7FCO_ERR_COMPILE", default(DisplayStrategy), null, null, m_ParentMessageCell);
               result = false;
            }
            else
            {
               existingCtrldbNr.Add(algInfo.Ctrl1Nr);
               existingCtrldbNr.Add(algInfo.Ctrl2Nr);
            }
         }
         return result;
      }

      bool CheckFBlksInValidRange(IFailsafeProgram program)
      {
         IFeedbackContext feedback = m_Feedback as IFeedbackContext;
         bool result = true;

         // These defaults span 0 to 32767. They are replaced by the CPU's block number ranges only
         // when the global hardware configuration info loads and the controller target has
         // F-program settings.
         int MaximumDbNumber = 32767;
         int MaximumFbNumber = 32767;
         int MaximumFcNumber = 32767;

         int MinimumDbNumber = 0;
         int MinimumFbNumber = 0;
         int MinimumFcNumber = 0;

         if (CompileFactory.LoadGlobalHwcnInfo() != null &&
             program.GetControllerTarget().HasFProgramSettings)
         {

            MaximumDbNumber = program.GetControllerTarget().CpuInformation.DataBlockRange.UpperBound;
            MaximumFbNumber = program.GetControllerTarget().CpuInformation.FunctionBlockRange.UpperBound;
            MaximumFcNumber = program.GetControllerTarget().CpuInformation.FunctionsRange.UpperBound;

            MinimumDbNumber = program.GetControllerTarget().CpuInformation.DataBlockRange.LowerBound;
            MinimumFbNumber = program.GetControllerTarget().CpuInformation.FunctionBlockRange.LowerBound;
            MinimumFcNumber = program.GetControllerTarget().CpuInformation.FunctionsRange.LowerBound;

         }

         // Start values mark an empty block type: with no F-DB, min stays 32767 and max stays
         // -1, so max is below min and the range check below is skipped for that
         // block type.
         int maxFdbNr = -1;
         int maxFfbNr = -1;
         int maxFfcNr = -1;

         int minFdbNr = 32767;
         int minFfbNr = 32767;
         int minFfcNr = 32767;


         foreach (var block in program.GetBlockList().Values)
         {
            // Only IFBlocks that the block helper reports as fail-safe in their loadable binary
            // affect the minimum and maximum. Any other block is ignored.
            if (block is IFBlock && CompileFactory.CreateClassicBlockHelper().GetFailsafeInLoadableBinary((IFBlock)block, true))
            {
               if (block.BlockType == BlockClass.Db && block.BlockNumber > maxFdbNr)
                  maxFdbNr = block.BlockNumber;
               if (block.BlockType == BlockClass.Db && block.BlockNumber < minFdbNr)
                  minFdbNr = block.BlockNumber;
               if (block.BlockType == BlockClass.Fb && block.BlockNumber > maxFfbNr)
                  maxFfbNr = block.BlockNumber;
               if (block.BlockType == BlockClass.Fb && block.BlockNumber < minFfbNr)
                  minFfbNr = block.BlockNumber;
               if (block.BlockType == BlockClass.Fc && block.BlockNumber > maxFfcNr)
                  maxFfcNr = block.BlockNumber;
               if (block.BlockType == BlockClass.Fc && block.BlockNumber < minFfcNr)
                  minFfcNr = block.BlockNumber;
            }
         }

         // Both extremes are tested against both bounds. For example, F-DBs 100 and 40000 with a
         // CPU range of 1 to 32767 give a minimum of 100 and a maximum of 40000, and the maximum
         // above the upper bound logs the warning.
         if (maxFdbNr >= minFdbNr && (minFdbNr < MinimumDbNumber || minFdbNr > MaximumDbNumber ||
             maxFdbNr < MinimumDbNumber || maxFdbNr > MaximumDbNumber))
         {
            feedback.Log("FeedbackFCompiler", "S7FCO_WARN_FDB_NOT_IN_VALID_RANG", default(DisplayStrategy), null, null, m_ParentMessageCell);
            result = false;
         }
         if (maxFfbNr >= minFfbNr && (minFfbNr < MinimumFbNumber || minFfbNr > MaximumFbNumber ||
             maxFfbNr < MinimumFbNumber || maxFfbNr > MaximumFbNumber))
         {
            feedback.Log("FeedbackFCompiler", "S7FCO_WARN_FFB_NOT_IN_VALID_RANG", default(DisplayStrategy), null, null, m_ParentMessageCell);
            result = false;
         }
         if (maxFfcNr >= minFfcNr && (minFfcNr < MinimumFcNumber || minFfcNr > MaximumFcNumber || maxFfcNr < MinimumFcNumber || maxFfcNr > MaximumFcNumber))
         {
            feedback.Log("FeedbackFCompiler", "S7FCO_WARN_FFC_NOT_IN_VALID_RANG", default(DisplayStrategy), null, null, m_ParentMessageCell);
            result = false;
         }
         return result;
      }

      bool CheckBlockSizes(IFailsafeProgram program)
      {
         bool result = true;
         IFeedbackContext feedback = m_Feedback as IFeedbackContext;
         // These limits are read straight from CpuInformation, with no fallback default like the
         // one in the range check.
         long maximumDbSize = program.GetControllerTarget().CpuInformation.MaximumDbSize;
         long maximumFbSize = program.GetControllerTarget().CpuInformation.MaximumFbSize;
         long maximumFcSize = program.GetControllerTarget().CpuInformation.MaximumFcSize;
         foreach (IFBlock block in program.GetBlockList().Values.OfType<IFBlock>())
         {
            // Null or invalid blocks, and blocks without fail-safe content in their loadable
            // binary, are not size-checked.
            if (block != null && block.IsValid && CompileFactory.CreateClassicBlockHelper().GetFailsafeInLoadableBinary(block, true))
            {
               MessageCellParameters msgParameters = new MessageCellParameters(null, block.AbsoluteName);
               ILoadableBinary loadableBlockBinary = block.LoadableBlockBinary as ILoadableBinary;
               // The comparison is strict, so a binary whose MC7Length equals the limit passes. A
               // block without an ILoadableBinary is skipped. FBs and FCs share one message key
               // but each uses its own limit.
               if (block.BlockType == BlockClass.Fb)
               {
                  if (loadableBlockBinary != null && loadableBlockBinary.MC7Length > maximumFbSize)
                  {
                     feedback.Log("FeedbackFCompiler", "S7FCO_ERR_FBFC_TOO_BIG", default(DisplayStrategy), msgParameters, null, m_ParentMessageCell);
                     result = false;
                  }
               }
               else if (block.BlockType == BlockClass.Fc)
               {
                  if (loadableBlockBinary != null && loadableBlockBinary.MC7Length > maximumFcSize)
                  {
                     feedback.Log("FeedbackFCompiler", "S7FCO_ERR_FBFC_TOO_BIG", default(DisplayStrategy), msgParameters, null, m_ParentMessageCell);
                     result = false;
                  }
               }
               else
               {
                  // Only DBs are checked here; blocks of any other type pass without a message.
                  if (block.BlockType == BlockClass.Db && loadableBlockBinary != null && loadableBlockBinary.MC7Length > maximumDbSize)
                  {
                     feedback.Log("FeedbackFCompiler", "S7FCO_ERR_DB_TOO_BIG", default(DisplayStrategy), msgParameters, null, m_ParentMessageCell);
                     result = false;
                  }
               }
            }
         }
         return result;
      }

      bool CheckCompileStates(IFailsafeProgram program)
      {
         bool result = true;
         IFeedbackContext feedback = m_Feedback as IFeedbackContext;
         foreach (var block in program.GetBlockList().Values)
         {
            // Blocks that the classifier places outside its domain are skipped, so only in-domain
            // blocks must reach the compiled state.
            if (Classifier.IsInDomain(block.ExtractEncapsulatedCoreObject()) != ClassifierResult.InDomain)
            {
               continue;
            }

            // Any state other than Compiled fails. Each such block logs its own message carrying
            // its absolute name, so several failures give several messages.
            if (block.CompileState != ChangeState.Compiled)
            {
               MessageCellParameters msgParameters =
                  new MessageCellParameters(null, block.BlockAbsoluteName);
               feedback.Log("FeedbackFCompiler", "S7FCO_ERR_CO_BLK_BUILDFAILED", default(DisplayStrategy), msgParameters, null, m_ParentMessageCell);
               result = false;
            }
         }
         return result;
      }

      IClassifier m_ClassifierDlc; // Backing field
      /// <summary>
      /// The classifier is loaded on first access and reused after that. If LoadClassifier returns
      /// null, the ?? operator retries the load on the next access.
      /// </summary>
      IClassifier Classifier => m_ClassifierDlc ?? (m_ClassifierDlc = CompileFactory.LoadClassifier());
   }
}
