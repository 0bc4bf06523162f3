/*
 * Collects child debug jobs under one state job and hands their underlying TIS jobs to this job's
 * TIS state job. Children appended before a TIS job exists are only kept in the list, and FillJob
 * forwards the whole list later.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System.Collections.Generic;

    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.TisServer;
    using OMSp_core_managed;  

    public class DebugStateJob : DebugJob
                                , IDebugStateJob
    {
        private List<DebugJob> m_JobList;

        public DebugStateJob()
        {
            
        }

        protected override void Dispose(bool disposing)
        {
                base.Dispose (disposing);
        }

        // **************************************************************************
        //  IDebugStateJob Members
        // **************************************************************************
        bool IDebugStateJob.AppendJob(IDebugJob job)
        {
            // The list is created on the first append, so FillJob treats a null list as having no
            // children.
            if (m_JobList == null)
            {
                m_JobList = new List<DebugJob>();
            }

            DebugJob djob = job as DebugJob;
            // If the TIS job already exists, the child's TIS job is forwarded right away;
            // otherwise only FillJob can forward it.
            if (TisJob != null)
            {
                (TisJob as ITisStateJob).AppendJob(djob.TisJob);
            }
            m_JobList.Add(job as DebugJob);
            return true;
        }

        internal override string FillJob()
        {
            // Without a TIS job nothing can receive the children, so an error string is returned;
            // null means success.
            if (TisJob == null)
            {
                return "BL_INT_ERROR";
            }
            if (m_JobList == null)
            {
                return null;
            }
            foreach (DebugJob job in m_JobList)
            {
                (TisJob as ITisStateJob).AppendJob(job.TisJob);
            }
            return null;
        }
    }
}
