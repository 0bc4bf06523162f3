namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>An object to be created: its parent and the initial values of its attributes.</summary>
    public interface IActionDataCreateItem : IActionDataItem
    {
        IConfigBase ParentObject { get; }
    }
}
