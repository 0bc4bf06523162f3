// Stand-in for the host framework: Siemens.Automation.Umac.UI.EditorReadonlySupport interface IEditorBannerManager,
// the service that shows and hides the banner of an editor opened read-only (for want of the named function rights).
using System.Collections.Generic;
using Siemens.Automation.FrameApplication;

namespace Siemens.Automation.Umac.UI.EditorReadonlySupport
{
    public interface IEditorBannerManager
    {
        void ActivateReadonlyBanner(IEditorFrame editorFrame, IEnumerable<string> missingFunctionRightIds);

        void DeactivateReadonlyBanner(IEditorFrame editorFrame);
    }
}
