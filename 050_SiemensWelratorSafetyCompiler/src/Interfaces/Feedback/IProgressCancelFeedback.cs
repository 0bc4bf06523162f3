using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Feedback
{
    /// <summary>
    /// Provides information about the compile progress
    /// </summary>
    internal interface IProgressCancelFeedback
    {
        /// <summary>
        /// Checks whether the user has canceled the compile for the given CPU and ends the compile
        /// if so.
        /// </summary>
        void CheckUserCanceledCompile(IUnspecificCpu unspecificCpu);
    }
}
