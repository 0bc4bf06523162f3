namespace Siemens.Welrator.PlcLanguages.TisServer {

    using System;

    /// <summary>
    /// Interface to the TiS Server TiS_CDevice object.
    /// </summary>
    public interface ITisDevice : IDisposable {

        /// <summary>
        /// Gets the protection level.
        /// </summary>
        /// <value>The protection level.</value>
        Legitimation ProtectionLevel { get; }

        /// <summary>
        /// Creates the job object.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="callback">Callback function that receives the result.</param>
        /// <returns>The job object.</returns>
        ITisJob CreateJob(TisJobType type, TisResultHandler callback);

        /// <summary>
        /// Gets the break data.
        /// </summary>
        /// <returns>The break data object.</returns>
        ITisBreakData GetBreakData();

        /// <summary>
        /// Gets the limitation (time slice).
        /// </summary>
        /// <param name="limitation">The limitation.</param>
        /// <param name="time">The time.</param>
        TisResult GetLimitation(out bool limitation, out int time);

        /// <summary>
        /// Sets the limitation (time slice).
        /// </summary>
        /// <param name="limitation">The limitation.</param>
        /// <param name="time">The time.</param>
        TisResult SetLimitation(bool limitation, int time);

        /// <summary>
        /// Gets the condition (Stop/Run...).
        /// </summary>
        /// <returns>The condition.</returns>
        Condition GetCondition();

        /// <summary>
        /// Reads the device capabilities.
        /// </summary>
        /// <param name="callback">Callback that receives notification.</param>
        TisResult ReadCapabilities(TisResultHandler callback);
    }
}
