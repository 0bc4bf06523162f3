namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of the step that finishes an action on all its objects.</summary>
    public interface IFinalizeActionData : IItemizedActionData
    {
    }
}
