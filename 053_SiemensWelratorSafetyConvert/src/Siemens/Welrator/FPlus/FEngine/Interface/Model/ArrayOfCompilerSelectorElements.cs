using System.Collections.Generic;

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// Compiler selector array of the F-engine model (older model).
    /// </summary>
    public sealed class ArrayOfCompilerSelectorElements : List<CompilerSelectorElement>
    {
    }
}
