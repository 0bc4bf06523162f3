namespace Siemens.Welrator.Lang.IPI.BL
{
    /// <summary>
    /// The ipi business logic object, as its users call it.
    /// </summary>
    public interface IIpiBusinessLogicObject
    {
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }
    }
}
