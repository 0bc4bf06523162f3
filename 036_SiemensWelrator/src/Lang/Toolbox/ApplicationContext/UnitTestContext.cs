using System;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    /// <summary>
    /// A simple class that provides a minimal infrastructure to detect whether we are running tests
    /// </summary>
    public class UnitTestContext : IDisposable
    {
        /// <summary>
        /// None must stay first so that the zero default of the static field reads as not running.
        /// </summary>
        protected enum Mode : byte
        {
            None,
            UnitTest,
            MockedUnitTest,
        }

        /// <summary>
        /// This static member is not run time const and can be configured by unit tests
        /// </summary>
        static Mode s_Current;

        /// <summary>
        /// Gets current context.
        /// </summary>
        protected static Mode Current => s_Current;

        /// <summary>
        /// Returns true if a unit test is running
        /// </summary>
        public static bool IsRunning => s_Current != Mode.None;

        protected UnitTestContext(Mode mode)
        {
            // The mode is process-wide rather than per thread. The last constructed context wins
            // on every thread.
            s_Current = mode;
        }

        public UnitTestContext() : this(Mode.UnitTest)
        {
            
        }

        /// <summary>
        /// Default implemented implementation unregistering the context if required.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Resets straight to None, not to any mode that was active before this context was
                // created.
                s_Current = Mode.None;
            }
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Temporarily reset unit test mode (set <see cref="IsRunning" /> to false) unless <paramref name="reset" /> flag is false
        /// <para>
        /// When not running in unit test, this method simply returns the stateless object <see cref="OnDispose.DoNothing" />
        /// </para>
        /// </summary>
        public static IDisposable ResetTemporarily(bool reset = true)
        {
            if (IsRunning && reset)
            {
                // The exact mode is captured, so MockedUnitTest comes back after the reset rather
                // than plain UnitTest.
                var current = s_Current;
                s_Current = Mode.None;
                return OnDispose.Invoke(() => s_Current = current);
            }

            // With reset false or no test running, nothing is changed and there is nothing to
            // restore.
            return OnDispose.DoNothing();
        }
    }
}
