namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents the arguments provided with a <see cref="PLDebugInterface.UpdateRegister"/> event.
    /// </summary>
    [PublicUse]
    public class UpdateRegisterEventArgs : EventArgs
    {
        /// <summary>
        /// Register values 0 .. 9; ACCU1 .. ACCU4.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Issue 1610388")]
        public IDebugValue[] RegisterDebugValues;
    }
}
