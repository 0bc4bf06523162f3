using System;
using System.Linq;

using Siemens.Automation.Basics;

using Siemens.Welrator.Lang.VatService.Helpers.Timer;

using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    /// <summary>
    /// class to manager start and stop of jobs used for monitoring mode and monitor cyclic
    /// </summary>
    internal class VarMonitorJobExecutionManager:IDisposable
    {
        /// <summary>
        /// time interval to retry debug manager management
        /// </summary>
        static int s_TimerInterval = 500; // ms.

        /// <summary>
        /// reference to var table
        /// </summary>
        VarTableInterfaceImplementation m_VarTable;

        /// <summary>
        /// delayed start restart of MonitorJob
        /// </summary>
        ISynchronizedSingleshotTimer m_RestartMonitorJobsTimer = null;

        /// <summary>
        /// flag waiting for end of io value read or io force in order to restart monitor jobs
        /// </summary>
        private bool m_WaitForBusinessLogicOperationToFinishBeforeRestart = false;

        /// <summary>
        /// flag waiting for all stop of monitor  job in order to restart monitor jobs
        /// </summary>
        private bool m_WaitForJobRemoveOperationToFinishBeforeRestart = false;

        /// <summary>
        /// handler for job result
        /// </summary>
        private JobResultHandler m_VarMonitorJobResultAsync = null;

        /// <summary>
        /// flag for installing Monitor Jobs
        /// </summary>
        private bool m_IsInstallingMonitorJobs = false;

        /// <summary>
        /// mointor opt level change counter
        /// </summary>
        private int m_IsChangingMonOptLevelCounter = 0;
        
        /// <summary>
        /// number of monitor job installed events expected
        /// </summary>
        private int m_NumberMonitorJobsInstalledEventExpected = 0;        

        /// <summary>
        /// number of monitor job installed event received
        /// we can count the number of boolean coulters, but here are errors suspected which need a more complex loggic to resolve the situation
        /// </summary>
        private int m_NumberMonitorJobsInstalledEventReceived = 0;               

        /// <summary>
        /// number of monitor job removed events expected
        /// </summary>
        private int m_NumberMonitorJobsRemovedEventExpected = 0;
               

        /// <summary>
        /// number of monitor job removed event received
        /// we can count the number of boolean coulters, but here are errors suspected which need a more complex loggic to resolve the situation
        /// </summary>
        private int m_NumberMonitorJobsRemovedEventReceived = 0;                     

        /// <summary>
        /// flag restart of monitor jobs already in progress
        /// </summary>
        private bool m_IsRestartingMonitorJobs = false;
        
        #region Properties
        /// <summary>
        /// flag waiting for end of io value read or io force in order to restart monitor jobs
        /// </summary>
        private bool WaitForBusinessLogicOperationToFinishBeforeRestart
        {
            get { return m_WaitForBusinessLogicOperationToFinishBeforeRestart;} 
            set { m_WaitForBusinessLogicOperationToFinishBeforeRestart = value;}
        }

        /// <summary>
        /// flag waiting for all stop of monitor  job in order to restart monitor jobs
        /// </summary>
        private bool WaitForJobRemoveOperationToFinishBeforeRestart
        {
            get { return m_WaitForJobRemoveOperationToFinishBeforeRestart; } 
            set { m_WaitForJobRemoveOperationToFinishBeforeRestart = value;}
        }


        /// <summary>
        /// flag for installing Monitor Jobs
        /// </summary>
        private bool IsInstallingMonitorJobs
        {
            get { return m_IsInstallingMonitorJobs; } 
            set { m_IsInstallingMonitorJobs = value;}
        }

        /// <summary>
        /// default is changing is false
        /// </summary>
        internal bool IsChangingMonOptLevel
        { 
            // Counter, not a flag, so overlapping opt level changes nest. Example: two Init calls
            // and one Confirm leave the counter at 1, and the property stays true.
            get { return m_IsChangingMonOptLevelCounter > 0;}
        }


        /// <summary>
        /// flag that restart of monitor jobs is already in progress
        /// </summary>
        public bool IsRestartingMonitorJobs
        {
            get { return m_IsRestartingMonitorJobs; }
        }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Internal contructor of monitor job objet
        /// </summary>
        internal VarMonitorJobExecutionManager(VarTableInterfaceImplementation table)
        {
            // The constructor subscribes to the var table's result event. Until Dispose removes
            // the handler, the var table keeps this object alive.
            m_VarTable = table;

            //sign to result event
            SignInMonitorJobResultEvents();
        }
        #endregion Constructor

        #region Internal methods
        /// <summary>
        /// called each time a VAT is removed from the compiled program
        /// </summary>
        internal void InitiateRestartOfRunningMonitorJobs()
        {
            if(m_VarTable == null)
            {
                return;
            }
            // Requests made while not online are dropped, not deferred. No timer is started.
            if (m_VarTable.Device.Device.ConnectionState != ConnectionState.Online)
            {
                return;
            }
            bool isMonitoredSomewhere = false;
            // While jobs are installing, jobs are being removed, or an opt level change is open,
            // the restart is deferred. The timer retries every s_TimerInterval ms, and its tick
            // calls back here once all flags are clear.
            if (IsInstallingMonitorJobs == true || WaitForJobRemoveOperationToFinishBeforeRestart == true
                || IsChangingMonOptLevel == true)
            {
                //still waiting for something to finish                
                InitiateTimer();
            }
            else
            {
                //is monitoring somwhere
                //only if have monitoring or cyclic mode enaled
                if (m_VarTable.IsMonitoring == true)
                {
                    isMonitoredSomewhere = true;
                }
                else if (m_VarTable.MonitorCyclicIsActiv == true)
                {
                    isMonitoredSomewhere = true;
                }

                if (isMonitoredSomewhere == true)
                {
                    if (WaitForJobRemoveOperationToFinishBeforeRestart == false)
                    {
                        //trigger removing of jobs
                        m_IsRestartingMonitorJobs = true;
                        // Marked as restarting before stopping, so the next tick that finds all
                        // flags clear goes to RestartMonitorJobs instead of stopping again.
                        m_VarTable.StopJobs(Siemens.Welrator.Lang.Model.Debugging.VatJob.All);
                    }
                    else
                    {
                        WaitForBusinessLogicOperationToFinishBeforeRestart = true;
                    }
                    //start timer for try until removing was started
                    InitiateTimer();
                }
            }            
        }

        /// <summary>
        /// confirm restart of monitor jobs
        /// </summary>
        internal void ConfirmRestartOfMonitorJobs()
        {
            // The tick restarts jobs only after this flag is false, so every business-logic wait
            // needs this confirmation.
            WaitForBusinessLogicOperationToFinishBeforeRestart = false;
        }

        /// <summary>
        /// clalled after installation of monitor job triggered
        /// </summary>
        /// <param name="numberOfJobsToInstall"></param>
        internal void StartJobInstallation(int numberOfJobsToInstall)
        {
            m_NumberMonitorJobsInstalledEventExpected = numberOfJobsToInstall;
            // With zero or a negative count no result events will come to clear the flag, so it is
            // cleared at once. The given count is still stored as expected.
            if (m_NumberMonitorJobsInstalledEventExpected > 0)
            {
                //wait now for result events
                IsInstallingMonitorJobs = true;
            }
            else
            {
                IsInstallingMonitorJobs = false;
            }
        }

        /// <summary>
        /// called after removing of monitor job triggert
        /// </summary>
        /// <param name="numberOfJobsToStop"></param>
        internal void StartJobRemoving(int numberOfJobsToStop)
        {
            m_NumberMonitorJobsRemovedEventExpected = numberOfJobsToStop;

            // Same rule as for installation: with nothing to stop there is no removal wait.
            if (m_NumberMonitorJobsRemovedEventExpected > 0)
            {
                //wait for monitor jobs to stop
                WaitForJobRemoveOperationToFinishBeforeRestart = true;
            }
            else
            {
                WaitForJobRemoveOperationToFinishBeforeRestart = false;
            }
        }

        /// <summary>
        /// returns true if install of monitor jobs was successfull
        /// </summary>
        /// <returns></returns>
        internal bool AllMonitorJobsInstalled()
        {
            bool success = false;
            // Also true when nothing was expected (0 == 0) and after a completed install, since
            // completion resets both counters to 0.
            if (m_NumberMonitorJobsInstalledEventReceived == m_NumberMonitorJobsInstalledEventExpected)
            {                
                success = true;
            }            
            return success;
        }

        /// <summary>
        /// returns true if removing of monitor jobs was successfull
        /// </summary>
        /// <returns></returns>
        internal bool AllMonitorJobsRemoved()
        {
            bool success = false;
            if (m_NumberMonitorJobsRemovedEventReceived == m_NumberMonitorJobsRemovedEventExpected)
            {                
                success = true;
            }

            return success;
        }

        /// <summary>
        /// reset all monitor job counters
        /// </summary>
        internal void ResetMonitorJobCounters()
        {
            m_NumberMonitorJobsInstalledEventExpected = 0;
            m_NumberMonitorJobsInstalledEventReceived = 0;
            m_NumberMonitorJobsRemovedEventExpected = 0;
            m_NumberMonitorJobsRemovedEventReceived = 0;
            // Only the removal wait is cleared here. The installing, business-logic and opt level
            // state keep their values.
            m_WaitForJobRemoveOperationToFinishBeforeRestart = false;
                         
            //remove waiting time
            if (m_RestartMonitorJobsTimer != null)
            {
                // The pending timer is released but not stopped. Its later tick no longer matches
                // m_RestartMonitorJobsTimer and is ignored.
                m_RestartMonitorJobsTimer = null;
            }

            //enable monitor button
            if (m_VarTable.VarTableView != null)
            {
                m_VarTable.VarTableView.EnableMonitorButton();
            }
            
            // Enable StateList for enableWaitTime
            ((ISwitchStateNotify)m_VarTable.Monitor).Enabled();
        }
        #endregion Internal methods

        #region IDisposable Members

        /// <summary>
        /// Dispose of the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected Dispose implementation.
        /// </summary>
        private void Dispose(bool cleanManagedResources)
        {
            if (cleanManagedResources == true)
            {
                //remove timer
                if(m_RestartMonitorJobsTimer != null)
                {
                    // Stopped before the reference is dropped so no tick arrives after disposal.
                    m_RestartMonitorJobsTimer.Stop();
                    m_RestartMonitorJobsTimer = null;
                }

                //sing out result events
                SignOutMonitorJobResutEvents();

                //ensure all is set to default
                m_NumberMonitorJobsRemovedEventExpected = 0;                
                m_NumberMonitorJobsRemovedEventReceived = 0;                
                m_NumberMonitorJobsInstalledEventExpected = 0;                
                m_NumberMonitorJobsInstalledEventReceived = 0;                
                m_WaitForBusinessLogicOperationToFinishBeforeRestart = false;
                m_WaitForJobRemoveOperationToFinishBeforeRestart = false;
                m_IsInstallingMonitorJobs = false;   
                m_IsChangingMonOptLevelCounter = 0;

                // Cleared last, because SignOutMonitorJobResutEvents above returns early when
                // m_VarTable is null.
                m_VarTable = null;
                m_VarMonitorJobResultAsync = null;

                
            }
        }
        #endregion
    

        #region Methodes
        /// <summary>
        /// initiates the start of a timer if not already started
        /// </summary>
        private void InitiateTimer()
        {
            if(m_VarTable == null)
            {
                return;
            }
            // One timer is reused. The Tick handler is attached only when the timer is created, so
            // Start on an existing timer only restarts the delay and does not add another handler.
            if (m_RestartMonitorJobsTimer == null)
            {
                m_RestartMonitorJobsTimer = m_VarTable.Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                m_RestartMonitorJobsTimer.Tick += TimerEventRestartMonitorJobs;
                m_RestartMonitorJobsTimer.Start(s_TimerInterval);
            }
            else
            {
                m_RestartMonitorJobsTimer.Start(s_TimerInterval);
            }
            
        }

        /// <summary>
        /// called after time out time of timer was reached
        /// </summary>
        private void TimerEventRestartMonitorJobs(ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
        {
            if (synchronizedSingleshotTimer == null)
            {
                return;
            }

            if(m_VarTable == null)
            {
                // After Dispose m_VarTable is null. A late tick from the current timer unhooks and
                // stops it; any other timer is just stopped.
                if(m_RestartMonitorJobsTimer != null && synchronizedSingleshotTimer == m_RestartMonitorJobsTimer)
                {
                    m_RestartMonitorJobsTimer.Tick -= TimerEventRestartMonitorJobs;
                    m_RestartMonitorJobsTimer.Stop();
                    m_RestartMonitorJobsTimer = null;
                }
                else
                {
                    // Also covers the timer released in Dispose, whose Tick handler is still
                    // attached.
                    synchronizedSingleshotTimer.Stop();
                }
                return;
            }

            //check for jobs to be removed
            if (synchronizedSingleshotTimer == m_RestartMonitorJobsTimer)
            {
                //try restart of monitor jobs
                if (IsInstallingMonitorJobs == false && IsChangingMonOptLevel == false 
                    && WaitForBusinessLogicOperationToFinishBeforeRestart == false 
                    && WaitForJobRemoveOperationToFinishBeforeRestart == false)
                {   
                    // Reached only for the timer currently held. Ticks from a timer whose
                    // reference was dropped, for example by ResetMonitorJobCounters, fall through
                    // and do nothing.
                    m_RestartMonitorJobsTimer.Stop();
                    m_RestartMonitorJobsTimer = null;                    
                    // Two-phase cycle driven by the timer. If monitoring is on and no restart is
                    // running yet, this tick starts the stop phase. Otherwise the stop phase is
                    // over (removals confirmed, all flags clear) and RestartMonitorJobs starts the
                    // jobs again.
                    if (m_VarTable.IsMonitoring == true && IsRestartingMonitorJobs == false)
                    {
                        InitiateRestartOfRunningMonitorJobs();
                    }
                    else
                    {                    
                        RestartMonitorJobs();
                    }
                }
                else
                {
                    //still waiting for end of blocking operation
                    m_RestartMonitorJobsTimer.Start(s_TimerInterval);
                }
            }
        }

        /// <summary>
        /// cancels a restart of monitor jobs in progress
        /// </summary>
        internal void SetRestartingCancelled()
        {
            if (m_IsRestartingMonitorJobs)
            {
                // The cancel stays recorded until RestartMonitorJobs runs. This covers either
                // order of the stop confirmations and the timer tick. Outside a running restart
                // this call does nothing.
                RestartingCancelled = true;
                m_IsRestartingMonitorJobs = false;
            }
        }

        // Set by the VarMonitorJobExecutionManager if someone requests a cancel. Required as two async
        // behaviour's are invoked, and we don't know which one finishes first.
        private bool RestartingCancelled { get; set; }

        /// <summary>
        /// restart monitor jobs
        /// </summary>
        private void RestartMonitorJobs()
        {
            if ((m_VarTable.IsMonitoring == true || m_VarTable.MonitorCyclicIsActiv == true) && RestartingCancelled == false)
            {                
                // Jobs are started again only while monitoring or cyclic monitoring is active.
                // Otherwise the restart ends with the jobs left stopped.
                m_VarTable.StartJobs(Siemens.Welrator.Lang.Model.Debugging.VatJob.All, m_VarTable.MonitorWaitTime);
            }
            m_IsRestartingMonitorJobs = false;
            // Both flags are cleared whether or not jobs were started, so a cancel only affects
            // one restart.
            RestartingCancelled = false;
        }
        #endregion Methods

        #region Events
        /// <summary>
        /// sign in to MonitorJob result Events
        /// </summary>
        private void SignInMonitorJobResultEvents()
        {
            if(m_VarTable == null)
            {
                return;
            }

            //sign in to result event to asychronously check installed state
            if (m_VarMonitorJobResultAsync == null)
            {
                // The delegate is created once and kept, so SignOutMonitorJobResutEvents removes
                // the same instance that was added.
                m_VarMonitorJobResultAsync = new JobResultHandler(OnVarMonitorJobResult);
            }
            m_VarTable.MonitorJobResultEvent += m_VarMonitorJobResultAsync;
            
        }

        /// <summary>
        /// sign out of MonitorJob result events
        /// </summary>
        private void SignOutMonitorJobResutEvents()
        {
            if(m_VarTable == null)
            {
                return;
            }

            if (m_VarMonitorJobResultAsync != null)
            {
                m_VarTable.MonitorJobResultEvent -= m_VarMonitorJobResultAsync;
                m_VarMonitorJobResultAsync = null;
            }
        }

        /// <summary>
        /// Called by a VarMonitorJob when the job has changed its state from Installing to something
        /// else (i.e. Installed or Error).
        /// </summary>
        /// <param name="resultObject">VarMonitor Job object reporting result event.</param>
        /// <param name="resultArgs">Result arguments holding the result code.</param>
        private void OnVarMonitorJobResult(object resultObject, JobResultArgs resultArgs)
        {
            if (resultObject == null || resultArgs == null)
            {
                return;
            }
            // Results arriving while the var table is disposing or disposed are ignored, and no
            // counters change.
            if (m_VarTable == null || m_VarTable.IsDisposed || m_VarTable.IsDisposing)
            {
                return;
            }

            // A sender that is not a VarMonitorJob becomes null here. Read and Installed results
            // from it are then ignored, but Removed and Error results are still counted.
            VarMonitorJob job = resultObject as VarMonitorJob;

            switch (resultArgs.Result)
            {
                case JobResult.Read:
                    OnJobRead(job);
                    break;
                case JobResult.Installed:
                    OnJobInstalled(job);
                    break;
                case JobResult.Removed:
                    OnJobRemoved();
                    break;
                case JobResult.Error:
                    OnJobError();
                    break;
                case JobResult.Stopped:
                case JobResult.Invalid:
                    break;
            }
        }

        /// <summary>
        /// called after a monitor job is installed
        /// </summary>
        private void OnJobInstalled(VarMonitorJob job)
        {
            if (job == null)
            {
                return;
            }
            if (IsInstallingMonitorJobs == true && m_NumberMonitorJobsInstalledEventExpected > 0)
            {
                //single shot jobs are reported altough not started, abort also at expected single shot job
                //at first skip reported jobs which are not started at installation, old style lamps need this omitting
                if (job.Trigger.Name != PreDefinedTrigger._FirstExecLoop.ToString())
                {
                    m_NumberMonitorJobsInstalledEventReceived++;

                    //all installed
                    if (m_NumberMonitorJobsInstalledEventReceived >= m_NumberMonitorJobsInstalledEventExpected)
                    {
                        m_NumberMonitorJobsInstalledEventReceived = 0;
                        m_NumberMonitorJobsInstalledEventExpected = 0;
                        IsInstallingMonitorJobs = false;
                        //enable monitor button
                        if (m_VarTable.VarTableView != null)
                        {
                            m_VarTable.VarTableView.EnableMonitorButton();
                        }

                        //enable enablewait time
                        ((ISwitchStateNotify)m_VarTable.Monitor).Enabled();
                    }

                }
            }
        }

        /// <summary>
        /// called after a monitor job was read
        /// </summary>
        private void OnJobRead(VarMonitorJob job)
        {
            if (job == null)
            {
                return;
            }
            if (WaitForJobRemoveOperationToFinishBeforeRestart == true)
            {
                // While waiting for removal, only reads from non-single-shot jobs in Cyclic or
                // Slotted trigger mode count as removal confirmations. All other reads are
                // ignored.
                if(job.DebugTriggerMode == TriggerMode.Cyclic || job.DebugTriggerMode == TriggerMode.Slotted)
                {
                    //all jobs are stopped
                    if (job.SingleShot == false)
                    {
                        m_NumberMonitorJobsRemovedEventReceived++;

                        //all removed
                        if (m_NumberMonitorJobsRemovedEventReceived >= m_NumberMonitorJobsRemovedEventExpected)
                        {
                            m_NumberMonitorJobsRemovedEventReceived = 0;
                            m_NumberMonitorJobsRemovedEventExpected = 0;
                            WaitForJobRemoveOperationToFinishBeforeRestart = false;
                            //enable monitor button
                            if (m_VarTable.VarTableView != null)
                            {
                                m_VarTable.VarTableView.EnableMonitorButton();
                            }

                            //enable enablewait time
                            ((ISwitchStateNotify)m_VarTable.Monitor).Enabled();
                        }
                    }
                }                
            }
        }


        /// <summary>
        /// called after removing a job
        /// </summary>
        private void OnJobRemoved()
        {            
                // Removal confirmations count only while a removal wait is active. Removed events
                // outside that phase change nothing.
                if (WaitForJobRemoveOperationToFinishBeforeRestart == true)
                {
                    m_NumberMonitorJobsRemovedEventReceived++;

                    //all removed
                    if (m_NumberMonitorJobsRemovedEventReceived >= m_NumberMonitorJobsRemovedEventExpected)
                    {
                        m_NumberMonitorJobsRemovedEventReceived = 0;
                        m_NumberMonitorJobsRemovedEventExpected = 0;
                        WaitForJobRemoveOperationToFinishBeforeRestart = false;
                        //enable monitor button
                        if (m_VarTable.VarTableView != null)
                        {
                            m_VarTable.VarTableView.EnableMonitorButton();
                        }

                        //enable enablewait time
                        ((ISwitchStateNotify)m_VarTable.Monitor).Enabled();
                    }
                }            
        }

        /// <summary>
        /// called after a job reported an error
        /// </summary>
        private void OnJobError()
        {
            // An error counts toward installation when installing is active, and toward removal
            // otherwise. It is never counted for both phases at once.
            if (IsInstallingMonitorJobs == true)
            {
                m_NumberMonitorJobsInstalledEventReceived++;

                //all installed
                if (m_NumberMonitorJobsInstalledEventReceived >= m_NumberMonitorJobsInstalledEventExpected)
                {
                    m_NumberMonitorJobsInstalledEventReceived = 0;
                    m_NumberMonitorJobsInstalledEventExpected = 0;
                    //enable monitor button
                    if (m_VarTable.VarTableView != null)
                    {
                        m_VarTable.VarTableView.EnableMonitorButton();
                    }

                    //enable enablewait time
                    ((ISwitchStateNotify)m_VarTable.Monitor).Enabled();
                    IsInstallingMonitorJobs = false;
                }
            }
            else if (WaitForJobRemoveOperationToFinishBeforeRestart == true)
            {
                m_NumberMonitorJobsRemovedEventReceived++;
                //all removed
                if (m_NumberMonitorJobsRemovedEventReceived >= m_NumberMonitorJobsRemovedEventExpected)
                {
                    m_NumberMonitorJobsRemovedEventReceived = 0;
                    m_NumberMonitorJobsRemovedEventExpected = 0;
                    WaitForJobRemoveOperationToFinishBeforeRestart = false;
                    //enable monitor button
                    if (m_VarTable.VarTableView != null)
                    {
                        m_VarTable.VarTableView.EnableMonitorButton();
                    }

                    //enable enablewait time
                    ((ISwitchStateNotify)m_VarTable.Monitor).Enabled();
                }
            }
        }

        /// <summary>
        /// Each call must be paired with ConfirmRestartOfMonitorJobsOnMonOptLevelChange, or
        /// restarts stay deferred.
        /// </summary>
        internal void InitRestartOfMonitorJobsAfterMonOptLevelChange()
        {
            m_IsChangingMonOptLevelCounter++;
        }

        internal void ConfirmRestartOfMonitorJobsOnMonOptLevelChange()
        {
            // The counter never goes below zero. Extra confirmations are ignored.
            if(m_IsChangingMonOptLevelCounter > 0)
            {
                m_IsChangingMonOptLevelCounter--;
            }
            else if (m_IsChangingMonOptLevelCounter < 0)
            {
                m_IsChangingMonOptLevelCounter = 0;
            }
            // Only re-arms a restart timer that is already pending. No new restart cycle is
            // started from here.
            if(IsChangingMonOptLevel == false && m_RestartMonitorJobsTimer != null)
            {
                InitiateTimer();
            }
            
        }
        #endregion Events
    }
}
