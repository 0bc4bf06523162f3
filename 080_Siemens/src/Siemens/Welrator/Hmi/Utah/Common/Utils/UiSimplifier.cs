using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils
{
    /// <summary>
    /// Class simplyfing the most common framework functions
    /// </summary>
    public class UiSimplifier : System.IDisposable
    {
        /// <summary>
        /// instance for the SnapIns returned by this.SnapIns
        /// </summary>
        private SnapIns snapIns;
		//---------------------------------------------------------------------
		private HmiSimplifier hmiSimpl;
		//---------------------------------------------------------------------
        /// <summary>
        /// ctor 
        /// </summary>
        /// <param name="con">instance of the HMI context to simplify</param>
        public UiSimplifier(IContext con)
        {
            // All service lookups below go through this HmiSimplifier.
            hmiSimpl = new Utah.Common.Utils.HmiSimplifier(con);
        }
		/// <summary>
        /// IDisposable Impl
        /// </summary>
		public void Dispose()
		{
            System.GC.SuppressFinalize(this);
		}
        //---------------------------------------------------------------------
        /// <summary>
        /// gets the snapIn host
        /// </summary>
        public ISnapInHost SnapInHost
        {
            get
            {
                // Looked up on every access. It is null when no ISnapInHost service is available,
                // and the snap-in lookups below then throw NullReferenceException at the indexer.
                return GetService(typeof(ISnapInHost)) as ISnapInHost;
            }
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// gets an instance giving access to hard coded snap-ins
        /// </summary>
        public SnapIns SnapIns
        {
            get
            {
                // Created on first access and reused, so all callers share one SnapIns instance.
                if (snapIns == null)
                {
                    snapIns = new SnapIns(this);
                }
                return snapIns;
            }
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// gets the currently active IView instance
        /// </summary>
        public IView ActiveView
        {
            get
            {
                IView retval = null;
                IGlobalSelectionService gss = this.hmiSimpl.Services.GlobalSelectionService;
                if (gss != null)
                {
                    // ActiveView comes from the selection service and ActiveFrame from the focus
                    // service. Each is null when its service is missing.
                    retval = gss.ActiveView;
                }
                return retval;
            }
        }
        //---------------------------------------------------------------------
		public IView ActiveFrame
		{
			get
			{
				IView retval = null;
				IGlobalFocusService gss = this.hmiSimpl.Services.GlobalFocusService;
				if (gss != null)
				{
					retval = gss.ActiveView;
				}
				return retval;
			}
		}
        //---------------------------------------------------------------------
        /// <summary>
        /// gets the Isnapin for a hmi-resource type
        /// </summary>
        /// <param name="hmiObjectType">A hmi object type</param>
        /// <returns>the suitable snap in for the type</returns>
        public ISnapIn GetSnapInForHmiObject(System.Type hmiObjectType)
        {
            return SnapInHost[hmiObjectType];
        }
        //------------------------------------------------------------------
        /// <summary>
        /// gets the Isnapin for a iHmiObject
        /// </summary>
        /// <param name="hmiObj">A hmi object</param>
        /// <returns>the suitable snap in for the type</returns>
        public ISnapIn GetSnapInForHmiObject(IHmiObject hmiObj)
        {
            // Resolves by the object's HmiType, and a null hmiObj throws NullReferenceException.
            return GetSnapInForHmiObject(hmiObj.HmiType);
        }
        //------------------------------------------------------------------
        public SimpleProgressBar GetProgressBar(string id)
        {
            // Builds the same bar as the static overload, using the context this simplifier was
            // created with. The caller owns the bar and should Close or dispose it so Finish is
            // sent.
            return new SimpleProgressBar(id, this.hmiSimpl.Context);
        }
     	//---------------------------------------------------------------------
		/// <summary>
		/// returns a service of the tb
		/// </summary>
		/// <param name="serviceType">type of the service</param>
		/// <returns>the service</returns>
		public object GetService(System.Type serviceType)
		{
			return this.hmiSimpl.GetService(serviceType);
		}
		//---------------------------------------------------------------------
        /// <summary>
        /// helper to get progressbar
        /// </summary>
        /// <param name="id">to identify ProgressBar</param>
        /// <returns>the simple progressbar</returns>
        public static SimpleProgressBar GetProgressBar(string id, IContext context)
        {
            return new SimpleProgressBar(id,context);
        }
        /// <summary>
        /// UpdateCommandUI Suffix.
        /// </summary>
        private const string uptUi = ".UpdateCommandUI";
        /// <summary>
        /// Utility method to convert a given Command into an UpdateCommand.
        /// </summary>
        /// <param name="commandId">CommandId to convert</param>
        /// <returns>Converted CommandId</returns>
        public static string TransformCommandIDToUpdateUiCommand(string commandId)
        {
            // Appends the update suffix, so "Edit.Copy" becomes "Edit.Copy.UpdateCommandUI".
            // Command dispatch compares the result by exact string.
            return commandId + uptUi;
        }
		/// <summary>
		/// shows a context menu with global menu items that are not already contained in this menu
		/// </summary>
		/// <param name="resMan">the resourcemanager</param>
		/// <param name="menu">the menu</param>
		/// <param name="snapInType">the type of the snap-in the menu is shown in</param>
		public static void ShowContextMenuWithGlobalMenuItems(
			IResourceManager resMan,
			IContextMenuResource menu,
			System.Type snapInType)
		{
			// Non-global items are copied out before CreateContextMenuForInstance is called on the
			// menu, then handed back through AddItems afterwards. Items whose CommandID is global
			// are not re-added from this list. The capacity matches the item count, so the list
			// never grows.
			System.Collections.ArrayList arrLIst = new System.Collections.ArrayList(menu.ListOfItems.Count);
			foreach(IMenuItemResource itm in menu.ListOfItems)
			{
				if (!resMan.IsGlobalCommand(itm.CommandID))
				{
					arrLIst.Add(itm);
				}
			}
			resMan.CreateContextMenuForInstance(snapInType, menu);
			menu.AddItems(arrLIst);
		}
    }
}
