/*
 * Holds at most one captured exception so Throw can rethrow it later with its original stack
 * trace; Throw does nothing if none was caught.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    public class ExceptionCollector
    {
        private ExceptionDispatchInfo m_ExceptionDispatchInfo;

        public void Catch(Exception ex)
        {
            if (m_ExceptionDispatchInfo != null)
            {
                // A second capture is refused rather than replacing the first.
                throw new InvalidOperationException("An exception has already been caught.");
            }

            m_ExceptionDispatchInfo = ExceptionDispatchInfo.Capture(ex);
        }

        public void Throw()
        {
            m_ExceptionDispatchInfo?.Throw();
        }
    }
}
