using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Helpers of the import and migration of projects.</summary>
    public static class MigrationUtilities
    {
        /// <summary>Registers the ACF to finalize the import or migration once the action's steps have run (the action data keeps each ACF once).</summary>
        public static void FinalizeImportOrMigration(IActionData actionData, IFinalizeImportOrMigration acf)
        {
            actionData?.FinalizeImportOrMigration(acf);
        }
    }
}
