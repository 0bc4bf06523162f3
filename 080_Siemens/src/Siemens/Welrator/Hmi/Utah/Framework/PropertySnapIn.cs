using System;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// This is the SnapIn that implements the window that displays properties of selected objects such as browser items.
    /// Use the ResourceManager to manage the property window as a GUI resource.
    /// </summary>
    [UtahSnapIn]
    [UtahLocal]
    public class PropertySnapIn : SnapInBase, IServiceProvider
    {
        private string frameName;
        private PropertyControl propertyControl = null;
        private System.ComponentModel.Design.ServiceContainer serviceContainer = null; //	contains interfaces of services this snap-in provides

        #region Exception Handling
        /// <summary>
        /// Out-of-memory and stack-overflow are rethrown; every other exception is only written to
        /// the log channel. Note that "throw ex" resets the stack trace.
        /// </summary>
        internal static void CheckRethrowGlobalExceptions(object sender, Exception ex)
        {
            if (ex is OutOfMemoryException)
            {
                throw ex;
            }
            else if (ex is StackOverflowException)
            {
                throw ex;
            }
            Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(sender, OutputChannels.Log, ex);
        }
        #endregion

        #region Report Management
        /// <summary>
        /// Empty or null messages are dropped without being logged.
        /// </summary>
        internal static void AddMessageToLogFile(object sender, MessageLevels level, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(sender, OutputChannels.Log, 0, level, message, String.Empty, null, null, null, null);
            }
        }
        #endregion

        #region Constructor and Initialize
        /// <summary>
        /// Constructor
        /// </summary>
        public PropertySnapIn()
        {
            this.frameName = "Property Window";
        }
        #endregion

        #region ISnapIn Implementation

        // Note: These Overloads needs to be implemented in any SnapIn implementing the on load interface or on demand interface.
        protected override void DoSetTypeResponsibility()
        {
            this.SnapInHost.Add(this.GetType(), this);
        }

        protected override void DoCreateResources()
        {
            try
            {
                // The service container is built once and then reused across repeated resource
                // creation until DoDetach clears it.
                if (serviceContainer == null)
                {
                    serviceContainer = new System.ComponentModel.Design.ServiceContainer();
                    serviceContainer.AddService(typeof(IContext), Context);
                    serviceContainer.AddService(typeof(ISnapIn), this);
                    serviceContainer.AddService(typeof(IResourceManager), ResourceManager);
                }

                IDockableFrame propertyFrame = ResourceManager.GetResource("PropertyFrame", GetType()) as IDockableFrame;
                // The snap-in resource is created only on a first start, when neither the frame
                // nor the control exists yet.
                if (propertyFrame == null && propertyControl == null)
                {
                    ResourceManager.CreateResource(Context, this);
                }
                if (propertyFrame == null)
                {
                    propertyFrame =
                        ResourceManager.CreateResource("PropertyFrame", ResourceType.EmbeddedResource,
                            "PropertyControl.xml", GetType()) as IDockableFrame;
                }

                if (propertyFrame != null)
                {
                    // An existing property control is reattached to the frame instead of being
                    // rebuilt.
                    if (propertyControl == null)
                    {
                        //	create the property control that is shown inside the frame
                        propertyControl = new PropertyControl(this, propertyFrame);
                    }

                    // assign the property control as the view of the frame
                    if (propertyControl != null)
                    {
                        propertyFrame.SetView(propertyControl);
                    }

                    // set frame description, this is the tab-name of the opened and docked property control
                    propertyFrame.Text = this.frameName;
                }

            }
            catch (Exception ex)
            {
                CheckRethrowGlobalExceptions(this, ex);
            }
        }

        protected override PreDetachResult DoPreDetach(bool canCloseQuery)
        {
            // The frame is released only on an actual detach; a close query merely reports
            // success.
            if (!canCloseQuery)
            {
                IResource propertyFrame = ResourceManager.GetResource("PropertyFrame", GetType());
                if (propertyFrame != null)
                {
                    propertyFrame.Release();
                }
            }
            return PreDetachResult.Success;
        }

        protected override void DoDetach()
        {
            // dispose the property control and throw away the pointer
            if (propertyControl != null)
            {
                // The control is disposed before the frame is released, and the field is cleared
                // so that a later DoCreateResources builds a fresh control.
                propertyControl.Dispose();
                propertyControl = null;
            }

            // Detach requires releasing the property frame which triggers a call to PropertySnapIn.PreDetach()
            IDockableFrame propertyFrame = ResourceManager.GetResource("PropertyFrame", GetType()) as IDockableFrame;
            if (propertyFrame != null)
            {
                propertyFrame.Release();
            }
            serviceContainer = null;
        }
        #endregion

        #region IServiceProvider Implementation

        // A visual styles applying container always has to implement the service provider interface
        // in order to enable the child controls to log error messages
        object IServiceProvider.GetService(Type serviceType)
        {
            // Lookup order: the snap-in's own services, then the provider of the focused
            // selection, then the general context.
            object service = null;

            if (serviceContainer != null)
            {
                service = serviceContainer.GetService(serviceType);
            }

            if (service == null && Context != null)
            {
                IGlobalSelectionService gsc = Context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
                if (gsc != null && gsc.FocusServiceProvider != null)
                {
                    service = gsc.FocusServiceProvider.GetService(serviceType);
                }
            }

            if (service == null && Context != null)
            {
                service = Context.GetService(serviceType);
            }

            return service;
        }

        #endregion

        #region Help Topics

        /// <summary>
        /// Show the help of your 'current' error message-topic.
        /// This method is called when the help key is pressed and your control has the focus.
        /// </summary>
        public void ShowMessageHelp(long id)
        {
        }

        /// <summary>
        /// Taking an int severity, return an associated icon from the set released with the panel's snap-in.
        /// </summary>
        public System.Drawing.Bitmap GetIcon(int severity)
        {
            return null;
        }
        #endregion

    }

}
