namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of a paste: objects copied or moved below a new parent.</summary>
    public interface IPasteActionData : IItemizedActionData
    {
        IConfigBase NewParent { get; }

        /// <summary>True when the objects are copied, false when they are moved.</summary>
        bool IsCopying { get; }

        IActionDataItem AddItemToPaste(IConfigBase configObject, int linkFlags);

        /// <summary>Sets the data up for a paste below the target (a copy, or a move where <paramref name="isCopying"/> is false).</summary>
        void Init(Siemens.Automation.CommonServices.IFeedbackContext feedbackContext, Siemens.Automation.ObjectFrame.ICoreObject target, bool isCopying);

        /// <summary>The object the pasted object was made from, or null.</summary>
        IConfigObject GetSource(IConfigBase pastedObject);

        /// <summary>Adds an object of the type to create below the parent along with the paste.</summary>
        IActionDataItem AddItemToCreate(Siemens.Welrator.HwConfiguration.Basics.Meta.IConfigObjectTypeInfo objectType, IConfigBase parent);
    }
}
