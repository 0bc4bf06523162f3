/*
 * Wraps one finite IProgress and reports a step count and two texts to it. Setting Step clamps the
 * value to at most the total, rejects values below 1, and sends texts and step together in one
 * update. UpdateProgressText only stores the texts, so they appear with the next step change.
 * Dispose moves the bar to the final step if it is behind, then disposes the wrapped progress;
 * after that, setters throw.
 */
using System;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.Lang.Infrastructure.DOL
{
	internal class SplFiniteProgressConsumer : ISplFiniteProgressConsumer 
	{
		private readonly IProgress m_Progress;
		private readonly int m_Steps;
		/// <summary>
		/// Stays 0 until the first set, because the setter never stores a value below 1.
		/// </summary>
		private int m_CurrentStep;
		private bool m_Disposed;
		public bool IsCanceled => m_Progress.IsCancelRequested;
		private string m_CoreText = string.Empty;
		private string m_ProgressText = string.Empty;

		public SplFiniteProgressConsumer(IProgress progress, int steps)
		{
			if (progress == null)
			{
				throw new ArgumentNullException(nameof(progress));
			}

			m_Progress = progress;
			m_Steps = steps;
		}

		public int Step
		{
			get
			{
				return m_CurrentStep;
			}

			set
			{
				ThrowIfDisposed();
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException(nameof(value), value, "The step value needs to be greater then 0");
				}

				// Values above the total are clamped: with 5 steps, setting 7 stores 5.
				if (m_Steps < value)
				{
					m_CurrentStep = m_Steps;
				}
				else
				{
					m_CurrentStep = value;
				}

				UpdateProgress();
			}
		}

		public void IncreaseProgressCount()
		{
			// Goes through the Step setter, so the clamp, the disposed check and the update all
			// apply; at the last step, further calls keep it there.
			Step = m_CurrentStep + 1;
		}

		private void UpdateProgress()
		{
			UpdateParameters updateParameters = new UpdateParameters
			{
				Text = m_CoreText,
				DetailedText = m_ProgressText,
				Step = m_CurrentStep
			};
			m_Progress.Update(updateParameters);
		}

		public void UpdateProgressText(string coreText, string progressText)
		{
			ThrowIfDisposed();
			if (coreText != null)
			{
				m_CoreText = coreText;
			}

			if (progressText != null)
			{
				m_ProgressText = progressText;
			}
		}

		private void ThrowIfDisposed()
		{
			if (m_Disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		public void Dispose()
		{
			if (!m_Disposed)
			{
				// Runs before m_Disposed is set, because the Step setter would otherwise throw
				// ObjectDisposedException.
				if (m_CurrentStep < m_Steps)
				{
					// To prevent missing steps on the progress bar, set the count to the finished value.
					Step = m_Steps;
				}

				m_Disposed = true;
				m_Progress.Dispose();
			}
		}
	}
}
