namespace Siemens.Welrator.PlcLanguages.TisServer {

    using System;

    /// <summary>
    /// Interface to the TiS Server continue job object.
    /// Corresponds to the TiS_CContinueJob c++ class.
    /// </summary>
    public interface ITisContinueJob : ITisJob, IDisposable {

        /// <summary>
        /// Gets the enable outputs.
        /// </summary>
        /// <value>The enable outputs.</value>
        /// <remarks>Not supported in C Api.</remarks>
        EnableOutput EnableOutputs { get; set; }
    }
}
