using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// The language that triggered migration.
    /// </summary>
    [PublicUse]
    public enum MigrationLanguage
    {
        /// <summary>
        /// Unknown language
        /// </summary>
        Undef = 0,
        /// <summary>
        /// STL language
        /// </summary>
        Stl = 1,
        /// <summary>
        /// LAD/FBD language
        /// </summary>
        Fld = 2,
        /// <summary>
        /// Graph language
        /// </summary>
        Graph = 3,
        /// <summary>
        /// BRIVOBEX language
        /// </summary>
        Brivobex = 4
    }
}
