using Siemens.Automation.Basics;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;

namespace Siemens.Welrator.Safety.Core.Migration
{
    /// <summary>
    /// Abstraction to retrieve the migration finalizer context for in processing and post processing
    /// </summary>
    internal interface IMigrationFinalizerBlFactory
    {
        /// <summary>
        /// Method which should return the finalizer context for in processing steps in the migration process
        /// </summary>
        /// <returns>The provided in processing context</returns>
        IMigrationFinalizerInProcessingContext CreateInProcessingContext();
    }
}
