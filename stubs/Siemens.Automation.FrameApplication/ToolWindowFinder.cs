// Stands in for the host framework's Siemens.Automation.FrameApplication class ToolWindowFinder: finds an open tool window
// of the application (one that belongs to no editor) by its id, through the working context's tool window service.
using System;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication
{
    public class ToolWindowFinder
    {
        private readonly IWorkingContext m_WorkingContext;

        public ToolWindowFinder(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        /// <summary>The first open tool window of the id; null where none is open or the context has no tool window service.</summary>
        public object FindGlobalToolWindow(string toolWindowId)
        {
            IToolWindowService toolWindowService = null;
            if (m_WorkingContext.DlcResolver == null || !m_WorkingContext.DlcResolver.TryGet(out toolWindowService) || toolWindowService == null)
            {
                return null;
            }
            return toolWindowService.FindToolWindows(toolWindowId)?.FirstOrDefault();
        }
    }
}
