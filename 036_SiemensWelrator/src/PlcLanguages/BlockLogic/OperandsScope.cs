namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The operands scope values of the PLC languages, as CallPartsCreator, TextFldPartInfo, TextLadNetworkCreationHelper name them.
    /// </summary>
    public enum OperandsScope
    {
        Global,
        Label,
        Local,
        None,
        Numeric,
        RedundantIO
    }
}
