namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The ipi target instance proxy, as its users call it.
    /// </summary>
    public interface IIpiTargetInstanceProxy
    {
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }

        System.Guid IpiInstanceId { get; }

        string InstanceType { get; }

        string Name { get; }

        uint RId { get; }
    }
}
