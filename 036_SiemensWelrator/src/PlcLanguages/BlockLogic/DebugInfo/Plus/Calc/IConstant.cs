using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Creates the debug values of constants of the widths the debugger reads.
    /// </summary>
    public interface IConstant
    {
        IDebugValue GetBit(bool value, IAgeProvider age);

        IDebugValue GetByte(byte value, IAgeProvider age);

        IDebugValue GetWord(ushort value, IAgeProvider age);

        IDebugValue GetDWord(uint value, IAgeProvider age);

        IDebugValue GetLWord(ulong value, IAgeProvider age);

        IDebugValue GetDTL(byte[] value, IAgeProvider age);
    }
}
