namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>An edit whose items take property adapters by priority.</summary>
    public interface IPrioEditActionData : IEditActionData
    {
    }
}
