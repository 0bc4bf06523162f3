namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis result handler of the PLC languages (named by ITisClassicDevice, ITisDevice).
    /// </summary>
    public delegate void TisResultHandler(object sender, TisResultArgs args);
}
