namespace Siemens.Welrator.Lang.IPI.Common
{
    /// <summary>
    /// The target adapter, as its users build and read it.
    /// </summary>
    public class TargetAdapter
    {
    }
}
