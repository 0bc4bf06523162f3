namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Access
{
    /// <summary>
    /// Reads and writes the IO tags of a module's channels.
    /// </summary>
    internal interface IIoTagsAccess
    {
    }
}
