/*
 * Two contracts: one receives focus, keyboard, mouse and handle-disposal notices for UI updates,
 * and the other serializes, deserializes and cleans up a smart-start object.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
    internal interface IUpdateUITriggerNotify
    {
        void HandleDisposed(nint oldHandle);
        void GotFocus();
        void LostFocus();
        void KeyboardAction();
        void MouseAction(nint senderHandle);
    }

    public interface ISerializationHelper
    {
        bool Serialize(SmartStartObject smartStartObject);
        SmartStartObject Deserialize();
        bool CleanUp();
        bool IsFree();
    }
}
