/*
 * Scanner data widths: None at zero, then Byte, Word and DoubleWord.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner
{
    internal enum DataWidth
    {
        None = 0,
        Byte,
        Word,
        DoubleWord
    }
}
