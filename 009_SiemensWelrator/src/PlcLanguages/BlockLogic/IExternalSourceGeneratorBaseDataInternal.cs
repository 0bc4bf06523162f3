namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The data of a block that Openness gives the source generator: the system library element and version the block
    /// is made of (the attributes "OfSystemLibElement" and "OfSystemLibVersion" of the block's initial data).
    /// </summary>
    internal interface IExternalSourceGeneratorBaseDataInternal
    {
        string OfSystemLibElement { get; }

        System.Version OfSystemLibVersion { get; }
    }
}
