using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// This interface contains all domain specific services for plc migration.
    /// </summary>
    [PublicUse]
    public interface VelvoTroMigrationServices
    {
        /// <summary>
        /// Service that provides a refreshed call map for a given set of doBlocks and doDevices.
        /// </summary>
        IBlockCallMapService BlockCallMapService { get; }

        /// <summary>
        /// This service provides methods to create and reference block mementos.
        /// These mementos should contain information that is being shared across multiple block mapping responsibilities.
        /// </summary>
        IBlockMementoService BlockMementoService { get; }

        /// <summary>
        /// This service provides methods to map source blocks to target blocks and vice versa.
        /// </summary>
        IBlockMappingService BlockMappingService { get; }

        /// <summary>
        /// The logging service to write a log
        /// </summary>
        VelvoTroMigrationLogging LoggingService { get; }

        /// <summary>
        ///  The progress service to present a progress bar
        /// </summary>
        VelvoTroMigrationProgressService ProgressService { get; }

        /// <summary>
        /// The cancellation provider to check if the user has canceled the migration.
        /// </summary>
        ICancellationProvider CancellationProvider { get;  }

        /// <summary>
        /// Factory to create <see cref="IInstanceDbCreator"/>.
        /// </summary>
        IInstanceDbCreatorFactory InstanceDbCreatorFactory { get; }

        /// <summary>
        /// This service returns a list of migration sources
        /// </summary>
        IMigrationSourcesRepository MigrationSourcesRepository { get; }

        /// <summary>
        /// This service can symbolize and desymbolize migration locations.
        /// </summary>
        ISymbolizationService SymbolizationService { get; }

        /// <summary>
        /// Returns the support that the given language provides for plc migration: preparing a
        /// target block, an access modifier for absolute and symbolic operands, and instance DB
        /// creation for calls. The migration services passed to those methods are this same
        /// services object, so a language implementation can reach logging, cancellation, block
        /// mapping and mementos through them. MigrationLanguage.Undef is a valid enum value, so
        /// callers should pass the language that actually triggered migration.
        /// </summary>
        IForeignLanguageSupport GetForeignLanguageSupport(MigrationLanguage language);
    }
}
