/*
 * OnlineManager connects to a host object through COM interfaces and drives the HMI devices of the
 * active project online, offline or into a download. Connect stores the host interfaces and
 * registers the device-selection interface; until that succeeds, connected stays false.
 * EnableOnlineProject and DownloadProject store the ICB as asyncServer, record currentJob,
 * subscribe to the abort notification and call DoOnlineActions, which counts the devices flagged
 * GoOnline, hooks transfer-service events and checks or transfers each device. Each finished event
 * counts aktualNumberOfHMIDevicesGoesOnline down, and when it reaches zero the handlers are
 * removed, the abort notification is released and FireProcessFinish reports the result. EventFired
 * reacts to an abort according to currentJob.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using MCOEMWorkbenchLib;
using MELBOURNE_Lib;
using Siemens.Welrator.Hmi.Utah;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Base;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.TIA.Step7;
using Siemens.Welrator.Hmi.Utah.Transfer;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Simotion.UtahSnapIn;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    /// <summary>
    /// Implements the host-facing online, download, device-selection and async-event interfaces,
    /// plus IOEMConnection and IOnlineManager, on one object, so all of them share the same
    /// connection fields, counters and event-handler fields.
    /// </summary>
    public class OnlineManager : 
							IMCOEM_OemOnline, 
							IMCOEM_DeviceOnlineSelection, 
							IMCOEM_OemDownload,
							IMCOEM_AsyncServerEvents, 
							IOEMConnection,
							IOnlineManager      
	{



		#region private members
		/// <summary>
		/// Host object passed to Connect; the snap-in host, utahInterfaces and simotionIntegration
		/// are all obtained from it, so every member that uses them needs Connect to have run
		/// first.
		/// </summary>
		IOEMSimotion simotion = null;
		/// <summary>
		/// The same host object cast to IOEMSimotionIntegration; it fires progress and online-state
		/// events and supplies the tree handler, the integrated projects and constants. It stays
		/// null until Connect.
		/// </summary>
		IOEMSimotionIntegration	simotionIntegration = null;

		/// <summary>
		/// Snap-in host taken from the host in Connect; StartAction reads the project online state
		/// from it, and IsCheckExtraSettingsDownloadHMIPropertySet casts it to IMCOEM_WBServer for
		/// workbench properties.
		/// </summary>
		IMCOEM_SnapInHost oemsnapinHost = null;
		/// <summary>
		/// Registration interface cast from the snap-in host in Connect; when the cast yields null,
		/// Connect throws inside its try, logs the exception and leaves connected false.
		/// </summary>
		IMCOEM_RegisterWithInterface oemregisterInterface = null;

		/// <summary>
		/// Becomes true only after Register succeeds in Connect and false again in Disconnect;
		/// GetDeviceList, SetDeviceOnlineSelected and LoadTargetDevice do nothing while it is
		/// false.
		/// </summary>
		bool                   connected = false;			

		/// <summary>
		/// Project COM object filled by the host's GetProject in Connect and released with
		/// ReleaseComObject in Disconnect.
		/// </summary>
		object actualProject = null;

		/// <summary>
		/// The host object cast to IUtahInterfaces; GetDeviceInfo uses its ApplicationContext to
		/// look up the Step7 service.
		/// </summary>
		IUtahInterfaces utahInterfaces = null;

		/// <summary>
		/// ICB of the most recent EnableOnlineProject, DisableOnlineProject or DownloadProject;
		/// every connect and disconnect of the abort notification is given this object.
		/// </summary>
		object asyncServer = null;
		/// <summary>
		/// Cookie for the abort-button subscription. The entry points subscribe only while it is
		/// zero, so a nonzero value from an earlier job is kept instead of subscribing again. Every
		/// disconnect call receives it by ref.
		/// </summary>
		uint cookieHost=0;

		/// <summary>
		/// Number of devices whose GoOnline flag was set during the last DoOnlineActions pass.
		/// </summary>
		int numberOfHMIDevicesGoesOnline = 0;
		/// <summary>
		/// Pending count of device completions. DoOnlineActions sets it to the flagged device
		/// count, and LoadTargetDevice sets it to the number of device folders. OnOnlineFinished
		/// and OnDownloadFinished count it down, and only at zero do they report the process
		/// finish.
		/// </summary>
		int aktualNumberOfHMIDevicesGoesOnline = 0;

		/// <summary>
		/// Kind of job started by the latest entry point; EventFired uses it to choose how to
		/// abort.
		/// </summary>
		enum TheJob {goingOnline=1, goingOffline=2, transfer=3}

		/// <summary>
		/// Never assigned until an entry point runs, so its initial value 0 matches no member and
		/// EventFired then falls through to its default case and ignores the event.
		/// </summary>
		TheJob currentJob;

		ITransferService transferService = null;
		/// <summary>
		/// Resolves ITransferService from the main project context on first read and caches it. If
		/// the lookup yields null, nothing is cached and the next read queries again.
		/// </summary>
		public ITransferService TransferService
		{
			get
			{
				if(transferService == null)
				{
					transferService = (UtahApplication.MainProjectContext as IServiceProvider).GetService(typeof(ITransferService)) as ITransferService;
				}
				return transferService;
			}
		}
		
		// Delegates
		TransferStatusEventHandler transferStatusEventHandler = null;
		/// <summary>
		/// A non-null handler field means that handler is currently subscribed. HookEvents
		/// subscribes only when the field is null and UnHookEvents sets it back to null, so
		/// repeated hooking never adds a handler twice. The finished handler field is shared
		/// between online and download, so whichever target is subscribed first stays until it is
		/// unhooked.
		/// </summary>
		TransferFinishedEventHandler transferFinishedEventHandler = null;
		TransferMessageEventHandler transferMessageEventHandler = null;
		TransferMessageBoxEventHandler transferMessageBoxEventHandler = null;
		TransferInputEventHandler transferInputEventHandler = null;
		#endregion

		#region constructor
		/// <summary>
		/// Does nothing; IOEMConnection.Connect must run before any member that touches the host,
		/// the integration or the snap-in host.
		/// </summary>
		public OnlineManager()
		{
		}
		#endregion  

        #region interface implementation of IMCOEM_OemOnline 
		/// <summary>
		/// Starts the online job. Ret defaults to ServerChecksPerhapsExecuted and becomes S_OK only
		/// when the progress service is set and DoOnlineActions returns true. Completion is
		/// reported later by OnOnlineFinished, either from the transfer service's finished event or
		/// at once when no device is flagged.
		/// </summary>
		void IMCOEM_OemOnline.EnableOnlineProject(object ICB,out UInt32 Ret)
		{
            bool connected = this.connected;

			UInt32 retValue = (UInt32)ErrorCodes.ServerChecksPerhapsExecuted;
			try 
            {
                // When the progress service cannot be set, nothing is started and Ret keeps its
                // default code.
                if (CompileManager.SetProgressbarServiceProperty(ICB, this, simotionIntegration) == true)
                {
                    this.asyncServer = ICB;
                    currentJob = TheJob.goingOnline;

                    // Subscribes to the abort button so that a user abort reaches EventFired while
                    // the job runs.
                    if (this.cookieHost == 0)
                        CompileManager.ConnectToAbortButtonNotification(asyncServer, this, out this.cookieHost);

                    bool success = DoOnlineActions(OnlineDownload.Online);
                    if (success)
                        retValue = (uint)ErrorCodes.S_OK;
				}
			}
			catch(Exception ex) 
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			finally 
			{
				// Assigning Ret in finally gives the out parameter a value even after a logged
				// exception.
				Ret = retValue;
			}
		}

		/// <summary>
		/// Takes every device offline through DoOfflineActions, which raises OnlineStopped for each
		/// one. No transfer events drive this path, so the method reports progress and completion
		/// itself.
		/// </summary>
		void IMCOEM_OemOnline.DisableOnlineProject(object ICB,out UInt32 Ret)
		{
			bool connected = this.connected;

			UInt32 retValue = (UInt32)ErrorCodes.ServerChecksPerhapsExecuted;
			try 
            {
				if (CompileManager.SetProgressbarServiceProperty(ICB, this, simotionIntegration) == true)
                {
                    this.asyncServer = ICB;
                    currentJob = TheJob.goingOffline;

                    if (this.cookieHost == 0)
                        CompileManager.ConnectToAbortButtonNotification(asyncServer, this, out this.cookieHost);

                    bool success = DoOfflineActions(OnlineDownload.Online);

                    if (success)
                        retValue = (UInt32)ErrorCodes.S_OK;

                    // Reports progress steps 20, 40, 60, 80 and 100 percent, five calls in all.
                    for (int i = 20; i <= 100; i += 20)
                        OnProgress(i);

                    // DoOfflineActions has already reset the pending count to zero whenever it
                    // visited a device, so this call skips the decrement, releases the abort
                    // subscription and fires OK or ServerChecksPerhapsExecuted according to
                    // success.
                    OnOnlineFinished(success);
                }
			}
			catch(Exception ex) 
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			finally 
			{
				Ret = retValue;
			}
		}

		

		//========================================================================
		//		GetDeviceInfo (OEM_OnlineSupport) 
		//------------------------------------------------------------------------
		/// <summary>
		/// Gets Information about all HMI devices, which could
		/// of OS download. Called by CPU-SIMOTION
		/// </summary>
		/// <param name="numDevices">
		/// [out]
		/// Number of HMI devices which are availble.
		/// </param>
		/// <param name="deviceInfo">
		/// [out]
		/// Pointer to OEM_DeviceInfo structure array containing HMI device information.
		/// </param>
		void IMCOEM_OemOnline.GetDeviceInfo(out int numDevices, out IntPtr deviceInfo)
		{
			numDevices = 0;
			deviceInfo = System.IntPtr.Zero;

			try
			{
				// Each lookup runs only if the previous one produced a value, so a missing
				// integration, manager host or project leaves the later values null and skips the
				// body.
				IntegratedUtahProjectList integratedUtahProjectList = simotionIntegration != null ? simotionIntegration.IntegratedUtahProjects : null;
				IManagerHost managerHost = integratedUtahProjectList != null ? UtahApplication.MainProjectContext.GetService(typeof(IManagerHost)) as IManagerHost : null;
				IProjectManager projectManager = managerHost != null ? managerHost[TypeResolver.Project] as IProjectManager : null;
				IHmiProject project = projectManager != null ? projectManager.GetMainProject() as IHmiProject : null;
				IStep7Service step7Service = utahInterfaces.ApplicationContext.GetService(typeof(IStep7Service)) as IStep7Service;

				IHmiObjects hmiObjects = managerHost != null ? managerHost[TypeResolver.Device] : null;
				if (hmiObjects != null && project != null)
				{
					using (IHmiObjectCollection hmiObjCollection = hmiObjects.GetHmiObjectCollection())
					{
						IEnumerator hmiEnumerator = hmiObjCollection.GetEnumerator();
						
						// Three parallel arrays sized by the collection count are filled by
						// advancing the enumerator exactly Count times.
						Step7OD[] s7od = new Step7OD[hmiObjCollection.Count];
						string[] devNames = new string[hmiObjCollection.Count];
						bool[] onlineState = new bool[hmiObjCollection.Count];

						for (int i = 0; i < hmiObjCollection.Count; i++)
						{
							hmiEnumerator.MoveNext();
							IHmiObject hmiObj = hmiEnumerator.Current as IHmiObject;
							IHmiDevice device = hmiObj.Device as IHmiDevice;

							// The Step7 service fills s7od[i] through the ref parameter with the
							// station object descriptor for this device in the main project.
							step7Service.GetStep7StationOD(project, device, ref s7od[i]);
							
							devNames[i] = hmiObj.Name;
							onlineState[i] = (hmiObj.Device as IHmiDevice).GoOnline;
						}

						// fill component device array
						OemDeviceInfo[] devInfo = new OemDeviceInfo[hmiObjCollection.Count];

						// Copies each descriptor field by field into the marshalable OemDeviceInfo
						// layout, together with the device name and its GoOnline flag.
						for (int i = 0; i < hmiObjCollection.Count; i++)
						{
                            devInfo[i].s7od.EnvID = s7od[i].ulEnvID;
                            devInfo[i].s7od.EnvType = s7od[i].ulEnvType;
                            devInfo[i].s7od.ObjectID = s7od[i].ulObjID;
                            devInfo[i].s7od.ObjectType = s7od[i].ulObjType;
                            devInfo[i].s7od.UnitID = s7od[i].ulUnitID;
                            devInfo[i].s7od.UnitType = s7od[i].ulUnitType;

							devInfo[i].deviceName = devNames[i];
							devInfo[i].onlineState = onlineState[i];
						}

						// now report back
						numDevices = hmiObjCollection.Count; 
						// Marshalled size of one entry. With an empty collection, indexing
						// devInfo[0] throws; the exception is logged and deviceInfo stays
						// IntPtr.Zero with numDevices 0.
						int sizeOfDevice = Marshal.SizeOf(devInfo[0]); 
						// One contiguous CoTaskMem block holds all entries; it is not freed here
						// but handed to the caller through deviceInfo.
						deviceInfo = Marshal.AllocCoTaskMem(numDevices * sizeOfDevice);
						IntPtr pir = deviceInfo;
						for (int i = 0; i < numDevices; i++)
						{
							// fDeleteOld is false because the block is freshly allocated and holds
							// no earlier structure to release; the name field is written as a
							// newly allocated BSTR.
							Marshal.StructureToPtr(devInfo[i], pir, false);	// only one needed, ...the sizes are same
							// Advances by one entry size; for 3 entries of size S, they are
							// written at offsets 0, S and 2S.
							pir = new IntPtr(pir.ToInt64() + sizeOfDevice);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		
		}
        #endregion

        #region IMCOEM_AsyncServerEvents

        /// <summary>
        /// Handles the abort notification. For a transfer it cancels the transfer service first.
        /// For online or offline jobs it only tears down and reports the finish.
        /// </summary>
        void IMCOEM_AsyncServerEvents.EventFired(uint eventID, object eventArg)
		{
            switch (this.currentJob)
            {
                case TheJob.transfer:
                    {
                        try
                        {                           
                            // Cancels the running transfer before the handlers are removed, then
                            // AbortOnlineDownload reports OK.
                            if (this.TransferService != null)
                                TransferService.Cancel();
                               
                            this.AbortOnlineDownload(OnlineDownload.Download);       
                            return;              
                        }
                        catch (Exception ex)
                        {
                            // If cancelling or tearing down throws, this path tears down again and
                            // reports ServerChecksNotExecuted instead of OK.
                            UnHookEvents(OnlineDownload.Download);
                            CompileManager.DisconnectFromAbortButtonNotification(asyncServer, this, ref cookieHost);
                            CompileManager.FireProcessFinish(ErrorCodes.ServerChecksNotExecuted, this, simotionIntegration);

                            ErrorService.AddMessageToLogFile(this, ex);
                            return;
                        }
                    }
                case TheJob.goingOnline:
                case TheJob.goingOffline:
                    {
                        // Going online or offline uses no cancel call; removing the online
                        // handlers and reporting the finish ends the job.
                        AbortOnlineDownload(OnlineDownload.Online);
                        return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// Unhooks the handlers for the given action first, so a later finished event cannot
        /// decrement the counter or fire a second process finish. It then releases the abort
        /// subscription and reports OK.
        /// </summary>
        private void AbortOnlineDownload(OnlineDownload what)
        {
            this.UnHookEvents(what);
            CompileManager.DisconnectFromAbortButtonNotification(this.asyncServer, this, ref this.cookieHost);
            CompileManager.FireProcessFinish(ErrorCodes.OK, this, this.simotionIntegration);
        }

        #endregion

        #region IOnlineManager
        /// <summary>
        /// Chooses the action from the host's project online state: a state of 1 runs
        /// DoOnlineActions, and any other value runs DoOfflineActions. Unlike the COM entry points,
        /// it neither stores an ICB, sets currentJob nor subscribes to the abort button.
        /// </summary>
        bool IOnlineManager.StartAction(OnlineDownload what)
        {
            bool success = true;

            UInt32 state = 0;
            this.oemsnapinHost.GetProjectOnlineState(ref state);

            if (state == 1)
                success = this.DoOnlineActions(what);
            else
                success = this.DoOfflineActions(what);

            return success;
        }
        #endregion

        #region IMCOEM_OemDownload, IMCOEM_DeviceOnlineSelection, IOEMConnection
        /// <summary>
        /// Transfers the devices behind the given tree item ids, but only while connected. Item ids
        /// that are not device folders are skipped.
        /// </summary>
        void IOnlineManager.LoadTargetDevice(ref Guid[] objectIds)
		{
            bool connected = this.connected;
			if(connected==true)
            {
				Guid guid;
			   	TreeItem treeItem=null;
				ITreeHandler treeHandler = simotionIntegration.TreeHandler;
				// The pending counter is set to the number of passed device folders, so each
				// finished transfer counts down toward the final report.
				aktualNumberOfHMIDevicesGoesOnline = 0;
				// First pass over the ids counts only device folders, so that each later finished
				// event counts toward this number.
				for (int i = 0; i < objectIds.Length; i++)
					if ((treeHandler as TreeHandler).ItemList.GetTreeItem(objectIds[i]).IsDeviceFolder)
						aktualNumberOfHMIDevicesGoesOnline++;
				// Second pass performs the transfers in the same order.
				for (int i = 0; i < objectIds.Length; i++)
				{
					guid = (Guid) objectIds[i];
					treeItem = (treeHandler as TreeHandler).ItemList.GetTreeItem(guid);
					if(treeItem.IsDeviceFolder) 
					{
						if(TransferService != null && treeHandler != null) 
						{
							IHmiObject hmiObject = treeHandler.GetHmiObject(guid);
							// The folder's instance handle is resolved against the main project
							// context to reach the HMI object whose device is transferred.
							HmiObjectHandle onlineState = (hmiObject as IHmiFolder).FolderInstance;
							IHmiObject hmiObj = onlineState.GetHmiObject(UtahApplication.MainProjectContext);
							// Called for each folder, but handlers are only added while their
							// fields are null, so each event gets one subscription.
							this.HookEvents(OnlineDownload.Download);
							
							// The returned result is not examined here; completion is counted
							// through the finished event that calls OnDownloadFinished.
							TransferService.TransferSync(hmiObj.Device as IHmiDevice, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards a percentage as a progress event with empty text. It is subscribed to
		/// TransferServiceStatus and is also called directly by DisableOnlineProject. Exceptions
		/// are logged, not rethrown.
		/// </summary>
		public void OnProgress(int percent)
		{
			try
			{
				ProgressEventArgs e = new ProgressEventArgs((UInt16)percent, "");
				simotionIntegration.FireProcessProgress(this, e);
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Finished handler for downloads. Each call counts the pending number down, and the call
		/// that reaches zero unhooks the download handlers. With two devices, the first call goes
		/// from 2 to 1 and reports nothing, and the second goes from 1 to 0, unhooks and fires the
		/// finish. A call with the count already at zero fires the finish directly.
		/// </summary>
		public void OnDownloadFinished(bool success)
		{
			try
			{
				if(0 < aktualNumberOfHMIDevicesGoesOnline)
				{
					aktualNumberOfHMIDevicesGoesOnline--;

					if(aktualNumberOfHMIDevicesGoesOnline == 0)
					{
						this.UnHookEvents(OnlineDownload.Download);
					}
				}

				if(aktualNumberOfHMIDevicesGoesOnline == 0)
				{
					CompileManager.DisconnectFromAbortButtonNotification(asyncServer, this, ref cookieHost);

					// When the project is dirty and the download failed, the integration is told
					// to ignore its next save.
					int isDirty = 0;
					(simotionIntegration as IMCOEM_SnapIn).IsDirty(out isDirty);
					if (isDirty > 0 && !success)
					{
						simotionIntegration.IgnoreNextSave = true;
					}

					// Success reports OK; failure reports ServerChecksNotExecuted.
					if(success)
					{
						CompileManager.FireProcessFinish(ErrorCodes.OK, this, simotionIntegration);
					}
					else
					{
						CompileManager.FireProcessFinish(ErrorCodes.ServerChecksNotExecuted, this, simotionIntegration);
					}
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Finished handler for the online job, with the same countdown as OnDownloadFinished.
		/// Failure here reports ServerChecksPerhapsExecuted, and no dirty check is made.
		/// </summary>
		public void OnOnlineFinished(bool success)
		{
			try
			{
				if(0 < this.aktualNumberOfHMIDevicesGoesOnline)
				{
					this.aktualNumberOfHMIDevicesGoesOnline--;
					if(this.aktualNumberOfHMIDevicesGoesOnline == 0)
					{
						this.UnHookEvents(OnlineDownload.Online);
					}
				}

				if(this.aktualNumberOfHMIDevicesGoesOnline == 0)
				{
                    CompileManager.DisconnectFromAbortButtonNotification(this.asyncServer, this, ref this.cookieHost);

					if(success)
					{
						CompileManager.FireProcessFinish(ErrorCodes.OK, this, simotionIntegration);
					}
					else
					{
						CompileManager.FireProcessFinish(ErrorCodes.ServerChecksPerhapsExecuted, this, simotionIntegration);
					}
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Message handler for transfers. The text passes through PrepareMessage when the service
		/// exists, and is always added as MessageClass.Warning with the received severity.
		/// </summary>
		public void OnMessage(MessageSeverity sev, string message)
		{
			try
			{
				if(TransferService != null)
				{
					message = TransferService.PrepareMessage(message, true);
				}
				IntegrationHelper.AddMessage(this, MessageClass.Warning, sev, message);
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Message-box handler for downloads. The call goes to ITransferManager; when the manager
		/// is missing or throws, the default button is returned.
		/// </summary>
		public int OnDownloadMessageBox(string message, string caption, int lastError, int iType, int iDefaultButton)
		{
			int iRet = iDefaultButton;

			try
			{
				ITransferManager manager = UtahApplication.MainProjectContext.GetService(typeof(ITransferManager)) as ITransferManager;
				if(manager != null)
				{
					iRet = manager.TransferMessageBox(message, caption, lastError, iType, iDefaultButton);
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}

			return iRet;
		}

		/// <summary>
		/// Input handler for downloads; it returns an empty string when no ITransferManager exists
		/// or the call throws.
		/// </summary>
		public string OnDownloadInput(string message, string caption)
		{
			string input = "";
			try
			{
				ITransferManager manager = UtahApplication.MainProjectContext.GetService(typeof(ITransferManager)) as ITransferManager;
				if(manager != null)
				{
					input = manager.TransferInput(message, caption);
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}

			return input;
		}
		#endregion

		#region IOEMConnection
		/// <summary>
		/// Stores the host interfaces before the try, so they stay set even when registration fails
		/// and connected remains false.
		/// </summary>
		void IOEMConnection.Connect(IOEMSimotion simotion)
		{

			this.simotion = simotion;
			this.oemsnapinHost = simotion.OEMSnapInHost;

			// Save the IUtahInterface for accessing 
			// the DeviceManager for retrieving the Device Online State.
			utahInterfaces = simotion as IUtahInterfaces;

			// Fetches the project COM object into actualProject; Disconnect releases it.
			simotion.OEMSnapInHost.GetProject(ref this.actualProject);

			simotionIntegration = simotion as IOEMSimotionIntegration;

			try
			{
				oemregisterInterface = this.simotion.OEMSnapInHost as IMCOEM_RegisterWithInterface;

				if(oemregisterInterface == null)
					throw new Exception("No Simotion IMCOEM_RegisterWithInterface interface available !");

				System.Type snapin = simotion.GetType();
				System.Type type = this.GetType();

                // Looks up this class's IMCOEM_DeviceOnlineSelection interface type by name and
                // registers its GUID with the host's type GUID, so the host can call GetDeviceList
                // and SetDeviceOnlineSelected.
                System.Type integ = type.GetInterface("IMCOEM_DeviceOnlineSelection");
               
				oemregisterInterface.Register(snapin.GUID, integ.GUID, 0);
				connected = true;

			}

			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Releases the project COM object once and clears connected, after which the selection
		/// methods and LoadTargetDevice do nothing.
		/// </summary>
		void IOEMConnection.Disconnect()
		{
			if(oemregisterInterface != null)
			{
				System.Type snapin = simotion.GetType();
				System.Type type = this.GetType();
			}
			if(actualProject != null)
			{
				Marshal.ReleaseComObject(actualProject);
				actualProject = null;
			}
			connected = false;
		}


		/// <summary>
		/// Reports whether Connect completed its registration.
		/// </summary>
		bool IOEMConnection.IsConnected
		{
			get { return connected; } 
		}

		#endregion

		#region IMCOEM_DeviceOnlineSelection
		/// <summary>
		/// Returns three parallel CoTaskMem arrays of Int32 values: BSTR name pointers, IPicture
		/// interface pointers and selection flags. When not connected, or on a logged exception,
		/// all outputs stay zero.
		/// </summary>
		void IMCOEM_DeviceOnlineSelection.GetDeviceList (
		/*[out]*/ out int listSize,
		/*[out]*/ out IntPtr deviceNames,
		/*[out]*/ out IntPtr icons,
		/*[out]*/ out IntPtr selected)
		{
         
			bool selectedDevice = true;
			int index = 0;
			// init output parameters
			listSize   = 0;
			deviceNames = (IntPtr) 0;
			icons       = (IntPtr) 0;
			selected    = (IntPtr) 0;
		
			if  ( connected == false)  return;

			try
			{
				IntegratedUtahProjectList integratedUtahProjects = simotionIntegration.IntegratedUtahProjects;

				IManagerHost objManager = UtahApplication.MainProjectContext.GetService(typeof(IManagerHost)) as IManagerHost;
                    
				Guid currentProject = integratedUtahProjects.ActiveHmiProject.Project.Id;
				IOEMSnapInHost snapinHost = integratedUtahProjects.SnapInHost;
                
				IHmiObjects hmiObjects = objManager[TypeResolver.Device];
				if(hmiObjects !=null)
				{
					using (IHmiObjectCollection hmiObjCollection = hmiObjects.GetHmiObjectCollection())
					{
						IEnumerator hmiEnumerator = hmiObjCollection.GetEnumerator();

						// First pass only counts the devices to size the arrays.
						while (hmiEnumerator.MoveNext())
						{ 
							index++;
						}
		  
						string name = string.Empty;

						int[] devs = new int[index];
						stdole.IPicture ipicture;
						
						int[] devIcon = new int[index];
						int[] devSel = new int[index];

                     

						int ii = 0;
						// Resets the enumerator for a second pass that fills the arrays.
						hmiEnumerator.Reset();
						while (hmiEnumerator.MoveNext())
						{ 
							IHmiObject hmiObject = hmiEnumerator.Current as IHmiObject;

							simotionIntegration.TreeHandler.GetNodeInfo(hmiObject);
						
							name = hmiObject.Name;
						
							// StringToBSTR allocates a BSTR for each name; that memory is not
							// released here, and its pointer goes out in deviceNames.
							devs[ii] = (int)Marshal.StringToBSTR(name);

							// The icon comes from the device object manager rather than from each
							// object, so every entry is built from the same source icon. When it
							// is null, the entry stays 0.
							Icon icon = ((IHmiObjectManagerResources)hmiObjects).GetInstanceIcon();
                        
							if(icon != null)
							{
								ipicture = IntegrationHelper.GetPicture(icon);
								devIcon[ii] = (int)Marshal.GetComInterfaceForObject(ipicture, typeof(stdole.IPicture));
							}
							
							
							// The selection entry is 1 when the device's GoOnline flag is set and
							// 0 otherwise.
							bool goOnline = (hmiObject.Device as IHmiDevice).GoOnline;
							
							if(goOnline == false)
							{
								devSel[ii] = 0;
							}
							else if (goOnline == selectedDevice)
							{
								devSel[ii] = 1;
							}
							else
							{
								continue;
							}
							
							ii++;
						}

						// listSize is the count from the first pass, which also sized all three
						// arrays.
						listSize = index;
						deviceNames = Marshal.AllocCoTaskMem(devs.Length * (Marshal.SizeOf(typeof(IntPtr))));
						Marshal.Copy(devs, 0, deviceNames, devs.Length);

						icons = Marshal.AllocCoTaskMem(devIcon.Length * (Marshal.SizeOf(typeof(Int32))));
						Marshal.Copy(devIcon, 0, icons, devIcon.Length);
						
                   
						selected = Marshal.AllocCoTaskMem(devSel.Length*(Marshal.SizeOf(typeof(Int32))));
						Marshal.Copy( devSel, 0, selected, devSel.Length);




					}
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Returns the official name of the device's type from IDeviceTypeService, or an empty
		/// string when the type or the service is missing.
		/// </summary>
		string GetDeviceTypeName(IHmiObject hmiObject)
		{
			string ret = string.Empty;
			
			IntegratedUtahProjectList integratedUtahProjects = simotionIntegration.IntegratedUtahProjects;

			Type type = (hmiObject.Device as IHmiDevice).DeviceType;

			if(type != null)
			{
				IDeviceTypeService service = (UtahApplication.MainProjectContext as IServiceProvider).GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
				if(service != null)
				{
					ret += service.GetDeviceOfficalName(type);
				}
			}

			return ret;
		}

		/// <summary>
		/// Sets GoOnline on the first device whose name equals deviceName by ordinal,
		/// case-sensitive comparison: false when Selected is 0, true for any other value. If no
		/// name matches, nothing changes.
		/// </summary>
		void IMCOEM_DeviceOnlineSelection.SetDeviceOnlineSelected (string deviceName, int Selected)
		{
			if  ( connected == false)  return;

			try
			{
				IntegratedUtahProjectList integratedUtahProjects = simotionIntegration.IntegratedUtahProjects;
				if(integratedUtahProjects != null)
				{
					string name = string.Empty;

					Guid currentProject = integratedUtahProjects.ActiveHmiProject.Project.Id;
					IOEMSnapInHost snapinHost = integratedUtahProjects.SnapInHost;

					IManagerHost objManager = UtahApplication.MainProjectContext.GetService(typeof(IManagerHost)) as IManagerHost;
                    
					IHmiObjects hmiObjects = objManager[TypeResolver.Device];
					if(hmiObjects != null)
					{
						using (IHmiObjectCollection hmiObjCollection = hmiObjects.GetHmiObjectCollection())
						{
							IEnumerator hmiEnumerator = hmiObjCollection.GetEnumerator();

							while (hmiEnumerator.MoveNext())
							{ 
								IHmiObject hmiObject = hmiEnumerator.Current as IHmiObject;
								name = hmiObject.Name;
								if(name==deviceName)
								{
									int sel = Selected;
									if(sel == 0)
									{
										(hmiObject.Device as IHmiDevice).GoOnline = false;
										break;
									}
									(hmiObject.Device as IHmiDevice).GoOnline = true;
									break;
								}
								
							}


						}
					}
				}
			}
			catch(Exception ex) 
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

        #endregion

        #region IMCOEM_OemDownload
        /// <summary>
        /// Starts a download. When the extra-settings property reads false, it reports the finish
        /// as OK right away, provided the progress service was set, and returns OK without
        /// transferring. Otherwise Ret defaults to ServerChecksNotExecuted and becomes OK only when
        /// DoOnlineActions succeeds.
        /// </summary>
        void IMCOEM_OemDownload.DownloadProject(object ICB,out UInt32 Ret)
		{
            bool connected = this.connected;

            bool retVal = CompileManager.SetProgressbarServiceProperty(ICB, this, simotionIntegration);

            if (this.IsCheckExtraSettingsDownloadHMIPropertySet() == false)
            {
                if (retVal)
                    CompileManager.FireProcessFinish(ErrorCodes.OK, this, simotionIntegration);

                Ret = (UInt32)ErrorCodes.OK;     
                return;
            }    

			UInt32 retValue = (UInt32)ErrorCodes.ServerChecksNotExecuted;
            
			try 
            {
				if (retVal == true)
                {
                    this.asyncServer = ICB;
                    currentJob = TheJob.transfer;

                    if (this.cookieHost == 0)
                        CompileManager.ConnectToAbortButtonNotification(asyncServer, this, out this.cookieHost);

                    bool success = this.DoOnlineActions(OnlineDownload.Download);
                    if (success)
                        retValue = (uint)ErrorCodes.OK;
                }

                
			}
			catch(Exception ex) 
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			finally 
			{
				Ret = retValue;
			}
		}

		void IMCOEM_OemDownload.DownloadObject(object ICB, string objID, out UInt32 Ret)
		{
			Ret = (uint)ErrorCodes.OK;
		}
		#endregion

		#region private methods		

		/// <summary>
		/// Subscribes the handlers for an action and returns false only if subscribing the finished
		/// handler fails. Online hooks status, message and OnOnlineFinished; download also hooks
		/// the message box and input handlers, with OnDownloadFinished. Returns true without
		/// subscribing when no transfer service exists.
		/// </summary>
		private bool HookEvents(OnlineDownload forWhatAction)
		{
			bool ret = true;
			if(TransferService != null)
            {
                OnlineDownload onlineDownload = forWhatAction;
                switch(onlineDownload)
                {
                    case OnlineDownload.Online:
                        {
                            try
                            {
                                if (transferStatusEventHandler == null)
                                {
                                    transferStatusEventHandler = new TransferStatusEventHandler(OnProgress);
                                    TransferService.TransferServiceStatus += transferStatusEventHandler;
                                }
                                if (transferMessageEventHandler == null)
                                {
                                    transferMessageEventHandler = new TransferMessageEventHandler(OnMessage);
                                    TransferService.TransferServiceMessage += transferMessageEventHandler;
                                }
                            }
                            catch(Exception exHook)
                            {
                                // A failure among the first handlers is only logged; the method
                                // still tries to attach the finished handler.
                                ErrorService.AddMessageToLogFile(this, exHook);
                            }
                            try
                            {
                                if (transferFinishedEventHandler == null)
                                {
                                    transferFinishedEventHandler = new TransferFinishedEventHandler(OnOnlineFinished);
                                    TransferService.TransferServiceFinished += transferFinishedEventHandler;
                                }
                            }
                            catch(Exception exHook)
                            {
                                // Without a finished handler the job could never report
                                // completion, so this rolls back the other handlers, releases the
                                // abort subscription and reports ServerChecksNotExecuted itself.
                                if(transferStatusEventHandler != null)
                                {
                                    TransferService.TransferServiceStatus -= transferStatusEventHandler;
                                    transferStatusEventHandler = null;
                                }
                                if(transferMessageEventHandler != null)
                                {
                                    TransferService.TransferServiceMessage -= transferMessageEventHandler;
                                    transferMessageEventHandler = null;
                                }

                                CompileManager.DisconnectFromAbortButtonNotification(asyncServer, this, ref cookieHost);
                                CompileManager.FireProcessFinish(ErrorCodes.ServerChecksNotExecuted, this, simotionIntegration);

                                ErrorService.AddMessageToLogFile(this, exHook);
                                ret = false;
                            }
                            break;
                        }
                    case OnlineDownload.Download:
                        {
                            try
                            {
                                if (transferStatusEventHandler == null)
                                {
                                    transferStatusEventHandler = new TransferStatusEventHandler(OnProgress);
                                    TransferService.TransferServiceStatus += transferStatusEventHandler;
                                }
                                if (transferMessageEventHandler == null)
                                {
                                    transferMessageEventHandler = new TransferMessageEventHandler(OnMessage);
                                    TransferService.TransferServiceMessage += transferMessageEventHandler;
                                }
                                if (transferMessageBoxEventHandler == null)
                                {
                                    transferMessageBoxEventHandler = new TransferMessageBoxEventHandler(OnDownloadMessageBox);
                                    TransferService.TransferServiceMessageBox += transferMessageBoxEventHandler;
                                }
                                if (transferInputEventHandler == null)
                                {
                                    transferInputEventHandler = new TransferInputEventHandler(OnDownloadInput);
                                    TransferService.TransferServiceInput += transferInputEventHandler;
                                }
                            }
                            catch (Exception exHook)
                            {
                                ErrorService.AddMessageToLogFile(this, exHook);
                            }
                            try
                            {
                                if (this.transferFinishedEventHandler == null)
                                {
                                    this.transferFinishedEventHandler = new TransferFinishedEventHandler(OnDownloadFinished);
                                    TransferService.TransferServiceFinished += transferFinishedEventHandler;
                                }
                            }
                            catch (Exception exHook)
                            {
                                if (transferStatusEventHandler != null)
                                {
                                    TransferService.TransferServiceStatus -= transferStatusEventHandler;
                                    transferStatusEventHandler = null;
                                }
                                if (transferMessageEventHandler != null)
                                {
                                    TransferService.TransferServiceMessage -= transferMessageEventHandler;
                                    transferMessageEventHandler = null;
                                }
                                if (transferMessageBoxEventHandler != null)
                                {
                                    TransferService.TransferServiceMessageBox -= transferMessageBoxEventHandler;
                                    transferMessageBoxEventHandler = null;
                                }
                                if (transferInputEventHandler != null)
                                {
                                    TransferService.TransferServiceInput -= transferInputEventHandler;
                                    transferInputEventHandler = null;
                                }
                                
                                CompileManager.DisconnectFromAbortButtonNotification(asyncServer, this, ref cookieHost);
                                CompileManager.FireProcessFinish(ErrorCodes.ServerChecksNotExecuted, this, simotionIntegration);

                                ErrorService.AddMessageToLogFile(this, exHook);
                                ret = false;
                            }
                            break;
                        }
                }
            }

			return ret;
		}

		/// <summary>
		/// Removes the handlers of the given action and clears their fields. Online removes status,
		/// message and finished; download also removes the message box and input handlers.
		/// Exceptions are logged.
		/// </summary>
		private void UnHookEvents(OnlineDownload forWhatAction)
		{
			try
			{
				if(TransferService != null)
				{
					switch(forWhatAction)
					{
						case OnlineDownload.Online:
							if(transferStatusEventHandler != null)
							{
								TransferService.TransferServiceStatus -= transferStatusEventHandler;
								transferStatusEventHandler = null;
							}
							if(transferMessageEventHandler != null)
							{
								TransferService.TransferServiceMessage -= transferMessageEventHandler;
								transferMessageEventHandler = null;
							}

							if(transferFinishedEventHandler != null)
							{
								TransferService.TransferServiceFinished -= transferFinishedEventHandler;
								transferFinishedEventHandler = null;
							}
							break;
                        case OnlineDownload.Download:
                            if (transferStatusEventHandler != null)
                            {
                                TransferService.TransferServiceStatus -= transferStatusEventHandler;
                                transferStatusEventHandler = null;
                            }
                            if (transferMessageEventHandler != null)
                            {
                                TransferService.TransferServiceMessage -= transferMessageEventHandler;
                                transferMessageEventHandler = null;
                            }
                            if (transferMessageBoxEventHandler != null)
                            {
                                TransferService.TransferServiceMessageBox -= transferMessageBoxEventHandler;
                                transferMessageBoxEventHandler = null;
                            }
                            if (transferInputEventHandler != null)
                            {
                                TransferService.TransferServiceInput -= transferInputEventHandler;
                                transferInputEventHandler = null;
                            }
                            if (transferFinishedEventHandler != null)
                            {
                                TransferService.TransferServiceFinished -= transferFinishedEventHandler;
                                transferFinishedEventHandler = null;
                            }
							break;
					}
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Transfers one device synchronously and returns its result, or TransferSuccess when no
		/// service exists. An exception tears down the download handlers and the abort
		/// subscription, reports ServerChecksNotExecuted and returns TransferError.
		/// </summary>
		private TransferResults DoDeviceTransfer(IHmiDevice device)
		{
			TransferResults ret = TransferResults.TransferSuccess;
			try
			{
				if(TransferService != null)
				{
					ret = TransferService.TransferSync(device, null);

				}
			}
			catch(Exception ex)
			{
                this.UnHookEvents(OnlineDownload.Download);
                CompileManager.DisconnectFromAbortButtonNotification(asyncServer, this, ref cookieHost);
                CompileManager.FireProcessFinish(ErrorCodes.ServerChecksNotExecuted, this, simotionIntegration);

				ErrorService.AddMessage(this, OutputChannels.Status, MessageClass.Warning, MessageLevels.NoRuntimeProblem, "Unexpected Error", null, null);

				ErrorService.AddMessageToLogFile(this, ex);
				ret = TransferResults.TransferError;
			}

			return ret;
		}

		/// <summary>
		/// Online counterpart of DoDeviceTransfer. It checks the device version and, on an
		/// exception, unhooks the online handlers and reports ServerChecksPerhapsExecuted with an
		/// Error-class status message.
		/// </summary>
		private TransferResults DoCheckVersion(IHmiDevice device)
		{
			TransferResults ret = TransferResults.TransferSuccess;
			try
			{
				if(TransferService != null)
				{
					ret = TransferService.CheckVersion(device);
				}
			}
			catch(Exception ex)
			{
                this.UnHookEvents(OnlineDownload.Online);
                CompileManager.DisconnectFromAbortButtonNotification(asyncServer, this, ref cookieHost);
                CompileManager.FireProcessFinish(ErrorCodes.ServerChecksPerhapsExecuted, this, simotionIntegration);

				ErrorService.AddMessage(this, OutputChannels.Status, MessageClass.Error, MessageLevels.NoRuntimeProblem, "Unexpected Error", null, null);

				ErrorService.AddMessageToLogFile(this, ex);
				ret = TransferResults.TransferError;
			}

			return ret;
		}


		/// <summary>
		/// Goes through all devices and taske the desired actions (what)
		/// </summary>
		/// <param name="what"></param>
		/// <returns></returns>
		private bool DoOnlineActions(OnlineDownload what)
		{
			bool ret = true;
			OnlineStateEventArgs onlineStateEventArgs = null;
			Guid guid = Guid.Empty;
			IManagerHost objManager = null;
			IHmiObjects hmiObjs = null;
			ITreeHandler treeHandler = null;
			TransferResults transferRes = TransferResults.TransferError;
			// If resolving the device manager or tree handler throws, the abort subscription is
			// released and a finish code is fired per action: ServerChecksPerhapsExecuted for
			// online, ServerChecksNotExecuted for download. hmiObjs or treeHandler then stays null
			// and the device loop is skipped.
			try
			{
				objManager = UtahApplication.MainProjectContext.GetService(typeof(IManagerHost)) as IManagerHost;
				hmiObjs = objManager[TypeResolver.Device];
				treeHandler = simotionIntegration.TreeHandler;
			}
			catch(Exception ex)
			{
                CompileManager.DisconnectFromAbortButtonNotification(this.asyncServer, this, ref this.cookieHost);
                switch(what)
				{
					case OnlineDownload.Online:
                        CompileManager.FireProcessFinish(ErrorCodes.ServerChecksPerhapsExecuted, this, this.simotionIntegration);
						break;
					case OnlineDownload.Download:
                        CompileManager.FireProcessFinish(ErrorCodes.ServerChecksNotExecuted, this, this.simotionIntegration);
						break;
				}

				ErrorService.AddMessage(this, OutputChannels.Status, MessageClass.Error, MessageLevels.NoRuntimeProblem, "Unexpected Error", null, null);

                ErrorService.AddMessageToLogFile(this, ex);
			}

			if(hmiObjs != null && treeHandler != null)
			{
				IHmiObjectCollection hmiObjCollection = null;
				try
				{
					hmiObjCollection = hmiObjs.GetHmiObjectCollection();
				}
				catch(Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
				// Without a collection there is nothing to iterate and the call returns false.
				if(hmiObjCollection == null)
					return false;

				using (hmiObjCollection) 
				{
					IEnumerator hmiEnumerator = hmiObjCollection.GetEnumerator();
					// First pass counts flagged devices. With 3 devices of which 2 are flagged,
					// both counters become 2, so the job completes after two finished events.
					numberOfHMIDevicesGoesOnline = aktualNumberOfHMIDevicesGoesOnline = 0;
					while (hmiEnumerator.MoveNext())
					{
						IHmiObject hmiObj = hmiEnumerator.Current as IHmiObject;
						if((hmiObj.Device as IHmiDevice).GoOnline)
							numberOfHMIDevicesGoesOnline++;
					}
					aktualNumberOfHMIDevicesGoesOnline = numberOfHMIDevicesGoesOnline;

					// At least one device is online
					if(numberOfHMIDevicesGoesOnline > 0)
					{
						// When hooking fails, HookEvents has already reported the finish, so no
						// device is processed.
						if(HookEvents(what))
						{
							DeviceOnlineState state;
							hmiEnumerator.Reset();
							while (hmiEnumerator.MoveNext())
							{ 
								IHmiObject hmiObj = hmiEnumerator.Current as IHmiObject;

								// Tree folder id of the device, used as the key of its
								// online-state event.
								guid = treeHandler.GetFolderId(hmiObj.Device.Id);

								// Check if online
								if((hmiObj.Device as IHmiDevice).GoOnline)
								{
									// Transfer
									switch(what)
									{
										case OnlineDownload.Online:
											{
												// Maps the version check to an online state: success
												// gives OnlineSuccessful, error gives
												// OnlineNotPossibleTransferError, and cancel gives
												// OnlineDeviceError and makes the result false. Any
												// other result raises no event.
												transferRes = DoCheckVersion(hmiObj.Device as IHmiDevice);
												switch(transferRes)
												{
													case TransferResults.TransferSuccess:
														state = DeviceOnlineState.OnlineSuccessful;
														onlineStateEventArgs = new OnlineStateEventArgs(state, guid);
														simotionIntegration.FireOnlineStateEvent(this, onlineStateEventArgs);
														break;
													case TransferResults.TransferError:
														state = DeviceOnlineState.OnlineNotPossibleTransferError;
														onlineStateEventArgs = new OnlineStateEventArgs(state, guid);
														simotionIntegration.FireOnlineStateEvent(this, onlineStateEventArgs);
														break;
													case TransferResults.Cancel: // Cancel from message box or when some message occured
														state = DeviceOnlineState.OnlineDeviceError;
														onlineStateEventArgs = new OnlineStateEventArgs(state, guid);
														simotionIntegration.FireOnlineStateEvent(this, onlineStateEventArgs);
														ret = false;
														break;
												}
												break;
											}
										case OnlineDownload.Download:
											{
												// For a download, an error or cancel makes the
												// result false, but the loop still goes on to the
												// remaining devices.
												transferRes = DoDeviceTransfer(hmiObj.Device as IHmiDevice);
												switch(transferRes)
												{
													case TransferResults.TransferSuccess:
														break;
													case TransferResults.TransferError:
														ret = false;
														break;
													case TransferResults.Cancel:
														ret = false;
														break;
													default:
														break;
												}
												break;
												
											}
									}
								}
								// Offline 
								else
								{
									// An unflagged device gets OnlineWillNotNotGoOnline when going
									// online and is skipped silently during a download.
									switch(what)
									{
										case OnlineDownload.Online:
											state = DeviceOnlineState.OnlineWillNotNotGoOnline;
											onlineStateEventArgs = new OnlineStateEventArgs(state, guid);
											simotionIntegration.FireOnlineStateEvent(this, onlineStateEventArgs);
											break;
									}
								}
							}
						}
					}
					// Offline all devices
					else
					{
						// With no flagged device no transfer will raise a finished event, so the
						// matching finished handler is called with true; the counter is zero, so
						// it reports the finish at once.
						switch(what)
						{
							case OnlineDownload.Online:
								OnOnlineFinished(true);
								break;
							case OnlineDownload.Download:
								OnDownloadFinished(true);
								break;
						}
					}
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Returns true only when the device manager was found and no exception occurred. For
		/// online, each device gets an OnlineStopped event and the pending counter is zeroed; for
		/// download, no event is raised.
		/// </summary>
		private bool DoOfflineActions(OnlineDownload what)
		{
			bool ret = false;
			Guid guid = Guid.Empty;
			try
			{
				IManagerHost objManager = UtahApplication.MainProjectContext.GetService(typeof(IManagerHost)) as IManagerHost;
				IHmiObjects hmiObjs = objManager[TypeResolver.Device];
				ITreeHandler treeHandler = simotionIntegration.TreeHandler;

				if(hmiObjs !=null)
				{
					using (IHmiObjectCollection hmiObjCollection = hmiObjs.GetHmiObjectCollection())
					{
						IEnumerator hmiEnumerator = hmiObjCollection.GetEnumerator();
						while (hmiEnumerator.MoveNext())
						{ 
							IHmiObject hmiObj = hmiEnumerator.Current as IHmiObject;
							guid = treeHandler.GetFolderId(hmiObj.Device.Id);

							switch(what)
							{
								case OnlineDownload.Online:
									aktualNumberOfHMIDevicesGoesOnline = 0;
									OnlineStateEventArgs e = new OnlineStateEventArgs(DeviceOnlineState.OnlineStopped, guid);
									simotionIntegration.FireOnlineStateEvent(this, e);
									break;
							}

						}
					}
					ret = true;
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}

			return ret;
		}


		/// <summary>
		/// Returns true if the settings extra properties 'CHECK_EXTRA_SETTINGS_DOWNLOAD_HMI' is inserted and
		/// if it's value is true.
		/// </summary>
		/// <returns>attribute is available and settings is true</returns>
		private bool IsCheckExtraSettingsDownloadHMIPropertySet()
		{
			bool ret = true;

			IMCOEM_WBServer oemWbServer = null;
			object propertyBag = null;
			OEM_UMCWorkbenchProperties umcWorkbenchProperties;
			object value = null;
			IntPtr intPtr = new System.IntPtr(0);

			try
			{
				if(this.oemsnapinHost != null)
					oemWbServer = this.oemsnapinHost as IMCOEM_WBServer;
			
				umcWorkbenchProperties = OEM_UMCWorkbenchProperties.ExtraSettings;

				// Reads the ExtraSettings property bag from the workbench server, when the snap-in
				// host exposes one.
				if(oemWbServer != null)
					oemWbServer.GetWorkbenchProperties (umcWorkbenchProperties, ref propertyBag);

				if(propertyBag != null)
				{
                    // The property name is a constant supplied by the integration, read through
                    // the COM IPropertyBag interface.
                    string valueName = this.simotionIntegration.GetConstant(ConstantsID.PropertyCheckExtraSettingsDownloadHMI);
                    (propertyBag as IPropertyBag).Read(valueName, out value, intPtr);

					// Releases the bag's COM reference once the value has been read.
					Marshal.ReleaseComObject(propertyBag);
				}

				// If no server, bag or property produced a value, unboxing null throws
				// NullReferenceException; a non-bool value throws InvalidCastException. Both are
				// caught and logged, and the result stays true.
				if((bool)value == false)
					ret = false;
			}
			catch(InvalidCastException ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			catch(NullReferenceException ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}

			return ret;
		}

        /// <summary>
        /// Unmanaged layout of one device entry written by GetDeviceInfo: the station descriptor, a
        /// BSTR name and a bool that marshals by default as a 4-byte Win32 BOOL.
        /// </summary>
        public struct OemDeviceInfo
        {
            public OEM_S7OD s7od;
            [MarshalAs(UnmanagedType.BStr)]
            public String deviceName;
            public bool onlineState;
        }

		#endregion
	}	
}
