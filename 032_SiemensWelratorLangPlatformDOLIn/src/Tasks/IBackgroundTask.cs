using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	public interface IBackgroundTask
	{
		/// <summary>
		/// Skip means the scheduler does not call Prepare at all.
		/// </summary>
		PrepareOption PrepareOption { get; }
		/// <summary>
		/// Tells the scheduler whether to call Finish at all.
		/// </summary>
		bool DoFinish { get; }

		/// <summary>
		/// Before adding the Background Task to the scheduler and the actual background execution,
		/// this gives the option to prepare the task on the main thread.
		/// </summary>
		/// <param name="context">The context provided by the SP to the scheduler.</param>
		void Prepare(object context);

		/// <summary>
		/// Execution of the actual background task.
		/// </summary>
		/// <remarks>
		/// This is the only method of the BackgroundTask called on the background thread.
		/// All other methods are called on the main thread!
		/// </remarks>
		/// <param name="context"> The context provided by the SP to the scheduler.</param>
		/// <param name="cancellationToken"> A cancellation token which can be used in case the execution should be cancelled.</param>
		void Run(object context, CancellationToken cancellationToken=default);

		/// <summary>
		/// Cleans up after the background task has been executed. This is only called on the main thread,
		/// if the finish is not null.
		/// </summary>
		/// <param name="context">The context provided by the SP to the scheduler.</param>
		void Finish(object context);

		/// <summary>
		/// Handles an exception of the background thread.
		/// </summary>
		/// <param name="context">The context provided by the SP to the scheduler.</param>
		/// <param name="exception"> The exception which occurred.</param>
		/// <returns>Whether the exception was handled.</returns>
		bool HandleBackgroundException(object context, Exception exception);
	}
}
