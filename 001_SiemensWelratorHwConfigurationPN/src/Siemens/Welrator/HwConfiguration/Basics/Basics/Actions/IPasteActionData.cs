namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of a paste: objects copied or moved below a new parent.</summary>
    public interface IPasteActionData : IItemizedActionData
    {
        IConfigBase NewParent { get; }

        /// <summary>True when the objects are copied, false when they are moved.</summary>
        bool IsCopying { get; }

        IActionDataItem AddItemToPaste(IConfigBase configObject, int linkFlags);
    }
}
