using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// DLC that creates protection wrappers by control id. It holds the working context only
    /// between Attach and Detach.
    /// </summary>
    internal class ProtectionWrapperFactory : IUserControlFactory, IDlc
    {
        #region private members

        /// <summary>
        /// The ids are compared exactly, and the comparison is case-sensitive.
        /// </summary>
        private const string m_ProtectionGrid = "ProtectionGrid";
        private const string s_NcmProtectionGrid = "NcmProtectionGrid";
        private IWorkingContext m_WorkingContext;
        #endregion

        #region IDlc implementation

        #region IDlc Member

        /// <summary>
        /// The dlc should be ready to use in this method. Here all needed references should be obtained.
        /// </summary>
        /// <param name="workingContext"></param>
        public bool Attach(IWorkingContext workingContext)
        {
            // Always succeeds. workingContext is stored even if it is null.
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Indicates if the dlc can be removed from the DLC list.
        /// </summary>
        public PreDetachResults CanUnload
        {
            get 
            {
                return PreDetachResults.Ok; 
            }
        }

        /// <summary>
        /// Returns the class name of the dlc. Must not be null or empty.
        /// </summary>
        public string ClassName
        {
            get
            {
                return GetType().FullName;
            }
        }

        /// <summary>
        /// Clone this dlc. Cloning is not supported, null is returned.
        /// </summary>
        /// <param name="workingContext">Working context for the dlc to clone.</param>
        /// <returns></returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // Callers must handle null, because this DLC never produces a copy.
            return null;
        }

        /// <summary>
        /// Do some last cleanup.
        /// </summary>
        public void Detach()
        {
            // After detach, WorkingContext returns null.
            m_WorkingContext = null;
        }

        /// <summary>
        /// Can be used do some local initializations. This method will be called after all dlcs
        /// have passed the attach method.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Allows the dlc to free resources before detach.
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// Return the working context that was set on attach.
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }
        #endregion

        #endregion

        #region IUserControlFactory Member

        /// <summary>
        /// Create UserControl
        /// </summary>
        /// <param name="userControlId"></param>
        /// <returns></returns>
        public object CreateUserControl( string userControlId )
        {
            // A new wrapper is created on each call, so callers own and dispose it. Unknown ids
            // return null.
            if (userControlId == m_ProtectionGrid)
            {
                return new ProtectionGridWrapper();
            }
            else if(userControlId == s_NcmProtectionGrid)
            {
                return new NcmProtectionGridWrapper();
            }
            return null;
        }

        #endregion

    }
}
