using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// The block that a monitoring service watches: its number, its type and its operands by ref id.
    /// </summary>
    public interface IMonitoringBlock
    {
        int BlockNumber { get; }

        BlockClass BlockType { get; }

        IOperand GetOperand(int refId);
    }
}
