using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Provides informations of an instruction.
    /// </summary>
    [PublicUse]
    public interface IInstructionInfo
    {
        /// <summary>
        /// Gets the <see cref="IIdent"/> for a specified parameter name.
        /// </summary>
        /// <param name="paramName">Name of the parameter.</param>
        /// <returns>The requested <see cref="IIdent"/> or <see langword="null"/>.</returns>
        IIdent GetParameterIdent(string paramName);

        /// <summary>
        /// Gets the UID for a specified parameter name.
        /// </summary>
        /// <param name="paramName">Name of the parameter.</param>
        /// <returns>The UID or <see langword="null"/>.</returns>
        int? GetParameterUid(string paramName);

        /// <summary>
        /// Verifies if an access to a var_inout is a multi instance access.
        /// </summary>
        bool IsMultiInstanceAccess { get; }
    }
}
