namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The language level a block is stored with (its expando attribute "BlockLanguageLevel"). Basic is level 1: the
    /// value the UDT and system data type imports store for a level that does not parse, and the one the call patcher
    /// takes for a block without the attribute.
    /// </summary>
    internal enum BlockLanguageLevel : long
    {
        Basic = 1,
    }
}
