namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Gives the priority of a property adapter among the adapters of one property.</summary>
    public interface IPriorityProvider
    {
        int Priority { get; }
    }
}
