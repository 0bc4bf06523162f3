// Stands in for the host framework's Siemens.Automation.FrameApplication.SettingsEditor interface
// IPropertyViewControlInfoProvider: a settings container that names the objects its property view shows, by key.
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication.SettingsEditor
{
    public interface IPropertyViewControlInfoProvider
    {
        IDictionary<string, object> GetTargetObjects();
    }
}
