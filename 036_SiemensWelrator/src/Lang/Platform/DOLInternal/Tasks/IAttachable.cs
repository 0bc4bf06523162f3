using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
    /// <summary>
    /// Provide the attaching and detaching actions.
    /// </summary>
    /// <typeparam name="T">
    /// Context type.
    /// </typeparam>
    public interface IAttachable<in T>
    {
        /// <summary>
        /// Attach by the provided context and working context.
        /// </summary>
        /// <param name="workingContext">
        /// Target working context.
        /// </param>
        /// <param name="context">
        /// Attaching context.
        /// </param>
        void Attach(IWorkingContext workingContext, T context);

        /// <summary>
        /// Detach by the provided context.
        /// </summary>
        /// <param name="context">
        /// Detaching context.
        /// </param>
        void Detach(T context);
    }
}
