namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Command
{
    /// <summary>
    /// The command target of the IO tags grid (copy, paste, delete).
    /// </summary>
    internal class IoTagCommandTarget
    {
    }
}
