namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Marks an active import of a block interface migrated from a classic project; being an import
    /// context, it also makes IsAnyImportActive true.
    /// </summary>
    public sealed class ClassicMigrationContext : ImportContext<ClassicMigrationContext>
    { }
}
