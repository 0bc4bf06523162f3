using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PlcMigration
{
    /// <summary>
    /// Represents a special adaption service which should be used during the Plc migration.
    /// </summary>
    public interface VelvoTroMigrationLanguageAdaption
    {
        /// <summary>
        /// Gets the list of the programming languages which can be adapt by this service.
        /// </summary>
        IEnumerable<ProgrammingLanguage> ResponsibleLanguages { get; }

        /// <summary>
        /// Gets a service object of the specified service type.
        /// </summary>
        /// <typeparam name="TService">The service type</typeparam>
        /// <returns>Service object of the specified type</returns>
        TService GetOptionalService<TService>() where TService : class;
        
        /// <summary>
        /// Initializes the plc specific parameters for the migration
        /// </summary>
        /// <param name="migrationServices">Migration related services.</param>
        /// <param name="targetPlc">The target Plc.</param>
        void SetupMigration(VelvoTroMigrationServices migrationServices, ICoreObject targetPlc);

        /// <summary>
        /// Creates the Access modifier which should be used during the handling of the block elements.
        /// </summary>
        /// <param name="plusBlock">The block which should be symbolized.</param>
        /// <param name="migrationServices">Migration related services.</param>
        void PrepareMigration(IBlock plusBlock, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Restores all current respectively outdated symbols.
        /// </summary>
        /// <param name="plusBlock">The block which should be symbolized.</param>
        /// <param name="migrationServices">Migration related services.</param>
        /// <param name="sourceProgrammBlocksFolder">provides a reference to the folder of PLC blocks of the original PLC, which contains the block.</param>
        void Symbolize(IBlock plusBlock, VelvoTroMigrationServices migrationServices, ICoreObject sourceProgrammBlocksFolder);

        /// <summary>
        /// Converts the plc specific symbols (absolute or assembler specific symbols) respectively the tag symbols into absolute access.
        /// </summary>
        /// <param name="plusBlock">The block which should be converted.</param>
        /// <param name="migrationServices">Migration related services.</param>
        void Desymbolize(IBlock plusBlock, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Workaround instruction adaption after symbolize or desymbolize of block if target Plc supports new interface
        /// </summary>
        /// <param name="plusBlock">The block which should be converted.</param>
        /// <param name="migrationServices">Migration related services.</param>
        /// <returns>If true elements of the passed block had been adapted.</returns>
        bool AdaptInstructions(IBlock plusBlock, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Workaround language adaptions after language changes of block if target Plc supports new language
        /// </summary>
        /// <param name="plusBlock">The block which should be converted.</param>
        /// <param name="migrationServices">Migration related services.</param>
        /// <returns>If true elements of the passed block had been adapted.</returns>
        bool AdaptLanguageChanges(IBlock plusBlock, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Workaround language adaptions after language changes of block if target Plc supports new language
        /// </summary>
        /// <param name="plusBlocks">The blocks which should be converted.</param>
        /// <param name="migrationServices">Migration related services.</param>
        /// <returns>If true elements of the passed block had been adapted.</returns>
        bool AdaptLanguageChanges(IEnumerable<IBlock> plusBlocks, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Checks for lacking DB resprectively Universals of calls inside CFCs.
        /// </summary>
        /// <param name="plusBlocks">The block in which the calls should be replaced.</param>
        /// <param name="migrationServices">Migration related services.</param>
        /// <returns>True in case of the DBs have been created.</returns>
        bool CreateInstanceDbs(IBlock plusBlocks, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Removes all callse that are contained in this compile unit
        /// </summary>
        /// <param name="compileUnit">compile unit that contains calls that should be removed</param>
        /// <param name="callUids">uids of calls that should be removed</param>
        /// <param name="migrationServices">Migration related services.</param>
        void RemoveCallsFromCompileUnit(ICompileUnit compileUnit, IList<int> callUids, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Gets an instance of IAccessModifier appropriated for the given language.
        /// </summary>
        /// <param name="language">The language which should be used.</param>
        /// <param name="migrationServices">Migration related services.</param>
        /// <returns>Access modifier suitable for supplied language</returns>
        IAccessModifier GetAccessModifier(ProgrammingLanguage language, VelvoTroMigrationServices migrationServices);

        /// <summary>
        /// Cleans up memory and resources (should be called after the migration takes place)
        /// </summary>
        void TeardownMigration();
    }
}
