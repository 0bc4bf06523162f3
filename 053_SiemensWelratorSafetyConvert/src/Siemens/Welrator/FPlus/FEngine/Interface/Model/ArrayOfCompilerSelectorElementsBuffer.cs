using System.Collections.Generic;

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// Compiler selector buffer of the F-engine model (older model).
    /// </summary>
    public class ArrayOfCompilerSelectorElementsBuffer : List<CompilerSelectorElement>
    {
    }
}
