using Siemens.Automation.Basics;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.Migration
{
    /// <summary>
    /// Abstraction needed for the MigrationDispatcher to perform a in processing step
    /// </summary>
    internal interface IMigrationFinalizerInProcessingContext
    {
        /// <summary>
        /// Method to initialize the migration context in processing finalizer
        /// </summary>
        /// <param name="workingContext">The working context to perform safety operations on the next migration service</param>
        void Initialize(IPrimaryProjectManager workingContext);

        /// <summary>
        /// Indicator if the current opened project is based on project context or not
        /// </summary>
        /// <remarks>Will be set true if the working context is null!</remarks>
        bool IsProjectContext { get; }

        /// <summary>
        /// Helperclass for supporting your finalizer-services with needed required data and saving capabilities.
        /// </summary>
        IFailsafeEngineHelper FailsafeEngineHelper { get; }

        /// <summary>
        /// Service to calculate single names of failsafe blocks dependant on changed version numbers.
        /// </summary>
        IDefaultBlocknameService DefaultBlocknameService { get; }

        /// <summary>
        /// If we migrate an online PLC, the low level bounding projects is located in the <see cref="Siemens.Automation.ObjectFrame.ICoreContext"/>
        /// </summary>
        Automation.ObjectFrame.ICoreContext ProjectContext { get; }

        /// <summary>
        /// Indicates whether or not the FailsafeEngineHelper reference is available and ready to use
        /// </summary>
        bool HasFailsafeEngineHelper { get; }

        /// <summary>
        /// Workingcontext to perform safety operations during the 
        /// </summary>
        IWorkingContext WorkingContext { get; }

        /// <summary>
        /// Indicates whether or not the WorkingContext reference is available and ready to use
        /// </summary>
        bool HasWorkingContext { get; }
    }
}
