using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// This interface encodes a location an access is located at during migration process.
    /// The cross ref location always points to the access or instruction to be migrated. The
    /// source ident provides the exact position in the source code that caused migration.
    /// Modifications can be done in-place on that position.
    /// </summary>
    [PublicUse]
    public interface IMigrationLocation
    {
        /// <summary>
        /// This property provides an ident for the input code.
        /// This allows simple access to the language element that caused the migration (like parameter operands).
        /// </summary>
        IIdent SourceIdent { get; }

        /// <summary>
        /// This property specifies the cross reference location piont to the access or instruction.
        /// The location points to the access or instruction in the cross reference infrastructure.
        /// Thus here the original networkId and statementUid is deliverd back, for locations in a symbolic LAD, the statementUid
        /// is the UID of a statement and the network id is equal to -1.
        /// </summary>
        CrossRefLocation XRefLocation { get; }
    }
}
