using System;
using System.Collections;
using MCOEMWorkbenchLib;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// FrameManager is responsible for the management of active utah frames.
	/// It gets the internal infos from IMCOEM_Simotion and represent this infos
	/// to the frameselection of GraphX.
	/// </summary>
	internal class FrameManager : IOEMConnection, IFrameManager  
	{
		/// <summary>
		/// the simple connection flag
		/// </summary>
		bool connected;

		/// <summary>
		/// The current oem snapin host.
		/// </summary>
		private IMCOEM_SnapInHost oemsnapinHost;

		/// <summary>
		/// The simotion implementation.
		/// </summary>
		IOEMSimotion simotion;

		/// <summary>
		/// The simotion integration interface.
		/// </summary>
		IOEMSimotionIntegration simotionIntegration;

		/// <summary>
		/// The Utah interfaces.
		/// </summary>
		IUtahInterfaces utahInterfaces;


		/// <summary>
		/// The reference to the last wrappedEditFrame.
		/// </summary>
		internal IWrappedUtahFrame lastWrappedEditFrame;

		bool focusChanging;
		bool activeFramesCreated;

		/// <summary>
		/// The last snap-in type requested for which resources where entered as active.
		/// </summary>
		System.Type lastSnapInType;

		/// <summary>
		/// The last saved active resources.
		/// </summary>
		ArrayList lastActiveResources = new ArrayList(0);

		/// <summary>
		/// Serive object to manage active resources.
		/// </summary>
		Siemens.Welrator.Hmi.Utah.Framework.Resources.IActiveResources activeResourceManager;

		/// <summary>
		/// Serive object to manage respond to events.
		/// </summary>
		Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager eventManager;

		/// <summary>
		/// Serive object to manage intercept and distribution of menu commands.
		/// </summary>
		Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter commandRouter;

		string clsidCurrentSimotionSnapIn = Siemens.Welrator.Hmi.Utah.TIA.Simotion.IntegrationHelper.SimotionGuidString(Guid.Empty);

		/// <summary>
		/// ctor
		/// </summary>
		public FrameManager()
		{
		}
	  
		void IOEMConnection.Connect(IOEMSimotion simotion)
		{
			this.simotion = simotion;
			this.simotionIntegration = simotion as IOEMSimotionIntegration;
			this.utahInterfaces = simotion as IUtahInterfaces;

			// we need the OEMHost
			this.oemsnapinHost = simotion.OEMSnapInHost;

			// flag to be satisfied
			this.connected = true;

		  // The handler is added on every Connect; Disconnect removes one instance, so Connect and
		  // Disconnect must stay paired.
		  this.EventManager.GetEvent("DeviceTypeChanged", true, EventPromoteFlags.Promote).Targets += new DeviceTypeChangeEventHandler(this.OnDeviceChangedEventHandler);
		}

		void IOEMConnection.Disconnect()
		{
		  if (this.EventManager != null)
		  {
			this.EventManager.GetEvent("DeviceTypeChanged", true, EventPromoteFlags.Promote).Targets -= new DeviceTypeChangeEventHandler(this.OnDeviceChangedEventHandler);
		  }

		  // Switches off the resources of the last edit frame while the services it needs are
		  // still set; the fields are cleared only afterwards.
		  this.OnActiveWrappedFrameChanged(null);

		  this.simotion = null;
		  this.simotionIntegration =  null;
		  this.utahInterfaces = null;
		  this.oemsnapinHost = null;
		  this.lastWrappedEditFrame = null;
		  this.lastActiveResources = null;
		  this.lastSnapInType = null;
		  this.activeResourceManager = null;
		  this.eventManager = null;
		  this.commandRouter = null;

	      this.connected = false;
		}

		// IOEMConnection
		bool IOEMConnection.IsConnected
		{
			get { return this.connected; }
		}

		void IFrameManager.OnFocusChanged(object pObj1)
		{
			if (!this.connected)
			{
				return;
			}

			// manage cases with intern focus switch
			if (this.focusChanging)
			{
				return;
			}

            object activeSnapIn = null;

            try
            {
			    // pObj1 holds the IMCOEM_SnapIn, the DockableFrame or our WrappedUtahFrame
				this.oemsnapinHost.GetActiveSnapIn(ref activeSnapIn);
			}
			catch(System.Runtime.InteropServices.COMException )
			{
				// nothing to do at.
			}
            
            if (activeSnapIn == null)            
                return;
			
			this.clsidCurrentSimotionSnapIn = IntegrationHelper.SimotionGuidString(Guid.Empty);
			IWrappedUtahFrame wrappedUtahFrame1 = activeSnapIn as IWrappedUtahFrame;
			((IFrameManager)this).EnforceTakeover();
			if (wrappedUtahFrame1 == null)
			{
				// focus on unhandled Frame
				this.lastWrappedEditFrame = null;
				FrameSelectedEventArgs newArgs = new FrameSelectedEventArgs(null);
				newArgs.SelectedFrame = null; // means we have changed to an unhandled snapin
				EventManager["FrameSelectedEvent"].Targets.Invoke(this, newArgs);

				if(activeSnapIn is IMCOEM_SnapIn)
				{
					string clsid;
					IMCOEM_SnapIn snapIn = activeSnapIn as IMCOEM_SnapIn;
					// store the clsid of the foreigen editor
					clsid = "";
					snapIn.GetCLSID(out clsid);
					this.clsidCurrentSimotionSnapIn = clsid;
				}
				IMCOEM_SnapInProperties snapInfo = activeSnapIn as IMCOEM_SnapInProperties;

				// is it the project navigator ??
				if ((snapInfo != null) && ((snapInfo.DisplayPosition == (uint)DisplayPosition.DockingDocument) ||
				  (snapInfo.DisplayPosition == (uint)DisplayPosition.InspectorWindow)))
				{
					// foreigen Snapin handles all frame related things on that position.
					this.HandleSwitchToSimotionEditor();
				}
				// The selection was ignored while the tree had focus; it is pushed to the
				// selection service now, then the edit-frame resources are switched off.
				if ((snapInfo != null) && (snapInfo.DisplayPosition == (uint)DisplayPosition.DockingPane0) &&
				  (this.simotion.HasProjectNavigatorFocus))
				{
					Guid parent;
					Guid selection;
					// remind the update of selection - at the time the tree was focused the selection was ignored by FrameManager.
					// restore the last "active" selection to the SelectionService - gives Synchronizer a chance to find out what is "active"
					// see also TreeHandler OnTreeSelectionChangedEvent
					this.simotion.GetSelectedObjectRaw(out parent, out selection);
					if( this.simotionIntegration.TreeHandler != null)
					{
						this.simotionIntegration.TreeHandler.UpdateSelectionService(parent);
					}
					this.HandleSwitchToSimotionEditor();
				}
				// other foreign adapted DockableFrames should handle a similar case.
			}
			else if (wrappedUtahFrame1.Frame is IEditFrame)
			{
				// standard Utah case.
				// a wrapped Utah frame with an edit view is activated.
				try
				{
					// check if wrapper has change 
					// (by now we are recieving not only a change to another wrapper window
					// but also double clicks onto the dockingpane - thus we ensure that we recieve change only
					// if the wrappedUtahFrame has ben activated )
					if (this.lastWrappedEditFrame == wrappedUtahFrame1)
						return;

					focusChanging = true;
					// let the framemanager handle the frame changed
					this.OnActiveWrappedFrameChanged(wrappedUtahFrame1);
					// forward the notification of a changed view
					ViewSelectedEventArgs argsView = new ViewSelectedEventArgs((IView)wrappedUtahFrame1.View);

					IEventManager evtManager = (IEventManager)this.utahInterfaces.ApplicationContext.GetService(typeof(IEventManager));
					evtManager["ViewSelectedEvent"].Targets.Invoke(this, argsView);
					
					// forward the notification of a changed frame
					FrameSelectedEventArgs newArgs = new FrameSelectedEventArgs(wrappedUtahFrame1.Frame);
					newArgs.SelectedFrame = wrappedUtahFrame1.Frame;
					EventManager["FrameSelectedEvent"].Targets.Invoke(this, newArgs);
					
					// Stored only after both events fired; if an event throws, the catch resets
					// focusChanging and the same frame is processed again next time.
					this.lastWrappedEditFrame = wrappedUtahFrame1;
			        
					// do some stupid but necessary case distinction between global screen innen local screen
					// visible change so that only visible frames can receive focus
					if (wrappedUtahFrame1.Frame.AssociatedView.GetType().ToString() == "Siemens.Welrator.Hmi.Utah.GraphX.DocumentView")
					{
						// Hiding and re-showing the GraphX document view toggles its visibility so
						// that only visible frames can receive focus.
						wrappedUtahFrame1.View.Control.Visible = false;
						wrappedUtahFrame1.View.Control.Visible = true;
					}
					focusChanging = false;
				}
				catch (Exception)
				{
					focusChanging = false;
				}
			}
			else
			{
				// focus on Framemanager controlled DockeanbleFrames which are not supporting edit operations
				FrameSelectedEventArgs newArgs = new FrameSelectedEventArgs(wrappedUtahFrame1.Frame);
				newArgs.SelectedFrame = wrappedUtahFrame1.Frame;
				EventManager["FrameSelectedEvent"].Targets.Invoke(this, newArgs);
				this.lastWrappedEditFrame = null;
			}
		}

		void IFrameManager.UnloadSnapIn(object pSnapIn)
		{
			if (!this.connected)
			{
				return;
			}
			IWrappedUtahFrame wrappedUtahFrame = pSnapIn as IWrappedUtahFrame;
			if (wrappedUtahFrame != null )
			{
				// normally we need no action here.
				// releasing the frames should be triggered at the end of ui 
				// activity of the "old" snapin. 
				// this cleanup is done via AllSnapInsClosed.

				// we are doing an unforeseen cleanup here if a simotion wrapped frame is closed.
				((IFrameManager)this).RemoveUnusedActiveFrames();
			}
		}

		void IFrameManager.RemoveUnusedActiveFrames()
		{
			if (!this.connected)
			{
				return;
			}

			// RemoveUnusedActiveFrames: releases every generated frame whose ID is not listed in
			// the ActiveResources of a connected, visible edit frame. Example: frames A, B and one
			// visible edit frame listing A; only B is released.
			ArrayList frames = ((IFrameGeneratorEx)this.simotionIntegration.FrameGenerator).AllFrames;
			ArrayList editFrames = ((IFrameGeneratorEx)this.simotionIntegration.EditFrameGenerator).AllFrames;

			// not all Frames have properties
			if(frames.Count == 0 || editFrames.Count == 0)
				return;

			// iterate through all created frame resources
			for(int i =0;i < frames.Count; i++)
			{
				IResource resourceToCheck = frames[i] as IResource;
				if(resourceToCheck.ID == "ProjectTreeFrame")
				{
					// don't release this frame, it still belongs to the simotion IDE
					continue;
				}
				bool isFrameUsed = false;
				// iterate through all still active resources
				for(int j =0;j < editFrames.Count && isFrameUsed ==false; j++)
				{
					object theFrame = editFrames[j]; 
					if((theFrame as IOEMConnection).IsConnected && 
					   ((theFrame as IControl).Visible))
					{
						// The ArrayList returned here is compared by string ID; non-string entries
						// never match.
						ArrayList frameResources = (theFrame as IDockableFrameExt).ActiveResources;
						for(int k = 0; k < frameResources.Count && isFrameUsed == false;k++)
						{
							if((frameResources[k] as string) == resourceToCheck.ID)
							{
								isFrameUsed = true;
							}
						}
					}
				}
				if(isFrameUsed ==false)
				{
					// the frame can be released.
					// because FrameGenerator still holds a reference the Frame will not be garabage 
					// collected, but we free the resources.
					resourceToCheck.Release();
				}
			}
		} // end of RemoveUnusedActiveFrames()
	  

		void IFrameManager.UpdateActiveMenues(int parentMenuId)
		{
			if (!this.connected)
			{
				return;
			}

			// Null after Disconnect or after an external snap-in took focus; no menus are updated
			// then.
			if(this.lastActiveResources == null)
				return;

			IResourceHelpers resourceHelper  = simotionIntegration.MenuGenerator as IResourceHelpers;

			for(int i =0;i < this.lastActiveResources.Count; i++)
			{	
				string resId = this.lastActiveResources[i] as string;
				IResource resource = resourceHelper.GetResource(resId) as IResource ;			

				if((resource != null) && (resource as IActiveMenu).IsActiveMenu)
				{
					(resource as Siemens.Welrator.Hmi.Utah.TIA.Simotion.Framework.Resources.MenuItemResource).UpdateUI();

				}			
			}			
		}
		string IFrameManager.ClsidCurrentSimotionSnapIn 
		{
			get{return this.clsidCurrentSimotionSnapIn;}
		}

		void IFrameManager.EnforceTakeover()
		{
			if (!this.connected)
			{
				return;
			}

			Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter cmdService = this.CommandRouter;
			if (cmdService != null)
			{
				cmdService.EnforceTakeOver();
			}
		}

		/// <summary>
		///  Handles activation notification of a DockableFrame.
		///  Because wrappedUtahFrame explicitly tells via IFrameManager.OnFocusChanged which DockableFrame
		///  has focus, there is no need to get it back via imcom_simotion.GetActiveSnapIn.
		/// </summary>
		/// <param name="wrappedUtahFrame">The wrapped frame object</param>
		private void OnActiveWrappedFrameChanged(IWrappedUtahFrame wrappedUtahFrame)
		{
			// A null frame means a foreign snap-in has focus: everything last switched on is
			// switched off against its own snap-in type, and the state is reset so the next
			// activation is treated as the first.
			if (wrappedUtahFrame == null)
			{
				// an external snapin is active!! 
				this.UpdateResources(this.lastActiveResources, false, this.lastSnapInType);
				this.lastSnapInType = null;
				this.lastActiveResources = null;
				return;
			}
	
			// paranoia test on right type
			IEditFrame editFrame = wrappedUtahFrame.Frame as IEditFrame;
			if (editFrame == null)
				return;

			try
			{
				System.Type snapInType = wrappedUtahFrame.Frame.AssociatedView.SnapIn.GetType();
				ArrayList resourceList = (wrappedUtahFrame.Frame as IDockableFrameExt).ActiveResources;
	
				// Example: last {A,B}, new {B,C}: common {B}, off {A} with the old snap-in type,
				// on {C} and again {B} with the new type, since resources are looked up per
				// snap-in type.
				if (lastActiveResources == null)
				{
					// very first call of activation
					this.UpdateResources(resourceList,true, snapInType);
				}
				else
				{
					//  Fetch all Frame Resources which are not switching the state - 
					//  because we shouldn't update them.
					ArrayList disjunctResources = this.GetDisjunctActiveResources(lastActiveResources, 
						resourceList);
					//  get the set of resources which switches to false
					ArrayList resourcesToRemove = this.ResourcesToRemove(lastActiveResources,disjunctResources);
					//  get the set of resources which switches to true
					ArrayList resourcesToActive = this.ResourcesToActive(resourceList,disjunctResources);


					//
					//  update the states
					//
					//  switch off the old resources
					this.UpdateResources(resourcesToRemove, false, this.lastSnapInType);
					//  switch on the new resources
					this.UpdateResources(resourcesToActive, true, snapInType);

					// Enable or disable the Utah framework resources which are active for both frames.
					// Because the different -type- frames may have different active tools (even if they are enbedded in one property dialog)
					// if the type of frame doesn't change all resources should already be enabled.
					this.UpdateResources(disjunctResources, true, snapInType);
				}

				//  Update the tabIcon of the PropertyFrame.
				this.UpdatePropertyViewIcon(wrappedUtahFrame);
				// Any exception above is swallowed, leaving the previous state in place.
				this.lastSnapInType = snapInType;
				this.lastActiveResources = resourceList;
			}
			catch (Exception)
			{
			}
		} // end of OnActiveWrappedFrameChanged

		/// <summary>
		/// Toolbars and dockable frames take the state directly; menus only when they are active
		/// menus. A failure on one resource is logged and the rest still run.
		/// </summary>
		private void UpdateResources(ArrayList resourcesToUpdate, bool state, System.Type snapInType)
		{
			if ((resourcesToUpdate == null) || (resourcesToUpdate.Count == 0))
			{
				return;
			}

			// create all frames before we enable them.
			if (state && (this.activeFramesCreated == false))
			{
				((IDelayedStartUp)this.simotionIntegration.FrameGenerator).RecreateResources();
				this.activeFramesCreated = true;
				this.simotionIntegration.FreezeMemoryZeroPercent();
			}

			for (int i = 0; i < resourcesToUpdate.Count; i++)
			{
				string resourceId = resourcesToUpdate[i] as string;
				if (resourceId == null)
					continue;
				IResource resource = ((IResourceManager)this.ActiveResourceManager).GetResource(resourceId, snapInType) as IResource;

				if (resource != null)
				{
					try
					{
						if (resource.Type == ResourceType.ToolBar)
						{
							// update only the absolutly required Utah IActiveResource interface.
							(resource as IToolBarResource).VisibleState = state;
						}
						if (resource.Type == ResourceType.DockableFrame)
						{
							//set the property "visible state" of an utah frame
							// this is not part of the active resource interface
							// it is a framework resource property
							(resource as IControl).Visible = state;
						}
						if ((resource.Type == ResourceType.Menu) && (resource is IActiveMenu) && (resource as IActiveMenu).IsActiveMenu)
						{
							(resource as IActiveMenu).VisibleState = state;
						}
					}
					catch (Exception ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
				}
			}
		}

		/// <summary>
		/// Sets the icon of the PropertyDialog tab according to the focused object.
		/// </summary>
		/// <param name="wrappedEditFrame">The wrapped frame.</param>
		private void UpdatePropertyViewIcon(IWrappedUtahFrame wrappedEditFrame)
		{
			// update the styles of active resources
			ArrayList frames = ((IFrameGeneratorEx)this.simotionIntegration.FrameGenerator).AllFrames;

			// not all Frames have properties -> nothing to check 
			if(frames != null && frames.Count == 0)
				return;
			
			// iterate through all created frame resources
			for(int i =0;i < frames.Count; i++)
			{
				IResource resourceToCheck = frames[i] as IResource;
				if(resourceToCheck.ID == "PropertyFrame" && 
				  (resourceToCheck as IOEMConnection).IsConnected)
				{
					IOEMSimotionWrapper wrapper = (resourceToCheck as 
						Siemens.Welrator.Hmi.Utah.TIA.Simotion.Framework.Resources.Frame).SimotionWrapper as 
						IOEMSimotionWrapper;
					wrapper.ChangeProperty((uint)DockableFramePropertieIds.DockableFrameProperty_TabIcon, 
						(wrappedEditFrame as IMCOEM_SnapInProperties).TabIcon);
				}
			}
		}

		/// <summary>
		/// Handles the case of after leaving a Simotion wrapped frame. 
		///    e.g. after closing a Property window we are back in the ProjectExplorer and shouldn't have 
		///    the elements of property frame active.
		/// </summary>
		private void HandleSwitchToSimotionEditor()
		{
			try
			{
				focusChanging = true;
				this.OnActiveWrappedFrameChanged(null);
				focusChanging = false;
			}
			catch (System.Exception ex)
			{
                ErrorService.AddMessageToLogFile(this, ex);
                focusChanging = false;
			}
		}

		/// <summary>
		/// returns the intersection of the lists as new array list
		/// </summary>
		/// <param name="lastActiveResources">The first set.</param>
		/// <param name="newActiveResources">The second set.</param>
		/// <returns></returns>
		private ArrayList GetDisjunctActiveResources(ArrayList lastActiveResources, ArrayList newActiveResources)
		{
			// Despite the name, returns the intersection, in the order of newActiveResources,
			// using string equality. Either list null or empty gives an empty result.
			ArrayList res = new ArrayList(3);
			// for sure the resource list not only contains our active resources also all those which are currently being closed.
			if (lastActiveResources == null ||
				newActiveResources == null ||
				lastActiveResources.Count == 0 ||
				newActiveResources.Count == 0)
				return res;

			for (int i = 0; i < newActiveResources.Count; i++)
			{
				bool found = false;
				for (int j = 0; j < lastActiveResources.Count && found == false; j++)
				{
					if ((string)newActiveResources[i] == (string)lastActiveResources[j])
					{
						found = true;
						res.Add(lastActiveResources[j]);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Gets the ResorcesToRemove as set [lastActiveResources] - set [disjunctResources]
		/// </summary>
		/// <param name="lastActiveResources">The set of active resource before the new activation.</param>
		/// <param name="disjunctResources">The disjunct Resourcesbetween the new an the old activation.</param>
		/// <returns></returns>
		private ArrayList ResourcesToRemove(ArrayList lastActiveResources, ArrayList disjunctResources)
		{
			// ResourcesToRemove and ResourcesToActive return the first list minus the second,
			// keeping order and duplicates.
			ArrayList res = new ArrayList(3);
			for (int i = 0; i < lastActiveResources.Count; i++)
			{
				bool found = true;
				for (int j = 0; j < disjunctResources.Count && found == true; j++)
				{
					if ((string)lastActiveResources[i] == (string)disjunctResources[j])
					{
						found = false;
					}
				}
				if (found)  // element not in second set -> this is a resource to remove
				{
					res.Add(lastActiveResources[i]);
				}
			}
			return res;
		}

		/// <summary>
		/// Gets the set of active resources as set [newActiveResources] - set [disjunctResources]
		/// </summary>
		/// <param name="newActiveResources">The set of active resource after the new activation.</param>
		/// <param name="disjunctResources">The disjunct resources between the new an the old activation.</param>
		/// <returns></returns>
		private ArrayList ResourcesToActive(ArrayList newActiveResources, ArrayList disjunctResources)
		{
			ArrayList res = new ArrayList(3);
			for (int i = 0; i < newActiveResources.Count; i++)
			{
				bool found = true;
				for (int j = 0; j < disjunctResources.Count && found == true; j++)
				{
					if ((string)newActiveResources[i] == (string)disjunctResources[j])
					{
						found = false;
					}
				}
				if (found)  // element not in second set -> this is a resource to activate
				{
					res.Add(newActiveResources[i]);
				}
			}
			return res;
		}

		/// <summary>
		/// Called when the device type has changed, views need a update in order  
		/// to see their DockPane.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="Siemens.Welrator.Hmi.Utah.Device.DeviceTypeChangeEventArgs"/> instance containing the event data.</param>
		private void OnDeviceChangedEventHandler(object sender, DeviceTypeChangeEventArgs args)
		{
			ArrayList frames = ((IFrameGeneratorEx)simotionIntegration.EditFrameGenerator).AllFrames;

			// Only ScreenSnapIn views whose folder device equals the changed device receive a
			// ViewSelectedEvent to reload; other views are left alone.
			foreach (IEditFrame frame in frames)
			{
              IView view = frame as IView;
              ViewSelectedEventArgs newArgs = new ViewSelectedEventArgs(view);

              // instead of releasing/relaoding the View we send a relaod event to the views. 
              // Implementing Views must handle the event appropriately.
              if((view.SnapIn != null) && (view.SnapIn.ToString() == "Siemens.Welrator.Hmi.Utah.GraphX.ScreenSnapIn"))
              {// currently this event only affects Screen Designer
                // this concept must be changed when more efficeent recycling concepts are implemented.
                System.Guid deviceInChange = ((ICachedObject)args.DeviceHmiObject).Id;
                System.Guid parentFolderDevice = ((ICachedObject)frame.FolderFrame.Device).Id;
                if(deviceInChange == parentFolderDevice)
                {
                    EventManager["ViewSelectedEvent"].Targets.Invoke(frame, newArgs);
                }
              }
			}
		}

		/// <summary>
		/// Gets the active resource manager.
		/// </summary>
		/// <value>The active resource manager.</value>
		private IActiveResources ActiveResourceManager
		{
			get
			{
				if (!this.connected)
				{
					return null;
				}

				if (this.activeResourceManager == null)
				{
					// we grab it on first need.
					// Owner of the service is Framework itself. The service points only to a singleton object.
					activeResourceManager = utahInterfaces.ApplicationContext.GetService(typeof(IResourceManager)) as IActiveResources;
				}
				return activeResourceManager;
			}

		}

		/// <summary>
		/// Gets the event manager.
		/// </summary>
		/// <value>The event manager.</value>
		private Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager EventManager
		{
			get
			{
				if (!this.connected)
				{
					return null;
				}

				if (this.eventManager != null)
					return this.eventManager;

				try
				{
					this.eventManager = (Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager)this.utahInterfaces.ApplicationContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager));
					return eventManager;
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the command router.
		/// </summary>
		/// <value>The command router.</value>
		private Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter CommandRouter
		{
			get
			{
				if (!this.connected)
				{
					return null;
				}

				if (this.commandRouter != null)
					return this.commandRouter;

				try
				{
					commandRouter = (Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter)utahInterfaces.ApplicationContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter));
					return commandRouter;
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the OEM snapin host.
		/// </summary>
		/// <value>The OEM snapin host.</value>
		private IMCOEM_SnapInHost OEMSnapinHost
		{
			get { return this.oemsnapinHost; }
		}
	}
}
