using System;

using Siemens.Automation.FrameApplication;
using ViewManager = Siemens.Automation.FrameApplication.ViewManager;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>
    /// Implementation hiding the use of Object Frame functionality.
    /// </summary>
    internal class ActiveViewFrameDetourFactory : IActiveViewFrameDetourFactory
    {
        private readonly IViewFrame m_ViewFrame;

        /// <summary>
        /// The view frame must be non-null. It is fixed for the factory's lifetime and handed to
        /// the view manager's detour factory on every Create call.
        /// </summary>
        public ActiveViewFrameDetourFactory(IViewFrame viewFrame)
        {
            if (viewFrame == null)
                throw new ArgumentNullException("viewFrame");
            m_ViewFrame = viewFrame;
        }

        public IDisposable Create ()
        {
            // Use the Object Frame API to replace the currently active view frame by the provided one
            return ViewManager.ActiveViewDetourFactory.Create(m_ViewFrame);
        }
    }
}
