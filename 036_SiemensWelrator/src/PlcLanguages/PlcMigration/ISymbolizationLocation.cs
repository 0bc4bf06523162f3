using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.PlcMigration {
    /// <summary>
    /// Represents a location which have to be symbolized for accessing the appropriated
    /// interface member via symbolic access.
    /// </summary>
    public interface ISymbolizationLocation: IAccessLocation {
        /// <summary>
        /// Gets the base of the accessed interface member.
        /// </summary>
        IMemberContainer Base { get; }
        
        /// <summary>
        /// Gets the relative byte offset of the accessed interface member inside <see cref="Base"/>.
        /// </summary>
        int RelativeOffset { get; }

        /// <summary>
        /// Gets the width the access should accessed with.
        /// </summary>
        TypeClass AccessWidth { get; }

        /// <summary>
        /// Gets the optional prefix which should be used during symbolization.
        /// </summary>
        string Prefix { get; }
    }
}
