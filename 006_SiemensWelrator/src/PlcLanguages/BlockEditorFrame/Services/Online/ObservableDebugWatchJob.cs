/*
 * Wraps a debug watch job and forwards watch points, embedded monitor and modify entries, the call
 * stack and the instruction range to it. It can also tell whether the code block has been modified
 * since the job was created. The constructor captures the block's CodeModified time, falling back
 * to the current UTC time when the block has no TimeStamps.
 * HasOfflineBlockRenderedStatusImpossible compares that snapshot with the block's current value.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.DebugVideo;

#pragma warning disable S1210 // "Equals" and the comparison operators should be overridden when implementing "IComparable". Not IComparable hence ok.

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
   /// <summary>
   /// Debug watch job that knows whether the job's current block is offline block rendered
   /// </summary>
   internal sealed class ObservableDebugWatchJob : ObservableDebugJobBase<IDebugWatchJob>, IObservableDebugWatchJob
   {
      private readonly ICodeBlock m_CodeBlock;
      /// <summary>
      /// Snapshot taken once at construction; nothing in this class refreshes it.
      /// </summary>
      private readonly DateTime m_CodeModificationTime;

      /// <summary>
      /// Example: the time captured is 10:00 and the block is edited so CodeModified is now 10:05;
      /// the values differ and the method returns true. An unchanged block returns false.
      /// </summary>
      public bool HasOfflineBlockRenderedStatusImpossible()
      {
         // A null TimeStamps counts as a change, as the constructor tolerates a null TimeStamps.
         return m_CodeBlock.TimeStamps?.CodeModified != m_CodeModificationTime;
      }

      /// <summary>
      /// codeBlock must be non-null because its TimeStamps is read at once; the job, observer and
      /// timer factory go to the base class.
      /// </summary>
      public ObservableDebugWatchJob(IDebugWatchJob debugWatchJob, ICodeBlock codeBlock, IDebugJobObserver debugJobObserver, ITimerFactory timerFactory)
         : base(debugWatchJob, debugJobObserver, timerFactory)
      {
         m_CodeBlock = codeBlock;
         m_CodeModificationTime = codeBlock.TimeStamps?.CodeModified ?? DateTimeExtensions.EnhancedUtcNow;
      }

      public AppendJobResult AppendWatchPoint(IDebugCodeAddress codeAddress, RegisterMask registerMask, out IDebugWatchPoint watchPoint)
      {
         return DebugJob.AppendWatchPoint(codeAddress, registerMask, out watchPoint);
      }

      public AppendJobResult AppendWatchPoint(IDebugCodeAddress codeAddress, out IDebugWatchPoint watchPoint)
      {
         return DebugJob.AppendWatchPoint(codeAddress, out watchPoint);
      }

      public AppendJobResult AppendEmbeddedMonitor(IDebugDataAddress dataAddress, TriggerEvent location, out IDebugValue debugValue)
      {
         return DebugJob.AppendEmbeddedMonitor(dataAddress, location, out debugValue);
      }

      public AppendJobResult AppendEmbeddedModify(IDebugDataAddress dataAddress, TriggerEvent location, IDebugValue debugValue)
      {
         return DebugJob.AppendEmbeddedModify(dataAddress, location, debugValue);
      }

      public JobType Protocol
      {
         get { return DebugJob.Protocol; }
      }

      public IDebugWatchPoint EntryPoint
      {
         get { return DebugJob.EntryPoint; }
      }

      public IDebugStackList GetCallstack(out int obNumber, out int coreNumber)
      {
         return DebugJob.GetCallstack(out obNumber, out coreNumber);
      }

      /// <summary>
      /// Only the wrapped job gets the new block. m_CodeBlock and the captured time stay as the
      /// constructor set them, so the modification check still refers to the original block.
      /// </summary>
      public void SetCodeBlock(ICodeBlock codeBlock)
      {
         DebugJob.SetCodeBlock(codeBlock);
      }

      public long FirstInstruction
      {
         get { return DebugJob.FirstInstruction; }
      }

      public long LastInstruction
      {
         get { return DebugJob.LastInstruction; }
      }

      public IgnoreCycleTimeViolation IgnoreCycleTimeViolation
      {
         get { return DebugJob.IgnoreCycleTimeViolation; }
         set { DebugJob.IgnoreCycleTimeViolation = value; }
      }

      public bool MultipleRecording
      {
         get { return DebugJob.MultipleRecording; }
         set { DebugJob.MultipleRecording = value; }
      }
   }
}
