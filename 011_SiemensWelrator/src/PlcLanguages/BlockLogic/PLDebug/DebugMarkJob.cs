/*
 * Adapts a server-side mark job to the debug mark-job interface, so that idents held by registered
 * ident managers carry the force and monitor marks of their addresses. Ident managers are added
 * with a subscription cookie; their storage idents are refreshed when the job reports ident
 * changes, when a manager is added while the job runs, or when a subscribed manager raises
 * ident-change events. Each refresh goes through UpdateIdent, which either clears an ident's mark,
 * sets a plain TEMP mark, or copies the mark returned by GetMark for the ident's data address.
 * Changed idents are then sent in a RESULT_CHANGED mark-job result, and Dispose clears all marks
 * only when the last client releases the job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices.IPI.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;
using Marks = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks;
using TriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;
using TriggerEvent = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent;
using MarkJobResultArgs = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.MarkJobResultArgs;
using IPIJobState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{

    #region DebugMarkJob

    public class DebugMarkJob : DebugJob, IDebugMarkJob
    {
        #region Fields
        /// <summary>
        /// Holds the wrapper built by the most recent read of BreakJobList; each read replaces it,
        /// and nothing else in this class reads it.
        /// </summary>
        IDebugJobList m_BreakJobList;
        /// <summary>
        /// Maps each registered ident manager to the notification cookie returned when subscribing
        /// to it; the cookie is null when the manager offered no notification service, and
        /// CleanUpIdentManager unsubscribes only for non-null cookies.
        /// </summary>
        Dictionary<Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager,
                   Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie> m_IdentManagerList;

        #endregion

        /*!
           <summary>
              Number of clients fetching the service.
           </summary>
        */
        int m_ClientCount;

        /*!
           <summary>
              Number of clients fetching the service.
           </summary>
        */
        internal int ClientCount
        {
            get { return m_ClientCount; }
            set { m_ClientCount = value; }
        }

        #region Constructor: DebugMarkJob()

        /// <summary>
        /// Starts with one client, so a single Dispose call without any prior increment of
        /// ClientCount is enough to release the ident managers.
        /// </summary>
        public DebugMarkJob()
            : base()
        {
            m_BreakJobList = null;
            m_IdentManagerList = new Dictionary<Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager,
                                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie>();
            m_ClientCount = 1;
        }
        #endregion

        #region Public Methods

        /*! <summary>
         *  Returns the number of other jobs which can change mark states.
         *  Examples are change with force and change with monitor, which allow setting marks.
         *  </summary>
         *  <returns>
         *  The number of other jobs
         *  </returns>
        */
        public Int32 GetNumberOfModifyingJobs()
        {
            // Every member of this class that talks to the server casts TisJob to ITisMarkJob, so
            // the underlying job must be a mark job or the cast throws.
            return ((ITisMarkJob)TisJob).GetNumberOfModifyingJobs();
        }

        #endregion

        #region ITisMarkJob Members
        Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugJobList Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.BreakJobList
        {
            get
            {
                // A fresh DebugJobList wrapper over the server's break-job list is created on
                // every read, so callers get distinct wrapper objects for repeated reads.
                ITisJobList someList = ((ITisMarkJob)TisJob).BreakJobList;
                m_BreakJobList = new DebugJobList((DebugDevice)Device, someList);
                return m_BreakJobList;
            }
        }

        bool Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.OutputsEnabled
        {
            get
            {
                bool val = false;

                val = ((ITisMarkJob)TisJob).OutputsEnabled;

                return val;
            }
        }

        IDebugMark Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.GetMark(IDebugDataAddress dataAddress)
        {
            #region Parameter Check

            if (dataAddress == null)
            {
                throw new ArgumentNullException("dataAddress");
            }

            Siemens.Welrator.PlcLanguages.TisServer.ITisDataAddress tisDataAddress = ((DebugDataAddress)dataAddress).TisDataAddress;

            if (tisDataAddress == null)
            {
                throw new ArgumentException("Cannot create TisDataAddress using the given argument.", "dataAddress");
            }

            #endregion Parameter Check

            // Values gathered for the requested address and, if it has one, its complementary
            // address; they end up in the returned DebugMark together with the combined mark
            // flags.
            List<IDebugMarkValue> markValues = new List<IDebugMarkValue>();

            // The server returns the mark flags through the out parameter even when it returns no
            // value list, so the flags are used below regardless of the list being null.
            ITisValueList valueList = ((ITisMarkJob)TisJob).GetMarks(tisDataAddress, out Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks marks);

            if (valueList != null)
            {
                // The list is walked by a cursor: SetToFirst resets it, and GetNext is called
                // exactly GetSize times; the last flag is returned but not used to stop the loop.
                valueList.SetToFirst();
                for (int x = 0, max = valueList.GetSize(out bool last); x < max; x++)
                {
                    ITisValue tisValue = valueList.GetNext(out last);

                    // Values without an owning job, or owned by jobs other than FORCE or MONITOR,
                    // are skipped, so only force and monitor values become mark values for the
                    // primary address.
                    if ((tisValue != null) && (tisValue.Job != null))
                    {
                        if (((TisJobType)tisValue.Job.JobType == TisJobType.FORCE) || ((TisJobType)tisValue.Job.JobType == TisJobType.MONITOR))
                        {
                            DebugValue debugMarkValue = new DebugValue();
                            debugMarkValue.InitMarkValue(tisValue, (DebugDevice)Device);
                            markValues.Add(debugMarkValue);
                        }
                    }
                }
            }

            // Only the four ranges mapped in FindComplementaryTisAddress have a complementary
            // address; for every other range this returns null and the second lookup is skipped.
            ITisDataAddress complementaryTisDataAddress = FindComplementaryTisAddress(tisDataAddress);
            if (complementaryTisDataAddress != null)
            {
                ITisValueList complementaryList = ((ITisMarkJob)TisJob).GetMarks(complementaryTisDataAddress, out Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks secondMarks);
                // Only the ComplementaryMargMarks bits of the complementary address are merged in,
                // so other flags found there never show on the requested address's mark.
                marks |= (secondMarks & Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks.ComplementaryMargMarks);

                if (complementaryList != null)
                {
                    complementaryList.SetToFirst();
                    for (int x = 0, max = complementaryList.GetSize(out bool last); x < max; x++)
                    {
                        ITisValue tisValue = complementaryList.GetNext(out last);

                        // Unlike the primary loop, only MONITOR values are taken from the
                        // complementary address; force values there are not added to this mark.
                        if ((tisValue != null) && (tisValue.Job != null) && ((TisJobType)tisValue.Job.JobType == TisJobType.MONITOR))
                        {
                            DebugValue debugMarkValue = new DebugValue();
                            debugMarkValue.InitMarkValue(tisValue, (DebugDevice)Device);
                            markValues.Add(debugMarkValue);
                        }
                    }
                }
            }

            // The returned mark can have flags but an empty value array, for example when the
            // server returned flags with no value list.
            return new DebugMark(marks, markValues.ToArray());
        }

        bool Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.HasBreakJob(IDebugCodeAddress codeAddress,
                                                                                            out TriggerMode triggerMode,
                                                                                            out TriggerEvent triggerEvent,
                                                                                            out bool conditions)
        {
            bool val = false;

            #region TisServer.TriggerMode tisTriggerMode;
            Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode tisTriggerMode;
            #endregion

            #region TisServer.TriggerEvent tisTriggerEvent;
            Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent tisTriggerEvent;
            #endregion

            // Forwards to the server with the code address unwrapped from DebugCodeAddress; the
            // codeAddress argument must be that concrete type, and the out values are copied
            // straight through.
            val = ((ITisMarkJob)TisJob).GetBreakJob(((DebugCodeAddress)codeAddress).TisCodeAddress,
                                                                 out tisTriggerMode,
                                                                 out tisTriggerEvent,
                                                                 out conditions);
            triggerMode = tisTriggerMode;
            triggerEvent = tisTriggerEvent;

            return val;
        }


        int Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.GetNumberOfCATriggerJobs()
        {
            return ((ITisMarkJob)TisJob).GetNumberOfCATriggerJobs();
        }


        int Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.GetNumberOfForceValues()
        {
            return ((ITisMarkJob)TisJob).GetNumberOfForceValues();
        }

        /// <summary>
        /// Registers a manager, subscribing to its ident changes if it offers a notification
        /// service, and refreshes its marks at once if the job is already running.
        /// </summary>
        void Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.AddIdentManager(Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager)
        {
            #region Parameter Check

            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            #endregion

            // Stays null when the manager provides no INotificationServiceIdent; the manager is
            // still stored, but OnIdentsChanged will never be called for it.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie identManagerCookie = null;
            if (identManager != null)
            {
                // The service is looked up through GetService, and the subscription asks for
                // Mature notifications covering added, modified and refreshed idents of the
                // parent, all routed to OnIdentsChanged.
                var notificationService = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.INotificationServiceIdent)identManager.GetService(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.INotificationServiceIdent)));
                if (notificationService != null)
                {
                    // subscribe for all ident changes
                    identManagerCookie = notificationService.SubscribeForIdentsOfParent(Automation.ObjectFrame.Notification.NotificationType.Mature,
                                                                                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.Add |
                                                                                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.ModifyAll |
                                                                                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.RefreshIdent, OnIdentsChanged);

                }
            }

            // Dictionary.Add throws ArgumentException if the same manager is added twice, and the
            // key is the manager cast with as, so it must also implement the internal
            // IIdentManager interface.
            m_IdentManagerList.Add(identManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager, identManagerCookie);

            // Both Running and HasBeenInstalled must be set; otherwise the marks are filled in
            // later, when the server reports MarkIdents in a job result.
            if ((JobState & IPIJobState.Running) != 0 && (JobState & IPIJobState.HasBeenInstalled) != 0)
            {
                //update all idents in the ident manager
                List<IIdent> updateIdents = UpdateIdentManager();

                //send the output of the marker job
                SendMarkJobResult(MarkJobChanges.Identifier, updateIdents.Count, updateIdents);
            }
        }

        void Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugMarkJob.RemoveIdentManager(Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager)
        {
            #region Parameter Check

            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            #endregion

            //clean up all idents in the ident manager, should be done before Dispose()
            CleanUpIdentManager(identManager);
            // CleanUpIdentManager reads the cookie through the dictionary indexer before this
            // removal, so the manager must have been added first or that lookup throws
            // KeyNotFoundException.
            m_IdentManagerList.Remove(identManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager);
        }
        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // Clients share this job through ClientCount; for example with a count of 2, the first
            // Dispose drops it to 1 and returns early, and only the second drops it to 0 and runs
            // the cleanup and base disposal.
            if (disposing)
            {
                // decrement client count
                ClientCount--;

                // if we are still needed do not dispose
                if (ClientCount > 0)
                    return;

                #region custom implementation

                // Clearing and nulling the dictionary after cleanup means any later call that uses
                // m_IdentManagerList, such as AddIdentManager, would hit a null reference.
                if (m_IdentManagerList != null)
                {
                    foreach (var identManager in m_IdentManagerList.Keys)
                    {
                        // clean up for safety
                        CleanUpIdentManager(identManager);
                    }

                    // Clearing happens after the loop, because removing entries while enumerating
                    // Keys would invalidate the enumerator.
                    m_IdentManagerList.Clear();
                    m_IdentManagerList = null;
                }
                #endregion
            }

            base.Dispose(disposing);
        }

        public override void Install()
        {
            #region PreConditions

            //get the required breakpoint mode parent and install if necessary
            IDebugJob breakPointModeJob = Device.CreateJob(JobType.BREAK_POINT_MODE);
            // The breakpoint-mode job obtained from the device is installed first, and only when
            // it is neither installed nor currently installing, so repeated Install calls do not
            // install it twice.
            if ((breakPointModeJob.JobState & IPIJobState.HasBeenInstalled) == 0 && (breakPointModeJob.JobState & IPIJobState.Installing) == 0)
            {
                breakPointModeJob.Install();
            }
            #endregion

            // The same installed-or-installing guard protects this job, making Install safe to
            // call when the job is already active.
            if ((JobState & IPIJobState.HasBeenInstalled) == 0 && (JobState & IPIJobState.Installing) == 0)
            {
                base.Install();
            }
        }

        /// <summary>
        /// The override does nothing, so calling Remove leaves the job's state and its ident marks
        /// unchanged.
        /// </summary>
        public override void Remove()
        {
            // just ignore removal!
        }

        /// <summary>
        /// Server results can arrive on any thread; the method re-invokes itself through the device
        /// synchronizer so that the ident refresh and result sending run on the synchronizer's
        /// thread.
        /// </summary>
        internal override void OnJobResultAsync(object o, TisResultArgs args)
        {
            if (IsDisposed)
            {
                return;
            }

            DebugDevice device = (DebugDevice)Device;

            if (device == null)
            {
                return;
            }

            // After the Invoke the re-entered call passes this check and does the real work, so
            // the outer call must return here to avoid processing the result twice.
            if (device.Synchronizer.InvokeRequired)
            {
                device.Synchronizer.Invoke(
                    new TisResultHandler(OnJobResultAsync),
                    new object[] { o, args });
                return;
            }

            // Results that are not mark-job results, or that report anything but OK, get the
            // generic handling of the base class and no ident refresh.
            TisServer.MarkJobResultArgs resultArgs = args as TisServer.MarkJobResultArgs;

            if (resultArgs == null || args.Result != TisResult.OK)
            {
                base.OnJobResultAsync(o, args);
                return;
            }

            // updateIdents stays null unless MarkIdents is set, so results that only report value
            // changes are sent with a null ident list.
            List<IIdent> updateIdents = null;
            MarkJobChanges markJobChanges = 0;

            // Each MarkJobUpdate bit sets the matching MarkJobChanges bit; for example MarkIdents
            // plus ForceValues yields Identifier | ForceValues, and only MarkIdents triggers the
            // costly refresh of every registered manager.
            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.MarkIdents) != 0)
            {
                updateIdents = UpdateIdentManager();
                markJobChanges |= MarkJobChanges.Identifier;
            }

            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.ForceValues) != 0)
            {
                markJobChanges |= MarkJobChanges.ForceValues;
            }

            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.MonitorValues) != 0)
            {
                markJobChanges |= MarkJobChanges.MonitorValues;
            }

            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.BreakpointInfo) != 0)
            {
                markJobChanges |= MarkJobChanges.BreakpointInfo;
            }

            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.FlagInfo) != 0)
            {
                markJobChanges |= MarkJobChanges.FlagInfo;
            }

            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.ClearInfo) != 0)
            {
                markJobChanges |= MarkJobChanges.ClearInfo;
            }

            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.CATriggerInfo) != 0)
            {
                markJobChanges |= MarkJobChanges.CATriggerInfo;
            }

            if ((resultArgs.MarkJobUpdate & MarkJobUpdate.ExtendedInfo) != 0)
            {
                markJobChanges |= MarkJobChanges.ExtendedInfo;
            }
            //send the output of the marker job
            SendMarkJobResult(markJobChanges, args.ValuesChanged, updateIdents);
        }

        /// <summary>
        /// Every result sent from here is RESULT_CHANGED; valuesChanged is passed through
        /// unchanged, whether it is the server's count or the number of updated idents.
        /// </summary>
        internal void SendMarkJobResult(MarkJobChanges markJobChanges, Int32 valuesChanged, List<IIdent> changedIdents)
        {

            MarkJobResultArgs markJobResult = new MarkJobResultArgs();

            markJobResult.Result = JobResult.RESULT_CHANGED;
            markJobResult.Changes = valuesChanged;
            markJobResult.MarkJobChanges = markJobChanges;
            markJobResult.Idents = changedIdents;

            SendJobResult(markJobResult);
        }

        #endregion

        #region private methods

        /*! <summary>
         *  Updates the idents in all ident managers.
         *  </summary>
         *  <returns>
         *              a list of updated idents.</returns>
        */
        List<IIdent> UpdateIdentManager()
        {
            // Collects only the idents whose mark UpdateIdent reports as changed, across all
            // registered managers.
            List<IIdent> updatedIdentList = new List<IIdent>();

            foreach (var identManager in m_IdentManagerList.Keys)
            {
                // Each manager is asked for all its ISimaticStorage idents using the
                // GlobChildFirstOrPara search mode; the key must also implement
                // IIdentManagerExternal, or this cast gives null and the call throws.
                var allIdents = (identManager as Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal).GetIdentsByType(typeof(ISimaticStorage),
                                                                                                                                               true,
                                                                                                                                               IdentSearchMode.GlobChildFirstOrPara);
                foreach (IIdent ident in allIdents)
                {
                    if (UpdateIdent(ident))
                    {
                        updatedIdentList.Add(ident);
                    }
                }
            }

            return updatedIdentList;
        }

        /*! <summary>
         *  Updates a single global ident and clear all marks when the ident
         *  is invalid or not suitable for debugging.
         *  </summary>
         *  <returns>
         *          'true' if an operation related to the ident has changed, 'false' otherwise.</returns>
        */
        bool UpdateIdent(IIdent ident)
        {
            // The checks below run in order and each rejection clears the mark to NONE with no
            // values; those rejections always return false, so clearing a mark is never reported
            // as a change.
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            // Idents that cannot carry a debug mark are left untouched and not reported.
            IDebugMark debugMark = ident as IDebugMark;

            if (debugMark == null)
            {
                return false;
            }

            // Only simple-access or global-access idents can be marked; any other ident kind is
            // cleared.
            if (!(ident is ISimpleAccess) && !(ident is IGlobalAccess))
            {
                debugMark.MarkFlag = Marks.NONE;
                debugMark.DebugMarkValues = null;
                return false;
            }

            // Simple-access idents must be valid and must not lie in the CONSTANT or
            // HARD_SERVICE_MEMORY_AREA ranges.
            if (ident is ISimpleAccess)
            {
                if (!ident.IsValid() ||
                     (ident as ISimpleAccess).Range == OperandRange.CONSTANT ||
                     (ident as ISimpleAccess).Range == OperandRange.HARD_SERVICE_MEMORY_AREA)
                {
                    debugMark.MarkFlag = Marks.NONE;
                    debugMark.DebugMarkValues = null;
                    return false;
                }
            }

            // Any one of these ident-state flags, an Undefined state, or address information
            // outside the checked byte and bit range is enough to clear the mark.
            if (ident.IdentState == IdentStates.Undefined ||
                (ident.IdentState & IdentStates.IdentNotSupportedForMarking) != 0 ||
                (ident.IdentState & IdentStates.SymbolNotFound) != 0 ||
                (ident.IdentState & IdentStates.SymbolAmbiguous) != 0 ||
                (ident.IdentState & IdentStates.ProvisionalExtension) != 0 ||
                (ident.IdentState & IdentStates.DAFdisabled) != 0 ||
                (ident.IdentState & IdentStates.MixedSymbolicSymName) != 0 ||
                (ident.IdentState & IdentStates.FlawedUDT) != 0 ||
                IsAddressInformationInvalid(ident))
            {
                debugMark.MarkFlag = Marks.NONE;
                debugMark.DebugMarkValues = null;
                return false;
            }

            // Storage idents with any access modifier other than None are not marked.
            if (ident is ISimaticStorage && (ident as ISimaticStorage).AccessModifier != AccessModifier.None)
            {
                debugMark.MarkFlag = Marks.NONE;
                debugMark.DebugMarkValues = null;
                return false;
            }

            // Indexed storage idents are not marked either.
            if (ident is ISimaticStorage && (ident as ISimaticStorage).HasIndex == HasIndex.Indexed)
            {
                debugMark.MarkFlag = Marks.NONE;
                debugMark.DebugMarkValues = null;
                return false;
            }


            IDebugMark someDebugMark;

            // The data address is created from the ident as an operand and disposed after use; if
            // the device cannot build a DebugDataAddress for it, the mark is cleared.
            using (var dataAddress = Device.CreateDataAddress(ident as IOperand) as DebugDataAddress)
            {
                if (dataAddress == null)
                {
                    debugMark.MarkFlag = Marks.NONE;
                    debugMark.DebugMarkValues = null;
                    return false;
                }
                // GetMark is called through the interface because it is implemented explicitly.
                someDebugMark = (this as IDebugMarkJob).GetMark(dataAddress);
            }

            // This relies on the numeric order of Marks: any server flag at or below TEMP is
            // treated as no real mark, and the ident gets TEMP with no values.
            if (someDebugMark.MarkFlag <= Marks.TEMP)
            {
                // ignore if same
                if (debugMark.MarkFlag == Marks.NONE)
                {
                    debugMark.MarkFlag = Marks.TEMP;
                    debugMark.DebugMarkValues = null;

                    return false;
                }

                // An ident going from NONE to TEMP is updated silently, and one already at TEMP
                // with no values is left alone; both return false.
                if (debugMark.MarkFlag == Marks.TEMP && debugMark.DebugMarkValues == null)
                {
                    return false;
                }

                // Reached when the ident had a real mark or values before; dropping it back to
                // TEMP counts as a change.
                debugMark.MarkFlag = Marks.TEMP;
                debugMark.DebugMarkValues = null;

                return true;
            }

            // An ident that had no values before takes the new mark unconditionally and reports a
            // change; this also keeps IsMarkChanged from being called with a null old value array.
            if (debugMark.DebugMarkValues == null)
            {
                debugMark.MarkFlag = someDebugMark.MarkFlag;
                debugMark.DebugMarkValues = someDebugMark.DebugMarkValues;

                return true;
            }

            // For an ident that already had values, the new mark is stored only when IsMarkChanged
            // finds a difference.
            if (!IsMarkChanged(someDebugMark, debugMark))
            {
                return false;
            }

            debugMark.MarkFlag = someDebugMark.MarkFlag;
            debugMark.DebugMarkValues = someDebugMark.DebugMarkValues;

            return true;
        }

        // quick job result check
        bool IsMarkChanged(IDebugMark newMark, IDebugMark oldMark)
        {
            // Marks count as changed if the flags differ, the value counts differ, or some new
            // value has no old value equal to it in address string, output string, job type and
            // job flags.
            bool ret = false;

            if (newMark.MarkFlag != oldMark.MarkFlag)
            {
                return true;
            }

            if (newMark.DebugMarkValues.Length != oldMark.DebugMarkValues.Length)
            {
                return true;
            }

            // For each new value the inner loop stops at the first equal old value with ret false;
            // if no old value matches, ret stays true and the method returns true. Two empty
            // arrays skip the loop and return false.
            foreach (var newMarkValue in newMark.DebugMarkValues)
            {
                foreach (var oldMarkValue in oldMark.DebugMarkValues)
                {
                    if (newMarkValue.AddressString == oldMarkValue.AddressString &&
                        newMarkValue.OutputString == oldMarkValue.OutputString &&
                        newMarkValue.JobType == oldMarkValue.JobType &&
                        newMarkValue.JobFlags == oldMarkValue.JobFlags)
                    {
                        ret = false;
                        break;
                    }
                    else
                    {
                        ret = true;
                    }
                }

                // Only a new value with no matching old value ends the search early; a match just
                // moves on to the next new value.
                if (ret)
                {
                    return true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Splits the absolute bit offset into a byte and a bit; for example an offset of 83 gives
        /// byte 10 and bit 3, which is valid, while an offset of 524288 gives byte 65536, which is
        /// out of range.
        /// </summary>
        static bool IsAddressInformationInvalid(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand operand)
        {
            bool isAddressInformationInvalid = true;

            // An operand that is null or has a zero or negative bit size counts as invalid without
            // any offset check.
            if (operand != null && operand.BitSize > 0)
            {
                int absOffset = int.MinValue;
                int absBitOffset = int.MinValue;

                if (operand is ISimpleAccess)
                {
                    ISimpleAccess simpleAccess = (ISimpleAccess)operand;
                    // Truncating division and remainder keep a negative offset negative, so it
                    // fails the range test below.
                    absOffset = (int)simpleAccess.AbsOffset / 8;
                    absBitOffset = (int)simpleAccess.AbsOffset % 8;
                }
                else if (operand is IGlobalAccess)
                {
                    IGlobalAccess someGlobalAccess = (IGlobalAccess)operand;
                    absOffset = (int)someGlobalAccess.AbsOffset / 8;
                    absBitOffset = (int)someGlobalAccess.AbsOffset % 8;
                }
                else if (operand is IConstant)
                {
                    // Constant do not have address information, but we have to check them
                    absOffset = absBitOffset = 0;
                }

                // Operands that are none of the three access kinds keep both values at
                // int.MinValue and are therefore reported invalid.
                if (((absOffset >= 0) && (absOffset < 65536)) && ((absBitOffset >= 0) && (absBitOffset < 8)))
                {
                    isAddressInformationInvalid = false;
                }
            }
            return isAddressInformationInvalid;
        }

        static bool IsAddressInformationInvalid(IIdent ident)
        {
            bool isAddressInformationInvalid = true;

            // Idents that are not operands always count as having invalid address information.
            if (ident != null && ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)
            {
                isAddressInformationInvalid = IsAddressInformationInvalid((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)ident);
            }
            return isAddressInformationInvalid;
        }

        ITisDataAddress FindComplementaryTisAddress(ITisDataAddress tisAddress)
        {
            // Starts from a new address created for the device and copies every field of the
            // source, so the result differs from it only in range.
            ITisDataAddress complementaryTisAddress = new DebugDataAddress((DebugDevice)Device).TisDataAddress;

            complementaryTisAddress.Bit = tisAddress.Bit;
            complementaryTisAddress.Byte = tisAddress.Byte;
            complementaryTisAddress.Count = tisAddress.Count;
            complementaryTisAddress.PartNumberRegister = tisAddress.PartNumberRegister;
            complementaryTisAddress.Range = tisAddress.Range;
            complementaryTisAddress.Width = tisAddress.Width;

            // The ranges pair up both ways: EI and PA swap with each other, and EB and AB swap
            // with each other.
            switch (tisAddress.Range)
            {
                case TisServer.Range.EI: complementaryTisAddress.Range = TisServer.Range.PA; break;
                case TisServer.Range.EB: complementaryTisAddress.Range = TisServer.Range.AB; break;
                case TisServer.Range.PA: complementaryTisAddress.Range = TisServer.Range.EI; break;
                case TisServer.Range.AB: complementaryTisAddress.Range = TisServer.Range.EB; break;
                // Any other range has no complementary address, and GetMark then skips the second
                // lookup.
                default: return null;
            }

            return complementaryTisAddress;
        }

        /// <summary>
        /// Handles all ident changed events.
        /// </summary>
        void OnIdentsChanged(Automation.ObjectFrame.Notification.NotificationType notificationType,
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes identChangeTypes,
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IIdentChanges identChanges)
        {

            //check if identchanges is from the same identmanger or an other identmanger higher in hierarchie
            if (!(identChanges.GetSourceOfEvent() is Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager someIdentManger) || !m_IdentManagerList.ContainsKey(someIdentManger))
            {
                return;
            }

            List<IIdent> updatedIdentList = new List<IIdent>();


            // Only idents matching the change types of this event are refreshed, and each id is
            // resolved through the same manager that raised the event.
            IEnumerable<int> modifiedIdentIds = identChanges.GetChangedIdents(identChangeTypes);

            foreach (int modifiedIdentId in modifiedIdentIds)
            {
                IIdent modifiedIdent = someIdentManger.Get(modifiedIdentId);

                if (modifiedIdent != null)
                {
                    if (UpdateIdent(modifiedIdent))
                    {
                        updatedIdentList.Add(modifiedIdent);
                    }
                }
            }

            // Nothing is sent when no ident's mark actually changed, so events that only touch
            // unmarked idents stay silent.
            if (updatedIdentList.Count > 0)
            {
                //send the output of the marker job
                SendMarkJobResult(MarkJobChanges.Identifier, updatedIdentList.Count, updatedIdentList);
            }
        }

        /// <summary>
        /// Resets the marks of every storage ident in the manager and drops its notification
        /// subscription, if one was made.
        /// </summary>
        void CleanUpIdentManager(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager)
        {
            if (identManager == null)
            {
                return;
            }

            // For an uninitialized manager both the mark reset and the unsubscribe are skipped, so
            // its subscription cookie is left as it was.
            if (!identManager.IsInitialized)
            {
                return;
            }

            // Uses the same type and search mode as UpdateIdentManager, so the idents cleared here
            // are the same set that refreshes mark.
            var allIdents = identManager.GetIdentsByType(typeof(ISimaticStorage), true, IdentSearchMode.GlobChildFirstOrPara);
            foreach (IIdent ident in allIdents)
            {
                IDebugMark debugMark = ident as IDebugMark;

                if (debugMark != null)
                {
                    debugMark.MarkFlag = Marks.NONE;
                    debugMark.DebugMarkValues = null;
                }
            }

            // Only a non-null cookie means a subscription was made in AddIdentManager; the
            // notification service is looked up again to cancel it.
            if (m_IdentManagerList[(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)identManager] != null)
            {
                var notificationService = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.INotificationServiceIdent)identManager.GetService(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.INotificationServiceIdent)));
                notificationService.UnsubscribeNotification(m_IdentManagerList[(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)identManager]);
            }

        }

        #endregion

    }
    #endregion

}
