/*
 * Manages the trigger condition of one breakpoint's break job. Reading the condition creates a
 * device trigger on first use when the job has none. Setting a different condition replaces the
 * job's trigger. An installed or enabled breakpoint is deinstalled first, reinstalled afterwards,
 * and reactivated if it was enabled. A comparison of instance DB, block DB and call path decides
 * whether a trigger differs, so setting an equal trigger changes nothing.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal class TriggerHandler : ITriggerHandler
    {
        private readonly IBreakpointInternal Breakpoint;

        /// <summary>
        /// Captured once in the constructor; if the breakpoint later gets another break job, this
        /// handler still works on the first one.
        /// </summary>
        private readonly IDebugBreakJob BreakJob;

        private readonly IDebugDevice DebugDevice;

        private IDebugTrigger TriggerCondition
        {
            get
            {
                // Reading this property has a side effect: a missing trigger is created by the
                // device and stored in the break job.
                if (BreakJob.Trigger == null)
                {
                    BreakJob.Trigger = DebugDevice.CreateTrigger();
                }

                return BreakJob.Trigger;
            }
        }

        public TriggerHandler(IBreakpointInternal breakpoint, IDebugDevice debugDevice)
        {
            if (breakpoint == null)
            {
                throw new ArgumentNullException("breakpoint");
            }

            if (debugDevice == null)
            {
                throw new ArgumentNullException("debugDevice");
            }

            if (breakpoint.BreakJob == null)
            {
                throw new ArgumentException("The break job of the breakpoint must not be null.", "breakpoint");
            }

            Breakpoint = breakpoint;
            BreakJob = breakpoint.BreakJob;
            DebugDevice = debugDevice;
        }

        #region ITriggerHandler members

        IDebugTrigger ITriggerHandler.TriggerCondition
        {
            get
            {
                return TriggerCondition;
            }
        }

        bool ITriggerHandler.SetTriggerCondition(IDebugTrigger trigger)
        {
            if (IsDifferentTrigger(trigger))
            {
                // The state is captured before Deinstall, so the original state decides what is
                // restored. Example: an Enabled breakpoint is deinstalled, given the new trigger,
                // installed and activated again, while a Disabled one only gets the new trigger.
                BreakPointState breakpointState = Breakpoint.State;
                bool breakpointStateIsEnabled = breakpointState == BreakPointState.Enabled;
                bool needsToReinstall = breakpointStateIsEnabled || breakpointState == BreakPointState.Installed;
                if (needsToReinstall)
                {
                    Breakpoint.Deinstall();
                }
                BreakJob.Trigger = trigger;
                if (needsToReinstall)
                {
                    Breakpoint.Install();
                    if (breakpointStateIsEnabled)
                    {
                        Breakpoint.Activate();
                    }
                }
                // Returns true whenever the trigger differs, whether or not a reinstall was
                // needed; false means the job was left untouched.
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        private bool IsDifferentTrigger(IDebugTrigger trigger)
        {
            // Checks the job's raw trigger before TriggerCondition is read, so comparing against a
            // missing trigger never creates one. No current trigger and a null argument count as
            // equal.
            if (BreakJob.Trigger == null)
            {
                return trigger != null;
            }
            IDebugTrigger currentTrigger = TriggerCondition;
            if (trigger == currentTrigger)
            {
                return false;
            }
            if (currentTrigger == null || trigger == null)
            {
                return true;
            }
            // Instance DB and block DB are compared with the != operator, so they must match under
            // that operator for the triggers to count as equal.
            if (currentTrigger.InstanceDB != trigger.InstanceDB || currentTrigger.BlockDB != trigger.BlockDB)
            {
                return true;
            }
            // Call paths match when both are null, or when they have the same length and every
            // entry agrees in CodeBlock, NetId and UId. Example: two paths of length 2 that differ
            // only in the second entry's NetId count as different.
            if (currentTrigger.CallPath == null && trigger.CallPath == null)
            {
                return false;
            }
            if ((currentTrigger.CallPath != null && trigger.CallPath == null)
                || (currentTrigger.CallPath == null && trigger.CallPath != null))
            {
                return true;
            }
            if (currentTrigger.CallPath.Length != trigger.CallPath.Length)
            {
                return true;
            }
            for (int i = 0; i < currentTrigger.CallPath.Length; i++)
            {
                if (currentTrigger.CallPath[i].CodeBlock != trigger.CallPath[i].CodeBlock
                    || currentTrigger.CallPath[i].NetId != trigger.CallPath[i].NetId
                    || currentTrigger.CallPath[i].UId != trigger.CallPath[i].UId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
