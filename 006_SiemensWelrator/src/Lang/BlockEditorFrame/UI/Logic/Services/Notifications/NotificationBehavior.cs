/*
 * InvokeImmediate is listed first, so it is the default value.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications
{
    public enum NotificationBehavior
    {
        InvokeImmediate,
        InvokeDelayed
    }
}
