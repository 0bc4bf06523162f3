using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Provides methods to create instance dbs.
    /// </summary>
    [PublicUse]
    public interface IInstanceDbCreator
    {
        /// <summary>
        /// Creates instance db with ident ddeclaration based on a given instruction ident in a given network.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="instructionIdent">The instruction ident.</param>
        /// <param name="newUid">The new uid that the call operand will get.</param>
        /// <param name="sourceDbIdent">The source db ident.</param>
        /// <param name="instructionXRefUid">The instruction x ref uid.</param>
        /// <returns>The newly created instance db or null.</returns>
        IIdent CreateInstanceDbWithIdent(ICompileUnit compileUnit, IInstruction instructionIdent, int newUid, IDBBlock sourceDbIdent, int instructionXRefUid);

        /// <summary>
        /// Creates instance db based on a given instruction ident, source db and network id
        /// and adds it to a cross ref location.
        /// </summary>
        /// <param name="instructionIdent">The instruction ident.</param>
        /// <param name="netId">The network id.</param>
        /// <param name="uid">The uid.</param>
        /// <param name="sourceDbIdent">The source db ident.</param>
        /// <returns>The name string of the created instance db.</returns>
        string CreateInstanceDb(IInstruction instructionIdent, int netId, int uid, IDBBlock sourceDbIdent);
    }
}
