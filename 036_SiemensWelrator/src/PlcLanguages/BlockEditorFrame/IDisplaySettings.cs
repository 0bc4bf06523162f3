/*
 * Reads settings by string name, either untyped or typed with a fallback default, and exposes a
 * settable Parent and a change event.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IDisplaySettings
    {
        object this[string name] { get; set; }
        T GetSetting<T>(string name, T defaultValue = default(T));
        IDisplaySettings Parent { get; set; }
        event SettingChanged SettingChanged;
    }
}
