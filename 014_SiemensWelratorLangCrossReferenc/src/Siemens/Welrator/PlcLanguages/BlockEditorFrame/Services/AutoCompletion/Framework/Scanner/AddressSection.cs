/*
 * Scanner address sections, from None at zero through Input to Counter.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
    internal enum AddressSection
    {
        None = 0,
        Input,
        Output,
        Memory,
        Timer,
        Counter,
    }
}
