using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// This service has to be implemented by all involved languages to support plc migration.
    /// </summary>
    [PublicUse]
    public interface IForeignLanguageSupport
    {
        /// <summary>
        /// Prepares foreign block during plc migration.
        /// </summary>
        /// <param name="plusBlock">The target block.</param>
        /// <param name="migrationServices">The migration services.</param>
        void PrepareMigration(IBlock plusBlock, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Gets a modifier to change absolute access operands into symbolic ones and vice versa.
        /// </summary>
        /// <param name="language">The programming language.</param>
        /// <param name="migrationServices">Services to support plc migration.</param>
        /// <returns>Access modifier instance.</returns>
        IAccessModifier GetAccessModifier(ProgrammingLanguage language, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Creates instance dbs for call instructions in a foreign block, if needed.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="migrationServices">Services to support plc migration.</param>
        /// <returns>True if instance dbs is implemented by foreign block side and no additional sclb code is needed, false otherwise.</returns>
        bool CreateInstanceDbs(IBlock block, VelvoTroMigrationServices migrationServices);
    }
}
