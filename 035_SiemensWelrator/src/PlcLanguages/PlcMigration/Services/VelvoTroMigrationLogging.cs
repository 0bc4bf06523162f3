using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Contains constants needed by plc migration logging functions.
    /// </summary>
    [PublicUse]
    public static class PlcMigrationLogConstants
    {
        /// <summary>
        /// Specifies that no link to an online help is given.
        /// </summary>
        public const int NoHelpId = -1;

        /// <summary>
        /// Specifies that no statement uid is given.
        /// </summary>
        public const int NoStatementUid = -1;

        /// <summary>
        /// Specifies that no network id is given.
        /// </summary>
        public const int NoNetworkId = -1;
    }

    /// <summary>
    /// Provides target for log files.
    /// </summary>
    [PublicUse]
    public enum OnlineHelpFiles
    {
        /// <summary>
        /// The normal help file.
        /// </summary>
        PlcMigrationNormal,

        /// <summary>
        /// The help file for migration errors.
        /// </summary>
        PlcMigrationErrors
    }

    /// <summary>
    /// Provides methods to create a plc migration log file.
    /// </summary>
    [PublicUse]
    public interface VelvoTroMigrationLogging
    {
        /// <summary>
        /// Creates a new hierarchy node.
        /// </summary>
        /// <param name="parentNode">The parent node to log below.</param>
        /// <param name="notificationType">The notification type.</param>
        /// <param name="coreText">The notifications core text.</param>
        PlcMigrationLogParent LogHierarchyNode(PlcMigrationLogParent parentNode, NotificationType notificationType, MultilingualText coreText);

        /// <summary>
        /// Gets the link to the log.
        /// </summary>
        /// <param name="parentNode">The parent node to log below.</param>
        /// <param name="notificationType">The notification type.</param>
        /// <param name="coreText">The notifications core text.</param>
        /// <param name="helpId">The associate help id of the online help.</param>
        /// <param name="helpFile">The help file where the help can be found.</param>
        void Log(PlcMigrationLogParent parentNode, NotificationType notificationType, MultilingualText coreText, int helpId = PlcMigrationLogConstants.NoHelpId, OnlineHelpFiles helpFile = OnlineHelpFiles.PlcMigrationErrors);

        /// <summary>
        /// Gets the link to the log for a specified location in a specified block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="networkRefId">The network id reference.</param>
        /// <param name="statementUid">The statement uid.</param>
        /// <param name="notificationType">The notification type.</param>
        /// <param name="coreText">The notifications core text.</param>
        /// <param name="helpId">The associate help id of the online help.</param>
        /// <param name="helpFile">The help file where the help can be found.</param>
        void Log(ICoreObject block, int networkRefId, int statementUid, NotificationType notificationType, MultilingualText coreText, int helpId = PlcMigrationLogConstants.NoHelpId, OnlineHelpFiles helpFile = OnlineHelpFiles.PlcMigrationErrors);

        /// <summary>
        /// Updates a given UID with a new UID for a given block at a specified network id.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="networkRefId">The network id reference.</param>
        /// <param name="oldUid">The old uid.</param>
        /// <param name="newUid">The new uid.</param>
        void UpdateUid(ICoreObject block, int networkRefId, int oldUid, int newUid);

        /// <summary>
        /// Determines if there are errors in a specified log.
        /// </summary>
        bool HasErrors();

        /// <summary>
        /// Determines if there are warning in a specified log.
        /// </summary>
        bool HasWarning();

        /// <summary>
        /// Gets a link to the log.
        /// </summary>
        ILogLink GetLogLink();
    }
}
