/*
 * Shows a cancellable progress indicator of infinite type for OPC UA work and lets callers poll
 * for cancellation. BeginProgress must run first, because m_Progress stays null until then. Each
 * IsCancelRequested query refreshes the progress text before it reads the flag.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Lang.IPI.OPC.Resources;

namespace Siemens.Welrator.Lang.IPI.OPC._ProgressSupport {
	internal class OPCUAInfiniteProgressSupport : IOPCUAProgessSupport {
		private readonly IWorkingContext m_WorkingContext;
		private IProgress m_Progress;

		public OPCUAInfiniteProgressSupport(IWorkingContext workingContext) {
			m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
		}

		public bool IsCancelRequested {
			get {
				UpdateProgress();
				return m_Progress.IsCancelRequested;
			}
		}

		private void UpdateProgress() {
			var updateParams = new UpdateParameters {
				Text = OPCUAResources.ProgressText,
			};
			m_Progress.Update(updateParams);
		}

		public void Dispose() {
			// The null-conditional call and the reset make repeated Dispose calls harmless.
			// Polling afterwards needs a new BeginProgress.
			m_Progress?.Dispose();
			m_Progress = null;
			GC.SuppressFinalize(this);
		}

		public void BeginProgress() {
			IProgressService progressService = ProgressServiceAccess.GetFromWorkingContext(m_WorkingContext);
			BeginProgressParameters progressParams = new BeginProgressParameters {
				Cancelable = true,
				Caption = OPCUAResources.ProgressCaption,
				ProgressType = ProgressType.ProgressTypeInfinite,
				Text = OPCUAResources.ProgressText,
			};

			m_Progress = progressService.BeginProgress(progressParams);
		}
	}
}
