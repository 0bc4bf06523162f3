using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo
{
    /// <summary>
    /// Provider of n individual structure member values of one struct or array.
    /// </summary>
    public interface IStructureMonitoringSupplier
    {
        /// <summary>
        /// Returns if the structure member may be monitored, meets preconditions.
        /// </summary>
        /// <param name="compileUnitId">Code block UID.</param>
        /// <param name="elementId">Struct or array member UID.</param>
        /// <returns>
        /// True if structure member monitoring is activated in the build environment. E.g. it is not allowed in non-optimized code.
        /// Designed to exclude non-optimized memory block, FC library compiled with 831 compilers.
        /// </returns>
        bool CanBeMonitored(int compileUnitId, int elementId);

        /// <summary>
        /// Appends structure member job to a composite job for one structure. 
        /// </summary>
        /// <param name="job">Composite base address and offsets job combines structure member properties.</param>
        /// <param name="member">Selected member object.</param>
        /// <param name="structureMemberValue">Interpreter of 1-n struct member values.</param>
        /// <returns>Job execution result.</returns>
        AppendJobResult AppendJob(IDebugWatchJob job, StructureMember member, out IStructureMemberValue structureMemberValue);
    }
}
