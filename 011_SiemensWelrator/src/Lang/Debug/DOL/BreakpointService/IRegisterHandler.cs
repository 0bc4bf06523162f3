using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Responsible for handling of register acquisition.
    /// </summary>
    internal interface IRegisterHandler
    {
        /// <summary>
        /// Retrieves the current register values.
        /// </summary>
        /// <returns>The array of current register values.</returns>
        IDebugValue[] GetActualRegisters();

        /// <summary>
        /// Sets the register values.
        /// </summary>
        /// <param name="registers">The new register values.</param>
        void SetRegisters(IDebugValue[] registers);

        /// <summary>
        /// Actualizes the register values based on the given halt address.
        /// </summary>
        /// <param name="actualHaltAddress">The actual halt address.</param>
        void ActualizeTheRegisters(IHaltAddress actualHaltAddress);

        /// <summary>
        /// Gets the collected register value.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <returns>The collected register value.</returns>
        IDebugValue GetCollectedRegisterValue(int uid);

        /// <summary>
        /// Collects the values of the register specified by the specified breakpoint.
        /// </summary>
        /// <param name="breakpoint">The breakpoint.</param>
        void CollectRegisterValues(IBreakPoint breakpoint);

        /// <summary>
        /// Clears the collected register values.
        /// </summary>
        void ClearCollectedRegisterValues();
    }
}
