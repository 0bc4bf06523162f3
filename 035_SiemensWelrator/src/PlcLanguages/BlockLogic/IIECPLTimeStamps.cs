using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for accessing the time stamps of a block.
    /// </summary>
    [PublicUse]
    public interface IIECPLTimeStamps
    {
        /// <summary>
        /// Gets the time of the last modification.
        /// </summary>
        DateTime Modified { get; }

        /// <summary>
        /// Gets the time of the last load relevant modification.
        /// </summary>
        DateTime LoadRelevantModified { get; }

        /// <summary>
        /// Gets the time of the last code modification.
        /// </summary>
        DateTime CodeModified { get; }

        /// <summary>
        /// Gets the time of the last interface modification.
        /// </summary>
        DateTime InterfaceModified { get; }

        /// <summary>
        /// Gets the time of the last parameter modification.
        /// </summary>
        DateTime ParameterModified { get; }

        /// <summary>
        /// Gets the time of the last structure modification.
        /// </summary>
        DateTime StructureModified { get; }

        /// <summary>
        /// Gets the time of the last OMSp type modification.
        /// </summary>
        DateTime OMSpTypeModified { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the offsets are valid.
        /// </summary>
        bool OffsetsValid { get; set; }

        /// <summary>
        /// Gets the time of the last offset relevant modification.
        /// </summary>
        DateTime OffsetRelevantModified { get; }

        /// <summary>
        /// Gets or sets the time of the last download.
        /// </summary>
        DateTime LastDownload { get; set; }

        /// <summary>
        /// Gets or sets the compile time.
        /// </summary>
        DateTime CompileTime { get; set; }

        /// <summary>
        /// Gets a value indicating whether changes are locked out.
        /// </summary>
        bool IsLocked { get; }

        /// <summary>
        /// Sets the given time stamps.
        /// </summary>
        /// <param name="whichTimeStamps">The time stamps to set.</param>
        /// <param name="dateTime">The time.</param>
        /// <returns>True if set, false otherwise.</returns>
        bool Set(Timestamps whichTimeStamps, DateTime dateTime = default(DateTime));

        /// <summary>
        /// Sets the given time stamp type.
        /// </summary>
        /// <param name="whichTimeStamps">The time stamp type to set.</param>
        /// <param name="dateTime">The time.</param>
        /// <returns>True if set, false otherwise.</returns>
        bool Set(TimestampType whichTimeStamps, DateTime dateTime = default(DateTime));

        /// <summary>
        /// Sets the given time stamp of the block's online (OMS) representation.
        /// </summary>
        /// <param name="whichTimeStamp">The time stamp to set.</param>
        /// <param name="dateTime">The time.</param>
        /// <returns>True if set, false otherwise.</returns>
        bool Set(PlcLanguages.OMS.Timestamps whichTimeStamp, DateTime dateTime = default(DateTime));

        /// <summary>
        /// Copies the given time stamps from the source block.
        /// </summary>
        /// <param name="sourceBlock">The source block.</param>
        /// <param name="whichTimeStamps">The time stamps to copy.</param>
        /// <returns>True if copied, false otherwise.</returns>
        bool Copy(IIECPLObject sourceBlock, Timestamps whichTimeStamps = Timestamps.All);

        /// <summary>
        /// Locks out changes of the time stamps until disposed.
        /// </summary>
        /// <returns>The lock.</returns>
        IDisposable LockoutChanges();

        /// <summary>
        /// Suspends the lockout until disposed.
        /// </summary>
        /// <returns>The suspension.</returns>
        IDisposable SuspendLockout();
    }
}
