using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>One object of an itemized action; the items of an action form a chain (<see cref="Next"/>).</summary>
    public interface IActionDataItem
    {
        IActionData ActionData { get; }

        ActionDataItemType ItemType { get; }

        /// <summary>The object the item acts on.</summary>
        IConfigBase Target { get; }

        NameObjectCollection CustomArguments { get; }

        /// <summary>The next item of the action, or null.</summary>
        IActionDataItem Next { get; }

        /// <summary>An attribute value the object gets when the action creates it.</summary>
        void SetInitialData(string attributeSet, string attributeName, object value);
    }
}
