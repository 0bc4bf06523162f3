namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Tells the retrieval of additional objects which operation asked for them.
    /// </summary>
    public enum AdditionalObjectsRetrivalMode
    {
        CreateOrRelease,
        PLCUpdate
    }
}
