namespace Siemens.Welrator.PlcLanguages.TisServer {

    using System;

    /// <summary>
    /// Interface to the TiS Server classic job object.
    /// Corresponds to the TiS_CClassicJob c++ class.
    /// </summary>
    public interface ITisClassicJob : ITisJob, IDisposable {

        /// <summary>
        /// Gets the OAM error.
        /// </summary>
        /// <value>The OAM error.</value>
        int OamError { get; }
    }
}
