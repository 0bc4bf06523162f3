/*
 * Produces docking frames for views and registers itself as both the IFrame and the IDockableFrame
 * service. Attach stores the context and registers the services. PostAttach then fetches the
 * IResourceManager once and builds the FrameManager on it. Generate by name first looks for a
 * frame the resource manager already holds for this generator type, and only otherwise asks
 * FrameManager to create one. Generate, GetFrameManager and UpdateSelectedViewMenuItem rely on
 * PostAttach having found a resource manager. The other generator members return null or do
 * nothing.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Docking;
using Siemens.Welrator.Hmi.Utah.Common.UIInterfaces;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Responsible for creating the Frames containing views (Error and Output)
	/// </summary>
	[UtahSnapInService()]
    [UtahGlobal()]
	public class FrameGenerator : IFrameGenerator
	{
        #region attributes
        private IResourceManager resourceManagerI;
        private FrameManager frameManager;
        private IContext context;
        /// <summary>
        /// Ensures PostAttach runs its setup once, so later calls never replace the FrameManager.
        /// It is set even when no resource manager was found.
        /// </summary>
        private bool handled;
        #endregion

        #region construction
        public FrameGenerator()
        {
        }
        #endregion

		#region IResourceGenerator Member

		object IResourceGenerator.Generate(string descriptionFile)
		{
			return null;
		}

        object IResourceGenerator.Generate(string resourceName, string descriptionFile)
		{
            // test wheter we already have a frame
            object frame = resourceManagerI.GetResource(resourceName, GetType());
            if (frame == null)
            {
                 frame = this.frameManager.CreateDockingFrame(resourceName, descriptionFile);
            }
            else
            {
                // the existing frame is reused as Form not as ErrorOutputView which is only a Controls without any buttons
                Form errorOutputView = frame as Form;
            }
			return frame;
		}

		
		IResource[] IResourceGenerator.Generate(IContext commandContext, System.Resources.ResourceManager rm, DataSet dataSet)
		{
			return null;
		}

		object IResourceGenerator.Generate(string resourceName, string parentName, CommandEventHandler handler, string descriptionFile)
		{
			return null;

		}
		void IResourceGenerator.Remove(IResource resourceToRemove)
		{
		}
		void IResourceGenerator.Remove(string resourceName, Type destinationID)
		{
		}

		#endregion

		#region IFrameGenerator Member

		object IFrameGenerator.GetFrameManager
		{
			get 
			{  
				// Null until PostAttach has created the manager.
				return frameManager;            
			}
		}

		#endregion

		#region API
		/// <summary>
		/// Select the right view in the menu
		/// </summary>
		public void UpdateSelectedViewMenuItem()
		{
			this.frameManager.UpdateSelectedViewMenuItem();
		}
		#endregion
        
        #region ILoadable Members

		public bool Attach(IContext context)
		{
			this.context = context;
            this.context.AddService(typeof(IFrame), this);
            this.context.AddService(typeof(IDockableFrame), this);
			return true;
		}

        public void PostAttach()
        {
            if (!this.handled)
            {

                // A service of another type makes this cast throw. A missing one leaves
                // frameManager null.
                this.resourceManagerI = (IResourceManager)this.context.GetService(typeof(IResourceManager));
                if (resourceManagerI != null)
                {
                    this.frameManager = new FrameManager(resourceManagerI);
                }
                this.handled = true;
            }
        }

        /// <summary>
        /// Unloading is never refused, and Detach has nothing to release.
        /// </summary>
        public PreDetachResult PreDetach(bool canCloseQuery)
        {
            return PreDetachResult.ReadyToUnload;
        }

        public void Detach()
        {
        }
        #endregion
    }
}
