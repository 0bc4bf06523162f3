/*
 * Keeps debug marks of idents in step with a continuously running mark-handling job on the online
 * device. The constructor creates the job, registers the ident manager with it and installs it if
 * needed. The job's asynchronous results are forwarded as MarkStatesChanged when mark states
 * changed, and an abort result tears the job down. ResetMarkData clears the access-path, execution
 * and breakpoint marks of every ident locally and reports the idents it changed.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Methods for handling mark job.
    /// </summary>
    internal sealed class MarkJobHandling : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MarkJobHandling" /> class.
        /// </summary>
        public MarkJobHandling(OnlineManagerBase onlineManager, IIdentManagerExternal identManager)
        {
            m_IdentManager = identManager;
            // The cast requires the created job to be an IDebugMarkJob. A null job leaves the
            // instance without one, so no results arrive and DisposeMarkJob does nothing.
            m_MarkJob = (IDebugMarkJob)onlineManager.Device.CreateJob(JobType.MarkHandlingContinously);
            if (m_MarkJob == null)
            {
                return;
            }

            m_MarkJob.JobResultAsync += MarkJob_JobResultAsync;
            m_MarkJob.AddIdentManager(m_IdentManager);
            // Install is skipped when the job already reports the Installed flag.
            if (m_MarkJob.JobState.HasFlag(JobState.Installed) == false)
            {
                m_MarkJob.Install();
            }
        }

        public event EventHandler<MarkStatesEventArgs> MarkStatesChanged;

        public bool IsDisposed
        {
            get { return m_Disposed; }
        }

        /// <summary>
        /// Called, when connection is terminated.
        /// </summary>
        public void ResetMarkData()
        {
            var changedIdents = new List<IIdent>();

            // Walks all idents of type IIdent from the ident manager and keeps only those that
            // implement IDebugMark.
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(IIdent), true, default(IdentSearchMode)))
            {
                var iDebugMark = ident as IDebugMark;
                // Only idents that carry at least one of the three marks are changed, e.g.
                // Execution plus another mark leaves just the other mark and lists the ident.
                if ((iDebugMark != null) && ((iDebugMark.MarkFlag & (Marks.AccessPath | Marks.Execution | Marks.Breakpoint)) != 0))
                {
                    changedIdents.Add(ident);
                    iDebugMark.MarkFlag &= ~(Marks.AccessPath | Marks.Execution | Marks.Breakpoint);
                }
            }

            // The event is raised even when no ident changed, with an empty list.
            OnMarkStatesChanged(changedIdents);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing after the first.
            if (m_Disposed)
            {
                return;
            }

            DisposeMarkJob();

            m_Disposed = true;
        }

        private void OnMarkStatesChanged(List<IIdent> idents)
        {
            if (this.MarkStatesChanged != null)
            {
                this.MarkStatesChanged(this, new MarkStatesEventArgs(idents));
            }
        }

        private void MarkJob_JobResultAsync(object sender, JobResultArgs args)
        {
            switch (args.Result)
            {
                case JobResult.DataChanged:
                    {
                        var marksResult = (MarkJobResultArgs)args;
                        // Other kinds of data change are not forwarded.
                        if (marksResult.MarkJobChanges.HasAnyFlag(MarkJobChanges.MarkState))
                        {
                            OnMarkStatesChanged(marksResult.Idents);
                        }

                        break;
                    }

                case JobResult.MarkJobAborted:
                    {
                        // The job is torn down, but m_Disposed stays false, so IsDisposed still
                        // reports false until Dispose is called.
                        DisposeMarkJob();
                        break;
                    }
            }
        }

        private void DisposeMarkJob()
        {
            if (m_MarkJob == null)
            {
                return;
            }

            // Unsubscribing comes first so no more results reach this instance during teardown.
            // Setting the field to null turns later calls, from an abort or from Dispose, into
            // no-ops.
            m_MarkJob.JobResultAsync -= MarkJob_JobResultAsync;
            m_MarkJob.RemoveIdentManager(m_IdentManager);
            m_MarkJob.Remove();
            m_MarkJob.Dispose();
            m_MarkJob = null;
        }

        private readonly IIdentManagerExternal m_IdentManager;
        private IDebugMarkJob m_MarkJob;

        private bool m_Disposed;
    }
}
