namespace Siemens.Welrator.PlcLanguages.TisServer {

    using System;

    /// <summary>
    /// Interface to the TiS Server trigger object.
    /// Corresponds to the TiS_IBreakPointDevice c++ class.
    /// </summary>
    public interface ITisClassicTrigger : ITisTrigger, IDisposable {

        /// <summary>
        /// Gets the block's DB number.
        /// Throws not supported exception if no block DB is available.
        /// </summary>
        /// <value>The block's DB number.</value>
        int BlockDB { get; }

        /// <summary>
        /// Sets the block's DB number.
        /// </summary>
        /// <param name="number">The block's DB number.</param>
        TisResult SetBlockDB(int number);

        /// <summary>
        /// Gets the instance DB number.
        /// Throws not supported exception if no instance DB is available.
        /// </summary>
        /// <value>The instance DB number.</value>
        int InstanceDB { get; }

        /// <summary>
        /// Sets the instance DB number.
        /// </summary>
        /// <param name="number">The instance DB number.</param>
        TisResult SetInstanceDB(int number);

        /// <summary>
        /// Gets the first entry of the call path.
        /// </summary>
        /// <returns>The call path quality.</returns>
        CallPathQuality FirstCallPathEntry();

        /// <summary>
        /// Gets the next call path entry.
        /// </summary>
        /// <returns>The code address or null if called past end position.</returns>
        ITisCodeAddress NextCallPathEntry();

        /// <summary>
        /// Creates the call path.
        /// </summary>
        /// <param name="qualitiy">The qualitiy.</param>
        TisResult CreateCallPath(CallPathQuality qualitiy);

        /// <summary>
        /// Appends the code address to the call path.
        /// </summary>
        /// <param name="codeAddress">The code address.</param>
        TisResult AppendCallPathEntry(ITisCodeAddress codeAddress);
    }
}
