/*
 * Base for download strategies, holding the working context that subclasses pass on, for example
 * to the audit logger.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Hwcn.Itf;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// base class for strategies
    /// </summary>
    public abstract class Strategy
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        internal IWorkingContext m_WorkingContext;

        protected Strategy()
        {
        }
        protected Strategy( IWorkingContext workingContext )
        {
            m_WorkingContext = workingContext;
        }
    }
}
