/*
 * Extends ICodeBlock with read-only access to an IPlusOBData object.
 */
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IOnlinePlusCodeBlock : ICodeBlock
    {
        IPlusOBData OBData { get; }
    }
}
