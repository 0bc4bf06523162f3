/*
 * Reads the halted device's block stack through a block stack job and raises an event with either
 * the calling block and the next breakpoint address after its call, or the news that no caller was
 * found. Start creates and installs the job, and the asynchronous result handler does the rest. It
 * reads the stack list, removes the job with Stop, picks the caller's entry with ReadCaller, looks
 * up that block on the controller target and lets the block's breakpoint supplier compute the next
 * address from the entry's offset. Stop and Dispose both remove the job, and any result arriving
 * after that is ignored.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Finds, for a step out, the block that called the halted block and the next breakpoint address after the call
    /// in it: a block stack job of the device reads the calls. Classic devices list the current block first and its
    /// caller next; other devices list the calls outermost first, so the caller stands before the current block.
    /// </summary>
    internal sealed class CallerBlockFinder : ICallerBlockFinder
    {
        private readonly IDebugDevice m_DebugDevice;
        private readonly ICoreObject m_ControllerTarget;
        private readonly IBreakpointServiceState m_BreakpointServiceState;
        /// <summary>
        /// Non-null from Start until the job is stopped; both the start guard and the result
        /// handler rely on this.
        /// </summary>
        private IDebugStackJob m_StackJob;

        public CallerBlockFinder(IDebugDevice debugDevice, ICoreObject controllerTarget, IBreakpointServiceState breakpointServiceState)
        {
            m_DebugDevice = debugDevice ?? throw new ArgumentNullException(nameof(debugDevice));
            m_ControllerTarget = controllerTarget;
            m_BreakpointServiceState = breakpointServiceState ?? throw new ArgumentNullException(nameof(breakpointServiceState));
        }

        public event CallerBlockFoundHandler CallerBlockFound;

        public event CallerBlockNotFoundHandler CallerBlockNotFound;

        public void Start()
        {
            if (m_StackJob != null)
            {
                // A second Start while a job is pending does nothing, so only one result is ever
                // reported per job.
                return;
            }
            m_StackJob = m_DebugDevice.CreateJob(JobType.ReadBlockStack) as IDebugStackJob;
            // A device that cannot make a block stack job reports at once that no caller was
            // found.
            if (m_StackJob == null)
            {
                CallerBlockNotFound?.Invoke(0, false);
                return;
            }
            // Subscribed before Install so that no result reported by the installed job goes
            // unheard.
            m_StackJob.JobResultAsync += (sender, args) => OnJobResult(args.Result);
            m_StackJob.Install();
        }

        public void Stop()
        {
            if (m_StackJob == null)
            {
                return;
            }
            IDebugStackJob stackJob = m_StackJob;
            // The field is cleared before Remove and Dispose, so a result raised during or after
            // removal finds it null and is ignored.
            m_StackJob = null;
            stackJob.Remove();
            stackJob.Dispose();
        }

        public bool IsJobStarted()
        {
            return m_StackJob != null;
        }

        public bool IsJobCreated()
        {
            return m_StackJob != null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void OnJobResult(JobResult result)
        {
            // A local copy is taken because Stop clears the field; if it is already null, the
            // search was stopped.
            IDebugStackJob stackJob = m_StackJob;
            if (stackJob == null)
            {
                return;
            }
            if (result == JobResult.FAILED || result == JobResult.ABORT)
            {
                Stop();
                CallerBlockNotFound?.Invoke(0, false);
                return;
            }
            // Other results are not final, so the job stays installed and waits for its next
            // result.
            if (result != JobResult.SUCCESS_DYN)
            {
                return;
            }

            // The list is taken before Stop, because Stop removes and disposes the job that holds
            // it.
            IDebugStackList stackList = stackJob.GetBStackElementList();
            Stop();
            if (stackList == null || stackList.Size < 2)
            {
                // No entry besides the halted block: there is no caller.
                CallerBlockNotFound?.Invoke(0, false);
                return;
            }

            BlockClass blockType;
            int blockNumber;
            int offset;
            if (!ReadCaller(stackList, out blockType, out blockNumber, out offset))
            {
                // Size - 1 is passed, counting the entries other than the halted block.
                CallerBlockNotFound?.Invoke(stackList.Size - 1, false);
                return;
            }

            ICoreObject block = BreakpointService.GetBlockFromBlockTypeAndNumber(m_ControllerTarget, blockType, blockNumber);
            IDebugBreakPointSupplier supplier = BreakpointService.GetBreakpointSupplier(block);
            // Without a supplier, or with the breakpoint functionality unavailable, no next
            // address is searched.
            bool support = supplier != null && m_BreakpointServiceState.IsBreakpointFunctionalityAvailable;
            bool isVisible;
            bool triggerAfterAddress;
            long nextBreakPointSac;
            int statementLength;
            int blockRunTimeStart;
            int blockRunTimeEnd;
            // The caller's entry holds the address the call returns to; the next breakpoint address is searched from it.
            if (!support || !supplier.CalcNextBreakPointAddress(offset, true, false, out isVisible, out triggerAfterAddress,
                                                                  out nextBreakPointSac, out statementLength, out blockRunTimeStart, out blockRunTimeEnd))
            {
                // The second argument is true only when support was there but no next address was
                // found.
                CallerBlockNotFound?.Invoke(stackList.Size - 1, support);
                return;
            }
            CallerBlockFound?.Invoke(block, nextBreakPointSac, statementLength, triggerAfterAddress, isVisible);
        }

        private bool ReadCaller(IDebugStackList stackList, out BlockClass blockType, out int blockNumber, out int offset)
        {
            int size = stackList.Size;
            // For example, with 4 entries a plus device reads entries 0 to 2 and keeps entry 2,
            // the one just before the current block; a classic device reads entries 0 and 1 and
            // keeps entry 1.
            int callerIndex = m_DebugDevice.IsPlusDevice ? size - 2 : 1;
            // The out values are still assigned when a read fails, but the caller uses them only
            // when this method returns true.
            blockType = default(BlockClass);
            blockNumber = 0;
            offset = 0;
            // The cursor is reset so that the loop counts entries from the first one.
            stackList.SetToFirst();
            for (int index = 0; index <= callerIndex; index++)
            {
                bool read;
                if (m_DebugDevice.IsPlusDevice)
                {
                    read = stackList.GetStackElement(out blockType, out blockNumber, out offset);
                }
                else
                {
                    // The classic read also yields the priority class and data blocks, which are
                    // discarded here.
                    int priorityClassNumber;
                    BlockClass dataBlock1;
                    BlockClass dataBlock2;
                    int dataBlockNumber1;
                    int dataBlockNumber2;
                    read = stackList.GetNextBStackElement(out priorityClassNumber, out blockType, out blockNumber, out offset,
                                                          out dataBlock1, out dataBlock2, out dataBlockNumber1, out dataBlockNumber2);
                }
                if (!read)
                {
                    // A failed read stops the search, and the caller then reports that no caller
                    // was found.
                    return false;
                }
            }
            return true;
        }
    }
}
