using System.Threading;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
    /// <summary>
    /// Interface which must be implemented by background processing tasks.
    /// </summary>
    /// <typeparam name="T"> generic parameter for passing a context object </typeparam>
    public interface ITaskBackgroundProcessing<in T>
    {
        /// <summary>
        /// This method must be called in a secondary background thread.
        /// It should regulary check for a set cancellation flag.
        /// </summary>
        /// <param name="context"> context reference</param>
        /// <param name="cancellationToken"> cancellation flag </param>
        void Do(T context, CancellationToken cancellationToken);
    }
}
