/*
 * Delegate-backed IBackgroundTask: the constructor fixes the run action, and each fluent setter
 * returns the same instance, so prepare, finish and exception handling can be chained. Each
 * interface member forwards to its stored delegate.
 */
using System;
using System.Threading;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	public class SimpleBackgroundTask : IBackgroundTask
	{
		/// <summary>
		/// run is not checked, so a null action fails only when Run invokes it.
		/// </summary>
		public SimpleBackgroundTask(Action<object, CancellationToken> run)
		{
			m_RunAction = run;
		}

		/// <summary>
		/// Until this is called, PrepareOption stays Skip, its zero value, and m_PrepareAction
		/// stays null, so Prepare would throw.
		/// </summary>
		public SimpleBackgroundTask SetPrepare(Action<object> prepare, PrepareOption prepareOption = PrepareOption.Run)
		{
			m_PrepareAction = prepare ?? throw new ArgumentNullException(nameof(prepare));
			PrepareOption = prepareOption;
			return this;
		}

		/// <summary>
		/// A null finish is allowed and makes DoFinish false.
		/// </summary>
		public SimpleBackgroundTask SetFinish(Action<object> finish)
		{
			m_FinishAction = finish;
			return this;
		}

		public SimpleBackgroundTask SetExceptionHandler(Func<object, Exception, bool> exceptionHandler)
		{
			m_ExceptionHandler = exceptionHandler;
			return this;
		}

		#region IBackgroundTask
		public PrepareOption PrepareOption { get; private set; }

		/// <summary>
		/// DoFinish is false until SetFinish gets a non-null action, and Finish would throw in that
		/// state.
		/// </summary>
		public bool DoFinish => m_FinishAction != null;

		public void Prepare(object context)
		{
			m_PrepareAction(context);
		}

		public void Run(object context, CancellationToken cancellationToken)
		{
			m_RunAction(context, cancellationToken);
		}

		public void Finish(object context)
		{
			m_FinishAction(context);
		}

		/// <summary>
		/// Without a handler, the exception counts as not handled.
		/// </summary>
		public bool HandleBackgroundException(object context, Exception exception)
		{
			return m_ExceptionHandler != null
				? m_ExceptionHandler(context, exception)
				: false;
		}
		#endregion

		Action<object> m_PrepareAction;
		readonly Action<object, CancellationToken> m_RunAction;
		Action<object> m_FinishAction;
		Func<object, Exception, bool> m_ExceptionHandler;
	}
}
