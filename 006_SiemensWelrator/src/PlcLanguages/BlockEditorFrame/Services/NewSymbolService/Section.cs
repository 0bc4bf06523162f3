/*
 * Lists symbol sections: fifteen distinct values from LocalInput at 0 to None at 14, then six
 * aliases that reuse existing values. The default value is LocalInput, not None.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public enum Section
    {
        LocalInput,
        LocalOutput,
        LocalInOut,
        LocalStatic,
        LocalTemp,
        LocalReturn,
        LocalConst,
        ClassStatic,
        ClassConst,
        GlobalInput,
        GlobalOutput,
        GlobalTimer,
        GlobalCounter,
        GlobalMemory,
        None,
        /// <summary>
        /// Aliases share values, so Section.Input == Section.LocalInput is true, and Enum.ToString
        /// on such a value may return either name.
        /// </summary>
        ClassConstant = ClassConst,
        Input = LocalInput,
        Output = LocalOutput,
        InOut = LocalInOut,
        Static = LocalStatic,
        Temp = LocalTemp
    }
}
