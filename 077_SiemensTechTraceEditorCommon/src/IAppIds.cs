/*
 * Declares a single read-only boolean, IsEventsUiEnabled, for implementers to supply.
 */
using Siemens.Automation.FrameApplication.UISettings;
using Siemens.Automation.Utilities;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Editor.Common
{
    internal interface IAppIds
    {
        bool IsEventsUiEnabled { get; }
    }
}
