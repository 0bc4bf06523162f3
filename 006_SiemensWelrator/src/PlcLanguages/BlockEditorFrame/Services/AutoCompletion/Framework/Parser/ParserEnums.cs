/*
 * Groups four internal parser enumerations. Three of them start with None at 0, and ParserResult
 * starts with Invalid at 0, so an unassigned value of each reads as None or Invalid.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
    internal enum AddressSection
    {
        None,
        Input,
        Output,
        Memory,
        Timer,
        Counter
    }

    internal enum BlockSection
    {
        None,
        Organization,
        Function,
        Data,
        Class
    }

    internal enum DataWidth
    {
        None,
        Byte,
        Word,
        DoubleWord
    }

    internal enum ParserResult
    {
        Invalid,
        Partial,
        Valid
    }
}
