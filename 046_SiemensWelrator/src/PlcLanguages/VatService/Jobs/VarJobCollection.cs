using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    /// <summary>
    /// Holds the jobs of one watch table, keyed by job type, trigger and execution mode, plus at
    /// most one offline force job that is kept apart from that list.
    /// </summary>
    internal class VarJobCollection
    {
        private readonly IVarTable m_VarTable;
        private readonly List<VarJob> m_Jobs;
        private VarOfflineForceJob m_VarOfflineForceJob;

        internal IVarTable Table
        {
            get { return m_VarTable; }
        }

        public VarJobCollection(IVarTable table)
        {
            m_VarTable = table;
            m_Jobs = new List<VarJob>();
        }

        /// <summary>
        /// this method returns the found single job.  If none were found, then returns null.
        /// If multiple jobs were found, and exception is thrown.
        /// </summary>
        /// <param name="jobType">The job type.</param>
        /// <param name="varTrigger">VariableTrigger for this job. Can be null, and only variable request jobs apply.
        /// For all other jobs, this parameter is ignored.</param>
        /// <param name="execMode">The desired execution mode.</param>
        /// <returns>VarJob if found, else null.</returns>
        internal VarJob FindJob(VatJob jobType, IVarTrigger varTrigger, ExecutionMode execMode)
        {
            // SingleOrDefault throws InvalidOperationException if more than one job matches, so
            // the collection must never hold two jobs with the same type, trigger and execution
            // mode; AddJob keeps that rule. Trigger is compared by reference, so a null trigger
            // only matches jobs whose trigger is also null.
            return m_Jobs.SingleOrDefault(job => job.VarJobType == jobType && job.Trigger == varTrigger && job.VarJobExecutionMode == execMode);
        }

        /// <summary>
        /// This returns all jobs of a given type and running state.
        /// </summary>
        /// <param name="jobType">The job type to search for.</param>
        /// <param name="isJobRunning">The desired running state to filter jobs.</param>
        /// <returns>List of IVarJob.  If none are found, then an empty list.</returns>
        public List<IVarJob> FindJobs(VatJob jobType, bool isJobRunning)
        {
            // The jobs are cast to IVarJob and copied into a new list; changing that list does not
            // change the collection.
            return m_Jobs.Where(job => job.VarJobType == jobType && job.IsJobRunning == isJobRunning).Cast<IVarJob>().ToList();
        }

        /// <summary>
        /// Add given job to collection.  If job exists already, then throw VatServiceException.
        /// </summary>
        /// <param name="item">VarJob to be added.</param>
        public void AddJob(VarJob item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // The duplicate check runs before the add so that FindJob can never meet two matches
            // later. A duplicate with a null trigger is reported with "none" in place of the
            // trigger name.
            if (FindJob(item.VarJobType, item.Trigger, item.VarJobExecutionMode) != null)
                throw new VatServiceException("The job " + item.VarJobType.ToString() + "with the trigger " + (item.Trigger != null ? item.Trigger.Name : "none") + "already exists on " + item.VatDevice.DeviceString + ".");
            m_Jobs.Add(item);
        }

        /// <summary>
        /// Removes a job.  Only removes a job that was found in this collection.
        /// </summary>
        public void RemoveJob(VarJob item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            if (m_Jobs != null)
                m_Jobs.Remove(item);
        }

        /// <summary>
        /// This retrieves all jobs with the given type and ExecutionModeFilter.
        /// </summary>
        /// <param name="jobType">The type of job to search for.</param>
        /// <param name="execModeFilter">The execution mode filter applied.</param>
        /// <returns>An enumerable of zero or more jobs that satisfy the given jobType and execution mode filter.</returns>
        internal IEnumerable<VarJob> GetJobs(VatJob jobType, ExecutionModeFilter execModeFilter)
        {
            if (execModeFilter == null)
                throw new ArgumentNullException("execModeFilter");
            // ToList takes a snapshot, so callers may add or remove jobs while walking the result
            // without breaking the enumeration.
            return m_Jobs.Where(job => (job.VarJobType == jobType) && execModeFilter.Contains(job.VarJobExecutionMode)).ToList();
        }

        /// <summary>
        /// Return a reference to the offline force job.
        /// </summary>
        public VarOfflineForceJob GetOfflineForceJob()
        {
            return m_VarOfflineForceJob;
        }

        /// <summary>
        /// Sets the offline force job for this collection.
        /// </summary>
        public void SetOfflineForceJob(VarOfflineForceJob item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            //if the m_VarOfflineForceJob is not null, then throw an error.
            if (m_VarOfflineForceJob != null)
                throw new VatServiceException("The offline force job " + item.VarJobType.ToString() + "already exists on " + item.VatDevice.DeviceString + ".");
            m_VarOfflineForceJob = item;
        }

        /// <summary>
        /// Removes the offline force job from this collection only if it is a match.
        /// </summary>
        public void RemoveOfflineForceJob(VarOfflineForceJob item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // Only the same instance, compared by reference, clears the slot; any other job is
            // ignored without an error.
            if (m_VarOfflineForceJob == item)
                m_VarOfflineForceJob = null;
        }
    }
}
