namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert
{
    /// <summary>
    /// Handed through a value conversion to the code that generates it, for the conversion steps that need the caller.
    /// </summary>
    public interface IConvertCallback
    {
    }
}
