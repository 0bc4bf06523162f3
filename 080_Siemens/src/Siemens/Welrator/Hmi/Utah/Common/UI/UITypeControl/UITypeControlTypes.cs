/*
 * Declares the editor button styles, an internal three-state bool, the property changed delegate
 * and the internal reasons for validating and committing an edit.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
    public enum OpenEditorButtonStyle
    {
        None = 0,
        Modal = 1,
        DropDown = 2,
        Enum = 3,
        Custom = 4,
    }

    internal enum ThreeStateBool
    {
        False = 0,
        True = 1,
        ThreeState = 2,
    }

    public delegate void UIPropertyChangedEventHandler(object sender, UITypePropertyChangedEventArgs e);

    internal enum ValidateCommitReason
    {
        KeyAction = 0,
        LeaveEditor = 1,
        FocusLost = 2,
        EditTerminated = 3,
        InPlaceValueChanged = 4,
        ForceSave = 5,
    }
}
