using System;
using Siemens.Automation.Utilities.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.TextLad;
using Siemens.Welrator.Lang.FLD.TextLad;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate {
    /// <summary>
    /// Exception raised while updating a network.
    /// </summary>
    [Serializable]
    class NetUpdateException : NetException {
        /// <summary>
        /// Initializes a new instance of NetUpdateException with a descriptive error message,
        /// passed unchanged to the NetException base; no inner exception is recorded, so the cause
        /// chain starts here.
        /// </summary>
        public NetUpdateException(string message) : base(message) {
        }
        /// <summary>
        /// Initializes a new instance of NetUpdateException
        /// </summary>
        public NetUpdateException() {
        }

        /// <summary>
        /// Initializes a new instance of NetUpdateException
        /// </summary>
        /// <param name="message">A descriptive error message.</param>
        /// <param name="innerException">The inner exception that has occured.</param>
        public NetUpdateException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
