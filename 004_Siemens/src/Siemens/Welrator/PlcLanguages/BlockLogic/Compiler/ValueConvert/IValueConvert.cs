using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert
{
    /// <summary>
    /// Checks whether, and how, a value of one data type converts to another.
    /// </summary>
    public interface IValueConvert
    {
        ICheckResult Check(TypeClass srcType, TypeClass destType);
    }
}
