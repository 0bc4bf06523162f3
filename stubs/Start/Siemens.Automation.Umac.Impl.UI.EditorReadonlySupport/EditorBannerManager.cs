// Stands in for the host framework's banner manager of editors opened read-only, as a DLC of the context (the id
// Siemens.Automation.Umac.Impl.UI.EditorReadonlySupport.EditorBannerManager, by which the safety editor resolves
// IEditorBannerManager): it keeps, per editor frame, the function rights whose want makes the editor read-only, until
// the banner is taken away again; it draws no banner.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.Umac.UI.EditorReadonlySupport;

namespace Siemens.Automation.Umac.Impl.UI.EditorReadonlySupport
{
    [DlcServiceId("Siemens.Automation.Umac.Impl.UI.EditorReadonlySupport.EditorBannerManager")]
    public sealed class EditorBannerManager : IEditorBannerManager, IDlc
    {
        readonly Dictionary<IEditorFrame, string[]> m_Banners = new Dictionary<IEditorFrame, string[]>();

        public void ActivateReadonlyBanner(IEditorFrame editorFrame, IEnumerable<string> missingFunctionRightIds)
        {
            m_Banners[editorFrame] = missingFunctionRightIds.ToArray();
        }

        public void DeactivateReadonlyBanner(IEditorFrame editorFrame)
        {
            m_Banners.Remove(editorFrame);
        }

        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            m_Banners.Clear();
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext) => this;
    }
}
