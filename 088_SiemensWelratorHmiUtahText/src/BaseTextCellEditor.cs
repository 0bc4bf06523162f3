/*
 * Cell editor for grid cells that wraps the base editing steps with two named events from the
 * context's event manager. "StartEdit" fires just before the base editor starts editing. "EndEdit"
 * fires once the base editor has finished, even if that finish threw a system exception. Both
 * events are looked up by name on each call and invoked with this editor as sender and no
 * arguments.
 */
using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// The class implements the cell editor
    /// It trigger the editing and deliver input
    /// </summary>
    public class BaseTextCellEditor : UITypeCellEditor
    {
        /// <summary>
        /// Kept from the constructor so that both hooks can cast it to IServiceProvider and fetch
        /// the event manager; the base class receives the same instance.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.Base.IContext context = null;

        public BaseTextCellEditor(Siemens.Welrator.Hmi.Utah.Common.Base.IContext context, object prototype, string memberName)
            : base(context, prototype, memberName)
        {
            this.context = context;
        }

        // ----------------------------------------------------------------------
        // Event DoEdit is rosen when the user
        // activates the cell.
        // ----------------------------------------------------------------------
        protected override void DoEdit(object sender, CellEditEventArgs e)
        {
            IEventManager evtMgr = null;
            // The context is expected to implement IServiceProvider and to supply an
            // IEventManager; neither is checked before the event lookup below.
            evtMgr = ((IServiceProvider)context).GetService(typeof(IEventManager)) as IEventManager;
            IEvent startEditEvent = evtMgr["StartEdit"];
            // Listeners are notified before base.DoEdit opens the editor, so they can react while
            // no edit is yet in progress.
            startEditEvent.Targets.Invoke(this, null);
            base.DoEdit(sender, e);
        }

        // ----------------------------------------------------------------------
        // Event Terminated is rosen when the user
        // changes something or cancels the edit process
        // ----------------------------------------------------------------------
        public override void OnEditTerminated()
        {
            try
            {
                // Only a SystemException from the base finish is caught and logged, so that
                // EndEdit below still fires; any other exception propagates and EndEdit is not
                // raised.
                base.OnEditTerminated();
            }
            catch (System.SystemException sysExp)
            {
                TextSnapInDebug.LogException(this, sysExp);
            }
            IEventManager evtMgr = ((IServiceProvider)context).GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager)) as IEventManager;
            IEvent endEditEvent = evtMgr["EndEdit"];
            // Raised after the base has finished, pairing with the StartEdit raised in DoEdit.
            endEditEvent.Targets.Invoke(this, null);
        }
    }
}
