namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System;

    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.TisServer;

    /// <summary>
    /// Reads the stacks of the PLC through the stack job of the test and commissioning server. The priority class and
    /// element asked for are kept here until the server's job exists (it is made once the device is online) and are
    /// handed to it when the job is filled. Each stack list read is a new list over the server's list; a list is
    /// null while there is no server job.
    /// </summary>
    public class DebugStackJob : DebugJob, IDebugStackJob
    {
        private uint m_PriorityClassNumber;
        private uint m_ElementNumber;

        public DebugStackJob()
            : base()
        {
        }

        public uint PriorityClassNumber
        {
            get { return m_PriorityClassNumber; }
            set
            {
                m_PriorityClassNumber = value;
                if (TisJob is ITisStackJob tisStackJob)
                {
                    tisStackJob.PriorityClassNumber = value;
                }
            }
        }

        public uint ElementNumber
        {
            get { return m_ElementNumber; }
            set
            {
                m_ElementNumber = value;
                if (TisJob is ITisStackJob tisStackJob)
                {
                    tisStackJob.ElementNumber = value;
                }
            }
        }

        public IDebugStackList GetUStackElementList()
        {
            return CreateStackList(job => job.GetUStackElementList());
        }

        public IDebugStackList GetBStackElementList()
        {
            return CreateStackList(job => job.GetBStackElementList());
        }

        public IDebugStackList GetCStackElementList()
        {
            return CreateStackList(job => job.GetCStackElementList());
        }

        public IDebugStackList GetLStackElementList()
        {
            return CreateStackList(job => job.GetLStackElementList());
        }

        public IDebugStackList GetPriorityClassList()
        {
            return CreateStackList(job => job.GetPriorityClassList());
        }

        public IDebugStackList GetStartInfoList()
        {
            return CreateStackList(job => job.GetStartInfoList());
        }

        internal override string FillJob()
        {
            // Without a server job there is nothing to hand the numbers to.
            if (!(TisJob is ITisStackJob tisStackJob))
            {
                return "BL_INT_ERROR";
            }
            tisStackJob.PriorityClassNumber = m_PriorityClassNumber;
            tisStackJob.ElementNumber = m_ElementNumber;
            return null;
        }

        private IDebugStackList CreateStackList(Func<ITisStackJob, ITisStackList> getList)
        {
            ITisStackList tisStackList = TisJob is ITisStackJob tisStackJob ? getList(tisStackJob) : null;
            if (tisStackList == null)
            {
                return null;
            }
            var stackList = new DebugStackList();
            stackList.Init(Device as DebugDevice, tisStackList);
            return stackList;
        }
    }
}
