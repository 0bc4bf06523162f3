/*
 * Runs the DoWork handler on a thread-pool thread once per call. It then raises RunWorkerCompleted
 * on that same thread, passing the result, any caught exception and the cancel flag. A volatile
 * busy flag rejects a new run until the whole sequence has finished.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online {
	/// <summary>
	/// Provides the functionality of the <see cref="BackgroundWorker"/> class.
	/// </summary>
	internal class TargetCacheBackgroundWorker : ITargetCacheBackgroundWorker {
		private volatile bool m_IsBusy;

		public TargetCacheBackgroundWorker() {
			m_IsBusy = false;
		}

		#region ITargetCacheBackgroundWorker Members

		public bool IsBusy {
			get { return m_IsBusy; }
		}

		public bool WorkerSupportsCancellation { get; set; }

		public event DoWorkEventHandler DoWork;

		public event RunWorkerCompletedEventHandler RunWorkerCompleted;

		public void RunWorkerAsync(object argument) {
			if (IsBusy) {
				throw new InvalidOperationException("Background worker is still busy");
			}

			m_IsBusy = true;
			// The busy flag clears only after RunWorkerCompleted returns, so a completion handler
			// that restarts the worker gets the busy exception.
			ThreadPool.QueueUserWorkItem(
				state => {
					try {
						Exception error = null;
						bool canceled = false;
						object result = null;

						// An exception thrown by DoWork is passed to RunWorkerCompleted as its
						// Error rather than escaping the pool thread.
						try {
							var doWork = DoWork;
							if (doWork != null) {
								var args = new DoWorkEventArgs(state);
								doWork(this, args);
								result = args.Result;
								if (args.Cancel) {
									canceled = true;
								}
							}
						} catch (Exception e) {
							error = e;
						}

						var runWorkerCompleted = RunWorkerCompleted;
						if (runWorkerCompleted != null) {
							var args = new RunWorkerCompletedEventArgs(result, error, canceled);
							runWorkerCompleted(this, args);
						}
					} finally {
						m_IsBusy = false;
					}
				},
				argument);
		}

		#endregion

		#region IDisposable members

		public void Dispose() {
		}

		#endregion
	}
}
