using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Announces newly created failsafe blocks.
    /// </summary>
    public interface IFailsafeBlockListener
    {
        #region Public Events

        /// <summary>
        ///     Occurs when [fail safe block created].
        /// </summary>
        event EventHandler<BlockListenerEventArgs> FailsafeBlockCreated;

        #endregion
    }
}
