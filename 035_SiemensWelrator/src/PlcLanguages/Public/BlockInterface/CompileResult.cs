namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System.Collections.Generic;
    using Automation.ObjectFrame;

    using PublicUse = Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUseAttribute;

    /// <summary>
    /// Class for returning the result of a compile operation.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("CompileResult: messages={Messages.Count}")]
    [PublicUse]
    public sealed class CompileResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompileResult"/> class.
        /// </summary>
        /// <param name="errors">The errors.</param>
        public CompileResult(ICompileMessageCollection errors)
        {
            // Stores the collection reference as given; null is accepted and handled by HasErrors.
            this.Messages = errors;
        }

        #region Create compile results

        /// <summary>
        /// Resets the results.
        /// </summary>
        internal void ResetResults()
        {
            // Clears the generated binaries so that stale output from a previous compile cannot be
            // read. Messages and OMSpTypeInfoDownloadKeys are left untouched.
            this.AsSSB = null;
            this.OMSp = null;

            this.ClassicDataBlob = null;
            this.RetainDataBlob = null;
            this.VolatileDataBlob = null;
        }

        #endregion


        #region properties

        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <value>
        /// The messages.
        /// </value>
        public ICompileMessageCollection Messages { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors { get { return this.Messages != null && this.Messages.HasErrors; } }

        /// <summary>
        /// Gets the SSB.
        /// </summary>
        /// <value>
        /// The SSB.
        /// </value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser1 Source:CompileResult.cs Reason:byte[] required by client")]
        public byte[] AsSSB { get; internal set; }

        /// <summary>
        /// Gets the OMSp.
        /// </summary>
        /// <value>
        /// The OMSp.
        /// </value>
        public List<byte[]> OMSp { get; internal set; }

        /// <summary>
        /// Gets the COA blob
        /// </summary>
        public Siemens.Automation.ObjectFrame.CoreBlob ClassicDataBlob { get; internal set; }

        /// <summary>
        /// Gets the CODB blob
        /// </summary>
        public Siemens.Automation.ObjectFrame.CoreBlob RetainDataBlob { get; internal set; }

        /// <summary>
        /// Gets the NCOB blob.
        /// </summary>
        public Siemens.Automation.ObjectFrame.CoreBlob VolatileDataBlob { get; internal set; }

        /// <summary>
        /// Gets the OMSp download keys.
        /// </summary>
        /// <value>
        /// The OMSp type info download keys.
        /// </value>
        public string OMSpTypeInfoDownloadKeys { get; internal set; }

        /// <summary>
        /// Gets or sets the storage locker object.
        /// </summary>
        /// <value>
        /// The storage locker.
        /// </value>
        internal object StorageLocker { get; set; }

        #endregion
    }
}
