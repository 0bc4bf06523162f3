namespace Siemens.Welrator.PlcLanguages.Utilities.Resource
{
    /// <summary>
    /// The image resource manager of the PLC languages (named by FilterDialog, NewMethodBlockControl).
    /// </summary>
    public class ImageResourceManager
    {
    }
}
