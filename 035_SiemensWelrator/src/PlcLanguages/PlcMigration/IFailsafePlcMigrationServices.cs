using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;

namespace Siemens.Welrator.PlcLanguages.PlcMigration
{
    /// <summary>
    /// Contains services used for plc migration.
    /// </summary>
    [PublicUse]
    public interface IFailsafePlcMigrationServices
    {
        /// <summary>
        /// Returns the feedback services, such as logging, cancellation and progress informations
        /// </summary>
        VelvoTroMigrationFeedbackServices FeedbackServices { get; }

        /// <summary>
        /// Provides access to block mapping service to allow 2-way translation
        /// between source and destination blocks.
        /// </summary>
        IBlockMappingService BlockMapping { get; }
    }
}
