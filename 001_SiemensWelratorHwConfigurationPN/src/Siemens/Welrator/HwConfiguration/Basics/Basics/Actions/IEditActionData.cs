using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of an edit: an object's ACFs offer property adapters for the view in the edit mode.</summary>
    public interface IEditActionData : IItemizedActionData
    {
        /// <summary>The edit mode (see <see cref="EditModeValue"/>).</summary>
        string EditMode { get; }

        /// <summary>Where the adapters go (a <see cref="ConfigPropertyContainer"/>).</summary>
        IConfigPropertyContainer PropertyContainer { get; }

        /// <summary>Set by the ACF that handled the edit.</summary>
        bool Handled { get; set; }

        /// <summary>Starts the edit in the given mode (e.g. <c>PropertyPage</c>) with the feedback context.</summary>
        void Init(Siemens.Automation.CommonServices.IFeedbackContext feedbackContext, string editMode);

        IActionDataEditItem AddItemToEdit(IConfigBase configObject);

        IEnumerable<IActionDataPrioEditItem> GetItems(IConfigBase configObject, ActionObjectRoles role);
    }
}
