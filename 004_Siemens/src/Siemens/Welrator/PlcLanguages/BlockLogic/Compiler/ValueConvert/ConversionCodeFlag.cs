using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert
{
    /// <summary>
    /// How the code of a value conversion is generated: as a safe conversion, and/or translated as a double word.
    /// </summary>
    [Flags]
    public enum ConversionCodeFlag
    {
        Safe = 1,
        TranslateAsDoubleWord = 2
    }
}
