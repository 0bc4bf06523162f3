using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Defines a feedback backup/restore process.
    /// </summary>
    public partial class FeedbackBlocklogic
    {
        /// <summary>
        /// Gets the WorkingContext.
        /// </summary>
        public IWorkingContext WorkingContext { get; private set; }

        /// <inheritdoc />
        public string ClassName { get { return null; } }

        /// <summary>
        /// Stores the working context.
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        public bool Attach(IWorkingContext workingContext)
        {
            // Only stores the context; Attach always reports success.
            WorkingContext = workingContext;
            return true;
        }
        /// <summary>
        /// Is not used.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <inheritdoc />
        public PreDetachResults PreDetach(bool canCloseQuery)
        {
            // Always allows detaching, whatever the value of canCloseQuery.
            return PreDetachResults.Ok;
        }

        /// <summary>
        /// Is not used.
        /// </summary>
        public void Detach()
        {
        }

        /// <summary>
        /// FR services are not sharable.
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // Returns null because this service is not shared between working contexts.
            return null;
        }
    }
}
