namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The target bl factory, as its users call it.
    /// </summary>
    public interface ITargetBlFactory
    {
    }
}
