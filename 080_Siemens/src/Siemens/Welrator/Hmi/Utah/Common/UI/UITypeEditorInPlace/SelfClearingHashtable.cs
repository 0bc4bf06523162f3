/*
 * Clears its entries when a Runtime-target project is closed. To do this, it subscribes at
 * construction to the global "ProjectClosed" event of the main project context's event manager. If
 * there is no main project context or event manager at construction, it never subscribes and never
 * clears itself.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
public class SelfClearingHashtable : Hashtable
{
    /// <summary>
    /// Keeps the subscribed delegate so that the same instance can be removed later.
    /// </summary>
    private HmiObjectEventHandler objectCreatedEventHandler;

    public SelfClearingHashtable()
    {
        HookProjectClosed();
    }

    private void HookProjectClosed()
    {
        if (UtahApplication.MainProjectContext != null)
        {
            if (UtahApplication.MainProjectContext.GetService(typeof(IEventManager)) is IEventManager eventManager)
            {
                objectCreatedEventHandler = CreatedObjectEventHandler;
                eventManager.GetEvent("ProjectClosed", true, EventPromoteFlags.GlobalOnly).Targets += objectCreatedEventHandler;
            }
        }
    }

    private void UnHookProjectClosed()
    {
        if (UtahApplication.MainProjectContext != null)
        {
            if (UtahApplication.MainProjectContext.GetService(typeof(IEventManager)) is IEventManager eventManager)
            {
                eventManager.GetEvent("ProjectClosed", true, EventPromoteFlags.GlobalOnly).Targets -= objectCreatedEventHandler;
            }
        }
    }

    private void CreatedObjectEventHandler(object sender, HmiObjectEventArgs args)
    {
        if (args.Object != null && args.Object is IHmiProject hmiProject && hmiProject.ProjectTarget == ProjectTargets.Runtime)
        {
            Clear();
            // Unsubscribing after the first clear means that later project closings leave the
            // table alone.
            UnHookProjectClosed();
        }
    }
}
