/*
 * Wraps one infinite IProgress and forwards its two texts to it. Each UpdateProgressText call
 * sends an update at once, since no step change exists to carry the texts. Cancellation is read
 * from the wrapped progress. Dispose disposes that progress only once, and text updates throw
 * afterwards.
 */
using System;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.Lang.Infrastructure.DOL
{
    internal class SplInfiniteProgressConsumer : ISplInfiniteProgressConsumer
    {
        private readonly IProgress m_Progress;
        private bool m_Disposed;
        public bool IsCanceled => m_Progress.IsCancelRequested;
        private string m_CoreText = string.Empty;
        private string m_ProgressText = string.Empty;

        public SplInfiniteProgressConsumer(IProgress progress)
        {
            if (progress == null)
            {
				throw new ArgumentNullException(nameof(progress));
			}
            m_Progress = progress;
        }

        public void UpdateProgressText(string coreText, string progressText)
        {
            ThrowIfDisposed();
            // A null argument keeps the previous text, so passing null for one part changes only
            // the other. Both stored texts are sent again in each update.
            if (coreText != null)
            {
                m_CoreText = coreText;
            }

            if (progressText != null)
            {
                m_ProgressText = progressText;
            }
            
            UpdateProgress();
        }

        private void UpdateProgress()
        {
            UpdateParameters updateParameters = new UpdateParameters
            {
                Text = m_CoreText, 
                DetailedText = m_ProgressText
            };
            m_Progress.Update(updateParameters);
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
                // The flag is set first, so a repeated Dispose does nothing and later updates
                // throw ObjectDisposedException.
                m_Disposed = true;
                m_Progress.Dispose();
            }
        }
    }
}
