namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface
{
    /// <summary>
    /// The attribute type opns values of the PLC languages, as AttributeTagHandlerOpns name them.
    /// </summary>
    public enum AttributeTypeOpns
    {
        Boolean,
        Date,
        Integer,
        None,
        Real,
        String
    }
}
