using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Serves the compiler/programming language with certain monitoring related objects.
    /// </summary>
    /// <remarks>
    /// Will not be available during PLCSim Standalone compiles.
    /// </remarks>
    public interface IMonitoringContext
    {
        /// <summary>
        /// Gets the debug unit supplier for the given compile unit.
        /// <para>
        /// The IDebugUnitSupplier is stateful, do not use it in more than one compilation.
        /// </para>
        /// </summary>
        IDebugUnitSupplier GetDebugUnitSupplier(ICompileUnit compileUnit);

        /// <summary>
        /// Returns if this event supports monitoring or not.
        /// </summary>
        bool SupportsMonitoring(ICompileUnit compileUnit);

        /// <summary>
        /// Releases a debug unit supplier.
        /// </summary>
        void ReleaseDebugUnitSupplier(IDebugUnitSupplier debugUnitSupplier);

        /// <summary>
        /// Gets the structure monitoring supplier.
        /// </summary>
        IStructureMonitoringSupplier GetStructureMonitoringSupplier();
    }
}
