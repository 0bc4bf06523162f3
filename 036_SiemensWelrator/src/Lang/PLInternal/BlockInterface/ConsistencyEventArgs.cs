using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    /// <summary>
    /// The class containing the custom arguments for the method <see cref="IInterfaceConsistencyCheckService.CheckForInconsistencyAsync"/>
    /// </summary>
    public class ConsistencyEventArgs : EventArgs
    {
        private readonly ICoreObject m_Block;
        private readonly bool m_IsUpToDate;

        /// <summary>
        /// Constructor of <see cref="ConsistencyEventArgs"/>
        /// </summary>
        public ConsistencyEventArgs(ICoreObject block, bool isUpToDate)
        {
            // block is not checked for null.
            m_Block = block;
            m_IsUpToDate = isUpToDate;
        }
        /// <summary>
        /// Block whose data handler type in consistent
        /// </summary>
        public ICoreObject Block { get { return m_Block; } }
        /// <summary>
        /// Flag that indicates the consistency state of the referenced block
        /// </summary>
        public bool Consistency { get { return m_IsUpToDate; } }
    }

}
