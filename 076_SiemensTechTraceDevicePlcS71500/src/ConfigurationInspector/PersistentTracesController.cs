/*
 * Turns a status icon control into a clickable link that runs a command on the configuration's
 * device core object. This only happens when the configuration source is not Persisting. The
 * constructor resolves the configuration container once. ControlInfoProvider takes each control to
 * set up and attaches click and dispose handlers. OnClick looks up the command processor and
 * working context at click time and executes the command. ControlDisposed detaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.TechTrace.Device.Plc.CultureInvariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    internal sealed class PersistentTracesController
    {
        private readonly IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Resolved once in the constructor and read by every later call, so all decorated controls
        /// share the same container.
        /// </summary>
        private readonly IBaseConfigurationContainer m_ConfigurationContainer;

        public PersistentTracesController(IServiceProvider serviceProvider)
        {
            this.m_ServiceProvider = serviceProvider;
            this.m_ConfigurationContainer = BusinessLogicHelper.GetService<IBaseConfigurationContainer>(this.m_ServiceProvider);
        }

        public void ControlInfoProvider(Control control)
        {
            // With a Persisting source the control is left as it is: no icon and no click handler.
            if (this.m_ConfigurationContainer.Source == TraceConfigurationSource.Persisting)
                return;
            // Any control that is not a StatusIconControl is ignored.
            StatusIconControl statusIconControl = control as StatusIconControl;
            if (statusIconControl == null)
                return;
            statusIconControl.Disposed += new EventHandler(this.ControlDisposed);
            statusIconControl.Image = DeviceIconsProvider.ICO_PE_Goto.ToBitmap();
            statusIconControl.Click += new EventHandler(this.OnClick);
        }

        private void OnClick(object sender, EventArgs e)
        {
            // Both services are fetched on every click rather than stored, so each click uses what
            // the service provider returns at that moment.
            ICommandProcessor commandProcessor = BusinessLogicHelper.GetService<ICommandProcessor>(this.m_ServiceProvider);
            IWorkingContext viewWorkingContext = BusinessLogicHelper.GetService<PvcContentDescription>(this.m_ServiceProvider).ViewWorkingContext;
            ICommand command = commandProcessor.CreateCommand("IECPL.ResourcesCommand");
            // The command gets exactly one object, the container's device core object.
            command.CommandObjects = new List<object>()
            {
            this.m_ConfigurationContainer.DeviceCoreObject
            };
            command.WorkingContext = viewWorkingContext;
            commandProcessor.Execute(command);
        }

        private void ControlDisposed(object sender, EventArgs e)
        {
            if (!(sender is StatusIconControl statusIconControl))
                return;
            // Delegates compare equal by target and method, so removing a newly created delegate
            // detaches the handler added in ControlInfoProvider.
            statusIconControl.Click -= new EventHandler(this.OnClick);
            statusIconControl.Disposed -= new EventHandler(this.ControlDisposed);
        }
    }
}
