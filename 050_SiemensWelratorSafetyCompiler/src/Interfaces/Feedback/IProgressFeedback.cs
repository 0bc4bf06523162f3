using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Feedback
{
    /// <summary>
    /// Provides a message containing programm progress information
    /// </summary>
    internal interface IProgressFeedback: ICompileFeedback, ITiaFeedback, IProgressCancelFeedback
    {
        /// <summary>
        /// Reports a progress message to the user interface.
        /// </summary>
        void UpdateProgress(string message);
    }
}
