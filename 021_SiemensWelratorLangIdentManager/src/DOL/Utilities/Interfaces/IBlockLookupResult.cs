/*
 * Describes a block lookup outcome: a success flag, whether the match is structured, the found
 * block and its structure path.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces
{
    internal interface IBlockLookupResult
    {
        bool Success { get; }
        bool IsStructured { get; }
        IIECPLObject Block { get; }
        PathElement[] StructurePath { get; }
    }
}
