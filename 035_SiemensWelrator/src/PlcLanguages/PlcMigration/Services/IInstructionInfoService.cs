using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// This service provides a method to get the instruction info at a 
    /// specified migration location.
    /// </summary>
    [PublicUse]
    public interface IInstructionInfoService
    {
        /// <summary>
        /// Gets the instruction info at a specified migration location.
        /// </summary>
        /// <param name="migrationLocation">The migration location.</param>
        /// <returns>The requested instruction info.</returns>
        IInstructionInfo GetInstructionInfo(IMigrationLocation migrationLocation);
    }
}
