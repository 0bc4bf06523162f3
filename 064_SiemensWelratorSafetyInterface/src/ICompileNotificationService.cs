using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Compile notifications
    /// </summary>
    public interface ICompileNotificationService
    {
        /// <summary>
        /// Raised for every failsafe block compile at the beginning
        /// </summary>
        event EventHandler<FailsafeCompileEventArgs> CompileStarted;

        /// <summary>
        /// Raised for every failsafe block compile at the end
        /// </summary>
        event EventHandler<FailsafeCompileEventArgs> CompileFinished;
    }
}
