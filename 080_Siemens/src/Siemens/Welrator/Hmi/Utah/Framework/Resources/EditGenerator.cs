using System;
using System.ComponentModel.Design;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UIInterfaces;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// Is generating the editDlg and creates EditFrames. Is registered as Service for IResourceGenerator  to get Edit Resources.
    /// </summary>
    [UtahSnapInService()]
    [UtahGlobal()]
	public class EditGenerator : IResourceGenerator, ILoadable, IEditFrameWindowsDialog
    {

        #region Member-Variablen
        private IResourceManager resourceManagerI;
		private EditManager editManager;
        private IContext context;
        private bool handled;
        #endregion

        #region construction and destruction
        public EditGenerator()
        {
        }

        public EditGenerator(IResourceManager rmi) : base()
        {
        }
        #endregion

		#region IResourceGenerator Members


		public object Generate(string descriptionFile)
		{
			return null;
		}

		/// <summary>
		/// Generates a EditControl.
		/// </summary>
		/// <returns>edit control</returns>
		public object Generate(string resourceName, string descriptionName)
		{
			EditFrame tmp = null;

			// the edit area has a limited number of open
			// views, the output view not
			bool canBeOpened = !editManager.MaxOpenEditorCountReached;

			IConfiguration config = UtahApplication.Configuration;
			if (config != null)
			{
				if (config.IsFeatureSupported(Siemens.Welrator.Hmi.Utah.Common.Base.Feature.OutputViewInEditArea))
				{
					// With this feature, an output frame opens even after the editor limit is
					// reached.
					canBeOpened |= "OutputFrame" == resourceName;
				}
			}

			if (canBeOpened)
			{
				// create frame
				tmp = new EditFrame(resourceName, editManager);
				// Every frame gets the same Name so the edit area control can be found by it.
				tmp.Name = "EditAreaControl"; // id of edit area used for find direct the control of the edit area
				// Registering with the manager is what counts the frame toward the open-editor
				// limit.
				editManager.AddToList(tmp);
			}
			else
			{
				#region maximum editors number reached

				// When refused, the user gets a status bar message naming the limit and null is
				// returned.
				ErrorService.AddMessage(this, OutputChannels.StatusBar, 0, MessageLevels.Information, new MultiLanguageString("UserMessage.MaximumNomberOfOpenEditorsReached", this.GetType(), editManager.MaxOpenEditorCount), null, null) ;
				#endregion
 
			}
			return tmp;
		}

		public IResource[] Generate(IContext commandContext, System.Resources.ResourceManager rm, DataSet dataSet)
		{
			return null;
		}

		public object Generate(string resourceName, string parentName, CommandEventHandler handler, string descriptionFile)
		{
			return null;
		}

		public void Remove(IResource resourceToRemove)
		{
		}
		public void Remove(string resourceName, Type destinationID)
		{
		}

        public EditManager EditManager
        {
            get { return this.editManager; }
        }
        #endregion

        #region ILoadable Members

        /// <summary>
        /// Sets the context where the generator lives in 
        /// </summary>
        public bool Attach(IContext context)
        {
            this.context = context;
            // Registered as IEditFrame; context must not be null or this line throws.
            this.context.AddService(typeof(IEditFrame), this);
            return true;
        }


        
        /// <summary>
        /// After Services has been added 
        /// </summary>
        public void PostAttach()
        {
            // The handled flag makes PostAttach run once even if called repeatedly; a missing
            // resource manager is not retried.
            if (!this.handled)
            {

                this.resourceManagerI = this.context.GetService(typeof(IResourceManager)) as IResourceManager;
                if (resourceManagerI != null)
                {
                    this.editManager = new EditManager(resourceManagerI);
                }
                this.handled = true;
            }
        }

        /// <param name="canCloseQuery">Signal denoting if the clean up can be freed programs (aborted)</param>
        public PreDetachResult PreDetach(bool canCloseQuery)
        {
            return PreDetachResult.ReadyToUnload;
        }

        /// <summary>
        /// Cleans up the SnapIn before it finally gets unloaded.
        /// </summary>
        public void Detach()
        {
        }

        #endregion

        #region IEditFrameWindowsDialog Member

        void IEditFrameWindowsDialog.ShowWindowsDialog()
        {
            // Throws if PostAttach created no edit manager.
            this.editManager.ShowWindowsDialog();
        }
        #endregion
    }
}
