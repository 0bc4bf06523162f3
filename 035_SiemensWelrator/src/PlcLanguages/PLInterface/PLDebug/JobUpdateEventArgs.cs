namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Event to determine that job is changed by othe object
    /// </summary>
    [PublicUse]
    public class JobUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobUpdateEventArgs"/> class.
        /// </summary>
        /// <param name="identification">The identity.</param>
        /// <param name="selectionOnly">if set to <c>true</c> [selection only].</param>
        /// <param name="uIds">The u ids.</param>
        protected JobUpdateEventArgs(IIdentification identification, bool selectionOnly, IEnumerable<int> uIds)
        {
            // The constructor is protected, so only derived types can create these arguments.
            this.Identification = identification;
            this.SelectionOnly = selectionOnly;
            // The sequence is stored by reference and is not copied; a lazy sequence is enumerated
            // by each reader.
            this.UIds = uIds;
        }

        /// <summary>
        /// Gets the identification of the job which has been updated.
        /// </summary>
        /// <value>
        /// The identity.
        /// </value>
        public IIdentification Identification { get; private set; }

        /// <summary>
        /// Gets the UIds.
        /// </summary>
        /// <value>
        /// The UIds.
        /// </value>
        public IEnumerable<int> UIds { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [selection changed only].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [selection changed only]; otherwise, <c>false</c>.
        /// </value>
        public bool SelectionOnly { get; private set; }
    }
}
