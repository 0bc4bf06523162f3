using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Token that is held while a block is updated for editing.
    /// </summary>
    [PublicUse]
    public class UpdateForEditToken : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the UpdateForEditToken class.
        /// </summary>
        protected UpdateForEditToken()
        {
        }

        /// <summary>
        /// Releases the token.
        /// </summary>
        public void Dispose()
        {
            // Subclasses release their state in Dispose(bool). SuppressFinalize skips a finalizer
            // a subclass may add. For the shared Default token, disposing does nothing, so it may
            // be disposed any number of times.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources of the token.
        /// </summary>
        /// <param name="disposing">True if called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Gets the default token that does nothing on disposal.
        /// </summary>
        public static UpdateForEditToken Default { get; } = new UpdateForEditToken();
    }
}
