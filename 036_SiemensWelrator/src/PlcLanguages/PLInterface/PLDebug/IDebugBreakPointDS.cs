#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using System.Collections.Generic;

    /// <summary>
    /// This interface is used to solve breakspoints in the data space.
    /// </summary>
    public interface IDebugBreakPointSupplier
    {
        /// <summary>
        /// Get the SAC for the specified breakpoint and the statement length.
        /// </summary>
        /// <param name="statementLength">returns the length of the statement</param>
        /// <returns>returns true if the SAC could be found</returns>
        bool GetSacFromId(int netId, int uId, out long sac, out int statementLength);

        /// <summary>
        /// Get the breakpoint identifier for the specified SAC.
        /// </summary>
        /// <returns>returns true if the SAC could be found</returns>
        bool GetIdFromSac(long sac, out int netId, out int uId);

        /// <summary>
        /// Calculates the next breakpoint address.
        /// </summary>
        /// <param name="sac">The current address where the breakpoint is attempted to be set.</param>
        /// <param name="includedAddress">If this is true the 'sac' is checked as well, else only the
        /// following sacs are checked.</param>
        /// <param name="stepInto">If this flag is true the next block start address is returned.
        /// The 'sac' parameter has to be an address that can contain a breakpoint.</param>
        /// <param name="isVisible">is true if the location carries to sac.</param>
        /// <param name="triggerAfterAddress">indicates whether the trigger comes after the returned sac</param>
        /// <returns>true if a next breakpoint address could be found; else false.</returns>
        bool CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible,
            out bool triggerAfterAddress, out long nextBreakPointSac, out int statementLength, out int netId, out int uId);
    }

    /// <summary>
    /// Supplies the line debug information for a SAC in the data space.
    /// </summary>
    public interface IDebugBreakPointDebugInfoSupplier
    {
        /// <summary>
        /// Return the debug information from the specified SAC as array. The array contains the line
        /// of the statement at the given position.
        /// </summary>
        /// <returns>returns true if the debug information could be returned.</returns>
        bool GetDebugInformationFromSac(long sac, out Dictionary<int, byte> debugInformation);
    }

    /// <summary>
    /// This interface is used to solve breakspoints in ControlUnits and allows to install
    /// breakpoints.
    /// </summary>
    public interface IDebugUnitBreakPointSupplier
    {
        /// <summary>
        /// Get the SAC for the specified breakpoint and the statement length.
        /// </summary>
        /// <param name="statementLength">returns the length of the statement</param>
        /// <param name="useBreakpointBeforeExecution">returns true if the breakpoint shall be taken
        /// before instead after the execution of the statement.</param>
        /// <returns>returns true if the SAC could be found</returns>
        bool GetSacFromId(int uId, out long sac, out int statementLength, out bool useBreakpointBeforeExecution);

        /// <summary>
        /// Get the breakpoint identifier for the specified SAC.
        /// </summary>
        /// <returns>returns true if the SAC could be found</returns>
        bool GetIdFromSac(long sac, out int uId);

        /// <summary>
        /// Calculates the next breakpoint address.
        /// </summary>
        /// <param name="sac">The current address where the breakpoint is attempted to be set.</param>
        /// <param name="includedAddress">If this is true the 'sac' is checked as well, else only the
        /// following sacs are checked.</param>
        /// <param name="stepInto">If this flag is true the next block start address is returned.
        /// The 'sac' parameter has to be an address that can contain a breakpoint.</param>
        /// <param name="isVisible">is true if the location carries to sac.</param>
        /// <param name="useBreakpointBeforeExecution">returns true if the breakpoint shall be taken
        /// before instead after the execution of the statement.</param>
        /// <returns>FoundSAC.Valid if a next breakpoint address could be found; FoundSAC.Invalid if it's
        /// the wrong address; FoundSAC.UseBreakPointAfterThisNet if the breakpoint could not found,
        /// but use breakpoint after the return address.. if there is one.</returns>
        FoundSAC CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible,
            out long nextBreakPointSac, out int statementLength, out int uId,
            out bool useBreakpointBeforeExecution);
    }

    /// <summary>
    /// Supplies the line debug information for a SAC in control units.
    /// </summary>
    public interface IDebugUnitBreakPointDebugInfoSupplier
    {
        /// <summary>
        /// Return the debug information from the specified SAC as array. The array contains the line
        /// of the statement at the given position.
        /// </summary>
        /// <returns>returns true if the debug information could be returned.</returns>
        bool GetDebugInformationFromSac(long sac, out Dictionary<int, byte> debugInformation);
    }
}
