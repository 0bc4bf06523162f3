namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The de ref flag values of the PLC languages, as TextFldNetworkCreationHelper, TextLadNetworkCreationHelper name them.
    /// </summary>
    public enum DeRefFlag
    {
        DeRef,
        DeRefAddress,
        DeRefDereference,
        NoDeRef
    }
}
