namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>One object of an itemized action.</summary>
    public interface IActionDataItem
    {
        IActionData ActionData { get; }

        /// <summary>The object the item acts on.</summary>
        IConfigBase Target { get; }
    }
}
