/*
 * Connects an engineering host's asynchronous build, rebuild, check and clean requests to HMI
 * compile and consistency-check services, and stores one persisted setting that can skip HMI
 * compilation entirely. A host call records the job and the callback object, subscribes to the
 * host's abort notification, then starts work on the ES2RT service (compile and rebuild) or the
 * transfer service (consistency check). Those services report back through the event handlers
 * hooked here, which forward progress and finally unhook, drop the abort subscription and report
 * one finish code through the progress interface. The skip flag travels as an 8-digit ASCII length
 * header followed by ASCII digits in a host-provided named stream.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Security;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Timers;
using System.Runtime.InteropServices;
using Utah = Siemens.Welrator.Hmi.Utah;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    /// <summary>
    /// Holds per-job state (current job, callback object, abort cookie, count of devices still
    /// being checked, event delegates) in fields, so one instance runs one job at a time, and each
    /// finish path must clear that state before the next job.
    /// </summary>
    public class CompileManager : MCOEMWorkbenchLib.IMCOEM_OemCompiler, MCOEMWorkbenchLib.IMCOEM_AsyncServerEvents, IOEMConnection, ICompileManager, ISimotionPersistence
    {
        #region RegistryStream

        //UTG-12421: Compile without HMI: every object which supports IPersistStream gets two streams, for user and shared, here a stream for own usage

        private const string HEADERFORMAT = "d8";
        /// <summary>
        /// Width of the ASCII length prefix written with the "d8" format, so the header always
        /// fills exactly 8 bytes when the total length has at most 8 digits.
        /// </summary>
        private const int HEADERLENGTH = 8;
        private const int registeredCompilerStreamVersion = 1;
        private string registeredCompilerStreamName = "UTAHINTEGRATION_COMPILER";
        /// <summary>
        /// The persisted flag compares against these two values: 1 means skip HMI work and report
        /// success at once, 0 means compile normally.
        /// </summary>
        private int constDontCompileHMIProject = 1;
        private int constCompileHMIProject = 0;
        /// <summary>
        /// -1 marks "never loaded or saved", and it stays -1 when no host is connected because Load
        /// then returns early; -1 matches neither constant, so the HMI project is compiled.
        /// </summary>
        private int translateWithoutHMI = -1;

        /// <summary>
        /// Every read calls Load first, so the value comes fresh from the host stream whenever a
        /// host is connected; when none is connected the cached field is returned unchanged.
        /// </summary>
        public int TranslateWithoutHMI
        {
            get
            {
                ((ISimotionPersistence)this).Load();
                return translateWithoutHMI;
            }
            set
            {
                // Saving only on a real change avoids rewriting the stream; Save itself does
                // nothing while disconnected, so a value set then lives only in memory until the
                // next successful Load overwrites it.
                if (translateWithoutHMI != value)
                {
                    translateWithoutHMI = value;
                    ((ISimotionPersistence)this).Save();
                }
            }
        }

        int ISimotionPersistence.Version
        {
            get
            {
                return registeredCompilerStreamVersion;
            }
        }

        string ISimotionPersistence.StreamName
        {
            get
            {
                return registeredCompilerStreamName;
            }
        }

        /// <summary>
        /// Reads the length header, then exactly the remaining bytes, and parses them as the flag;
        /// any short read or non-positive data length leaves the field at its previous value.
        /// </summary>
        void ISimotionPersistence.Load()
        {
            // Requires a connected host whose snap-in host also implements the workbench server
            // interface that can open streams.
            if (!((IOEMConnection)this).IsConnected || simotion.OEMSnapInHost == null || !(simotion.OEMSnapInHost is MCOEMWorkbenchLib.IMCOEM_WBServer))
            {
                return;
            }

            MCOEMWorkbenchLib.IStream stream = null;
            try
            {
                MCOEMWorkbenchLib.IMCOEM_WBServer server = simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;
                server.OpenReadIStreamEx(((ISimotionPersistence)this).StreamName, ref stream, ((ISimotionPersistence)this).Version, 0);
            }
            catch (COMException ex)
            {
                // A stream that cannot be opened is treated as "compile the HMI project", so a
                // project that never saved the flag builds normally.
                translateWithoutHMI = constCompileHMIProject;
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                return;
            }
            catch (NullReferenceException ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                return;
            }

            try
            {
                uint headerRead = 0;
                byte[] buffer = new byte[HEADERLENGTH];
                // The COM read fills the managed buffer starting at its first element and reports
                // the byte count actually read in headerRead.
                stream.RemoteRead(ref buffer[0], (uint)HEADERLENGTH, ref headerRead);
                if (headerRead != HEADERLENGTH)
                {
                    return;
                }

                ASCIIEncoding encoding = new ASCIIEncoding();
                string header = encoding.GetString(buffer);
                // The header holds the total length including itself; for the flag value 1 the
                // header is "00000009", giving 9 - 8 = 1 data byte.
                int totalLength = int.Parse(header);
                // A header of exactly "00000008" or less yields no data, and the method keeps the
                // current value.
                int dataLength = totalLength - HEADERLENGTH;
                if (dataLength <= 0)
                {
                    return;
                }

                uint dataRead = 0;
                buffer = new byte[dataLength];
                stream.RemoteRead(ref buffer[0], (uint)dataLength, ref dataRead);
                if (dataRead != dataLength)
                {
                    return;
                }

                string data = encoding.GetString(buffer);
                // For a stored "-1" the data length is 2 and the flag becomes -1 again.
                translateWithoutHMI = int.Parse(data);
            }
            catch (NullReferenceException ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
            finally
            {
                // Commit and release run on every path once the stream was opened, including the
                // early returns after short reads, so the COM reference is never held past this
                // call.
                if (stream != null)
                {
                    stream.Commit(0);
                    Marshal.ReleaseComObject(stream);
                }
            }
        }

        /// <summary>
        /// Writes the mirror image of Load: an 8-digit total length, then the flag's decimal
        /// digits, so Load can size its second read from the header.
        /// </summary>
        void ISimotionPersistence.Save()
        {
            if (!((IOEMConnection)this).IsConnected || simotion.OEMSnapInHost == null || !(simotion.OEMSnapInHost is MCOEMWorkbenchLib.IMCOEM_WBServer))
            {
                return;
            }

            MCOEMWorkbenchLib.IStream stream = null;
            try
            {
                MCOEMWorkbenchLib.IMCOEM_WBServer server = simotion.OEMSnapInHost as MCOEMWorkbenchLib.IMCOEM_WBServer;
                server.OpenWriteIStreamEx(((ISimotionPersistence)this).StreamName, ref stream, ((ISimotionPersistence)this).Version, 0);
            }
            catch (NullReferenceException ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                return;
            }

            try
            {
                // For the flag 0 the data is "0", the total is 9 and the header "00000009"; for -1
                // the data is "-1", the total 10 and the header "00000010".
                string data = translateWithoutHMI.ToString();
                int totalLength = data.Length + HEADERLENGTH;
                string header = totalLength.ToString(HEADERFORMAT);
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] buffer = encoding.GetBytes(header);
                uint headerWritten = 0;
                stream.RemoteWrite(ref buffer[0], (uint)HEADERLENGTH, ref headerWritten);
                if (headerWritten != HEADERLENGTH)
                {
                    return;
                }

                buffer = encoding.GetBytes(data);
                uint dataWritten = 0;
                // The length guard keeps buffer[0] from being indexed on an empty array;
                // int.ToString always yields at least one digit, so the data block is written in
                // practice.
                if (buffer.Length > 0)
                {
                    stream.RemoteWrite(ref buffer[0], (uint)data.Length, ref dataWritten);
                    if (dataWritten != data.Length)
                    {
                        return;
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Commit(0);
                    Marshal.ReleaseComObject(stream);
                }
            }
        }

        #endregion

        #region connect

        /// <summary>
        /// Job state shared by the host callbacks: asyncServer is the callback object of the
        /// running job, and a cookieHost of 0 means no abort-button subscription is active.
        /// </summary>
        private bool connected = false;
        private IOEMSimotion simotion = null;
        private IOEMSimotionIntegration simotionIntegration = null;
        private object asyncServer = null;
        private uint cookieHost = 0;
        /// <summary>
        /// The first counter holds how many devices take part in the current consistency check; the
        /// second counts down as each device's check finishes and triggers the final report at
        /// zero.
        /// </summary>
        private int numberOfHMIDevicesGoesOnline = 0;
        private int aktualNumberOfHMIDevicesGoesOnline = 0;
        private Siemens.Welrator.Hmi.Utah.Transfer.ITransferService transferService = null;
        private Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.IEs2rtService es2rtService = null;
        /// <summary>
        /// Stores the host object and its integration view; the integration reference is null when
        /// the host does not implement that interface, and the build, check and finish paths use
        /// it.
        /// </summary>
        void IOEMConnection.Connect(IOEMSimotion simotion)
        {
            this.simotion = simotion;
            this.simotionIntegration = simotion as IOEMSimotionIntegration;
            connected = true;
        }

        /// <summary>
        /// Only clears the flag, which makes Load and Save no-ops; the stored host references stay
        /// in place.
        /// </summary>
        void IOEMConnection.Disconnect()
        {
            connected = false;
        }

        bool IOEMConnection.IsConnected
        {
            get
            {
                return connected;
            }
        }
        /// <summary>
        /// Resolves the transfer service from the main project context on first successful access
        /// and caches it; while no context or service exists it returns null and retries on the
        /// next access.
        /// </summary>
        public Siemens.Welrator.Hmi.Utah.Transfer.ITransferService TransferService
        {
            get
            {
                if (transferService == null)
                {
                    if (Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext != null)
                    {
                        transferService = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.Transfer.ITransferService)) as Siemens.Welrator.Hmi.Utah.Transfer.ITransferService;
                    }
                }

                return transferService;
            }
        }

        /// <summary>
        /// Same lazy lookup as TransferService, for the ES2RT service that compiles and rebuilds
        /// the target device.
        /// </summary>
        public Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.IEs2rtService Es2rtService
        {
            get
            {
                if (es2rtService == null)
                {
                    if (Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext != null)
                    {
                        es2rtService = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.IEs2rtService)) as Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.IEs2rtService;
                    }
                }
                return es2rtService;
            }
        }
        #endregion

        #region Check Consistence
        /// <summary>
        /// Delegates are kept so the same instances can be removed later, and a non-null field
        /// marks that the handler is currently subscribed.
        /// </summary>
        Siemens.Welrator.Hmi.Utah.Transfer.TransferStatusEventHandler transferStatusEventHandler = null;
        Siemens.Welrator.Hmi.Utah.Transfer.TransferFinishedEventHandler transferFinishedEventHandler = null;
        Siemens.Welrator.Hmi.Utah.Transfer.TransferMessageEventHandler transferMessageEventHandler = null;

        /// <summary>
        /// carries out a consistency check.
        /// </summary>
        /// <returns>If true the consistence of project is ok.</returns>
        bool ICompileManager.CheckConsistence()
        {
            //check for device
            bool consistent = true;
            // Per-device result from DoCheckConsistence: 0 consistent, 1 inconsistent, 2 failed
            // with an exception that DoCheckConsistence has already reported to the host.
            int consistent1 = 0;
            Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjects handyDevice = null;

            try
            {
                Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost handyDeviceService = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost)) as Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost;
                if (handyDeviceService != null)
                {
                    handyDevice = handyDeviceService[Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Device];
                }

                if (handyDevice != null)
                {
                    using (Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectCollection collection = Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectsCollections.GetHmiObjectCollection(handyDevice))
                    {
                        IEnumerator enu = (collection as IEnumerable).GetEnumerator();

                        // Both counters restart at zero for each check so leftovers from an
                        // earlier run cannot delay or trigger the final report.
                        numberOfHMIDevicesGoesOnline = aktualNumberOfHMIDevicesGoesOnline = 0;
                        Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject currentDevice;
                        while (enu.MoveNext())
                        {
                            currentDevice = (enu.Current as Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject);

                            // Only devices marked to go online are counted and later checked;
                            // others are ignored in both passes.
                            if ((currentDevice.Device as Siemens.Welrator.Hmi.Utah.Device.IHmiDevice).GoOnline)
                            {
                                numberOfHMIDevicesGoesOnline++;
                            }
                        }

                        // The countdown starts at the full count before any device is checked,
                        // because each per-device finish call decrements it.
                        aktualNumberOfHMIDevicesGoesOnline = numberOfHMIDevicesGoesOnline;

                        if (numberOfHMIDevicesGoesOnline > 0)
                        {
                            //Building Device
                            if (HookTransferEvents())
                            {
                                // The second pass rewinds the same enumerator instead of creating
                                // a new one, so the collection's enumerator has to support Reset.
                                enu.Reset();

                                Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject currentDevice2;
                                while (enu.MoveNext())
                                {
                                    currentDevice2 = (enu.Current as Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject);

                                    if ((currentDevice2.Device as Siemens.Welrator.Hmi.Utah.Device.IHmiDevice).GoOnline)
                                    {
                                        consistent1 = DoCheckConsistence((currentDevice2.Device as Siemens.Welrator.Hmi.Utah.Device.IHmiDevice));
                                        // One inconsistent device makes the whole result false;
                                        // later consistent devices do not turn it back to true.
                                        if (consistent1 != 0)
                                        {
                                            consistent = false;
                                        }
                                        // A code of 2 skips the countdown because
                                        // DoCheckConsistence has already unhooked and reported the
                                        // error; for two devices returning 1 and 0, the calls go
                                        // 2→1 and 1→0, and the last one reports the check error.
                                        if (consistent1 != 2)
                                        {
                                            OnCheckConsistencyFinished(consistent);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                consistent = false;
                            }
                        }
                        else
                        {
                            // With no device marked to go online the check succeeds at once and
                            // the host receives an OK finish.
                            OnCheckConsistencyFinished(consistent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If no device manager or device collection is found, the method returns true
                // without sending a finish to the host; only an exception reaches this error
                // report.
                DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);
                FireProcessFinish(ErrorCodes.E_CM_CHECK_CONSISTENCY_ERROR, this, this.simotionIntegration);
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
            return consistent;
        }

        /// <summary>
        /// Progress of the consistency check.
        /// Callback for TransferSevice.TransferStatus
        /// </summary>
        /// <param name="percent">The progress.</param>
        public void OnCheckConsistencyProgress(int percent)
        {
            try
            {
                // The percent value is cast to ushort, so it is expected in the range 0 to 65535,
                // normally 0 to 100; the text part is left empty.
                ProgressEventArgs args = new ProgressEventArgs((ushort)percent, "");
                this.simotionIntegration.FireProcessProgress(this, args);
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// The result of the consistency check.
        /// Callback for TransferSevice.TransferFinished
        /// </summary>
        /// <param name="success">If true the operation has finished successfully.</param>
        public void OnCheckConsistencyFinished(bool success)
        {
            try
            {
                // The decrement is guarded so extra finish calls, such as a cancel after the
                // countdown already reached zero, cannot push the counter negative.
                if (aktualNumberOfHMIDevicesGoesOnline > 0)
                {
                    aktualNumberOfHMIDevicesGoesOnline--;

                    if (aktualNumberOfHMIDevicesGoesOnline == 0)
                    {
                        UnHookTransferEvents();
                    }
                }

                // The finish code goes to the host once the countdown is at zero, whether this
                // call brought it there or it was already zero.
                if (aktualNumberOfHMIDevicesGoesOnline == 0)
                {
                    DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                    if (success)
                    {
                        FireProcessFinish(ErrorCodes.E_CM_OK, this, this.simotionIntegration);
                    }
                    else
                    {
                        FireProcessFinish(ErrorCodes.E_CM_CHECK_CONSISTENCY_ERROR, this, this.simotionIntegration);
                    }
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Message during consistency check.
        /// Callback for TransferSevice.TransferMessage
        /// </summary>
        /// <param name="sev">MessageSeverity.</param>
        /// <param name="message">The message to display.</param>
        public void OnCheckConsistencyMessage(Siemens.Welrator.Hmi.Utah.Transfer.MessageSeverity sev, string message)
        {
            // The message is passed through the transfer service's preparation step when that
            // service is available; otherwise the raw text is shown.
            if (TransferService != null)
            {
                message = TransferService.PrepareMessage(message, true);
            }

            IntegrationHelper.AddMessage(this, 1, sev, message);
        }

        /// <summary>
        /// Progress of the compliation. 
        /// Callback for ES2RT.Es2rtServiceStatus
        /// </summary>
        /// <param name="percent">The progress.</param>
        public void OnCompileProgress(int percent)
        {
            try
            {
                ProgressEventArgs args = new ProgressEventArgs((ushort)percent, "");
                this.simotionIntegration.FireProcessProgress(this, args);
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// The result of the rt object saving.
        /// Callback for ES2RT.Es2rtSaveFinished
        /// </summary>
        /// <param name="linkResult">If true the operation has finished successfully.</param>
        public void OnSavingRTObjectFinished(bool linkResult)
        {
            // Handler for the ES2RT save-finished event, which ends a compile or rebuild job.
            try
            {
                // Unhooking first keeps a later job from receiving this job's events, and dropping
                // the abort subscription resets cookieHost to 0 so the next job subscribes again.
                UnHookEsToRtEvents();
                DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                if (linkResult)
                {
                    FireProcessFinish(ErrorCodes.E_CM_OK, this, this.simotionIntegration);
                }
                else
                {
                    FireProcessFinish(ErrorCodes.E_CM_COMPILE_ERROR, this, this.simotionIntegration);
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        #endregion

        #region implementation of IMCOEM_OemCompiler

        /// <summary>
        /// Returns 0 to the host at once; the real outcome arrives later as a finish code from
        /// OnSavingRTObjectFinished, from a cancel, or from an error path.
        /// </summary>
        void MCOEMWorkbenchLib.IMCOEM_OemCompiler.BuildProjectAsynch(object ICB, out uint Ret)
        {
            // Set before anything else so the integration skips the next save request while this
            // build is running.
            simotionIntegration.IgnoreNextSave = true;
            //
            // ProgressBar for UTAH-build
            //
            bool result = SetProgressbarServiceProperty(ICB, this, this.simotionIntegration);

            // Reading TranslateWithoutHMI reloads the flag from the host stream, so a value
            // changed in the host takes effect on the next build.
            if (constDontCompileHMIProject == TranslateWithoutHMI)
            {
                // The immediate OK finish is sent only when the progress interface was set up;
                // otherwise nothing is reported for this call.
                if (result)
                {
                    FireProcessFinish(ErrorCodes.E_CM_OK, this, this.simotionIntegration);
                }

                Ret = 0;
                return;
            }
            uint retVal = 0;
            try
            {
                // Compile HMI Project
                if (result)
                {
                    currentJob = TheJob.Compile;
                    asyncServer = ICB;
                    // An existing subscription from a job that did not clean up is reused rather
                    // than advised a second time.
                    if (cookieHost == 0)
                        ConnectToAbortButtonNotification(asyncServer, this, out cookieHost);
                    StartUTAHCompiler(currentJob);
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }

            // Ret stays 0 even when the start fails, because failures inside StartUTAHCompiler are
            // reported through a finish code, not through this value.
            Ret = retVal;
        }

        void MCOEMWorkbenchLib.IMCOEM_OemCompiler.CheckProjectAsynch(object ICB, out uint Ret)
        {
            //
            // ProgressBar for UTAH-build
            //

            bool result = SetProgressbarServiceProperty(ICB, this, this.simotionIntegration);
            if (constDontCompileHMIProject == TranslateWithoutHMI)
            {
                if (result)
                {
                    FireProcessFinish(ErrorCodes.E_CM_OK, this, this.simotionIntegration);
                }
                Ret = 0;
                return;
            }
            // The return value starts as the check error and becomes OK only if the whole check
            // passes, so a failed progress-bar setup or an exception also returns the error code.
            uint retVal = (uint)ErrorCodes.E_CM_CHECK_CONSISTENCY_ERROR;
            try
            {
                // Compile HMI Project
                if (result)
                {
                    currentJob = TheJob.CheckConsistency;
                    asyncServer = ICB;
                    if (cookieHost == 0)
                        ConnectToAbortButtonNotification(asyncServer, this, out cookieHost);
                    // Runs the check inside this call; the return value here is the combined
                    // device result, while the host also gets finish events from the countdown.
                    bool checkresult = ((ICompileManager)this).CheckConsistence();
                    if (checkresult)
                    {
                        string text = this.simotionIntegration.CheckConsistencySuccessText;
                        Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, Siemens.Welrator.Hmi.Utah.Common.Base.OutputChannels.Output, 1, Siemens.Welrator.Hmi.Utah.Common.Base.MessageLevels.Info, text);
                        retVal = (uint)ErrorCodes.E_CM_OK;
                    }
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }

            Ret = retVal;
        }

        void MCOEMWorkbenchLib.IMCOEM_OemCompiler.CleanProjectAsynch(object ICB, out uint Ret)
        {
            // UTG-15725: Clean function is not used by the TIA-Simotion-framework. If it is called the return value S_OK is send immediately.
            Ret = 0;
        }

        /// <summary>
        /// Same flow as BuildProjectAsynch, but starts a full rebuild of the target device instead
        /// of a finalize.
        /// </summary>
        void MCOEMWorkbenchLib.IMCOEM_OemCompiler.RebuildProjectAsynch(object ICB, out uint Ret)
        {
            simotionIntegration.IgnoreNextSave = true;
            //
            // ProgressBar for UTAH-build
            //
            bool result = SetProgressbarServiceProperty(ICB, this, this.simotionIntegration);
            if (constDontCompileHMIProject == TranslateWithoutHMI)
            {
                if (result)
                {
                    FireProcessFinish(ErrorCodes.E_CM_OK, this, this.simotionIntegration);
                }
                Ret = 0;
                return;
            }
            uint retVal = 0;
            try
            {
                // Compile HMI Project
                if (result)
                {
                    currentJob = TheJob.RebuildAll;
                    asyncServer = ICB;
                    if (cookieHost == 0)
                        ConnectToAbortButtonNotification(asyncServer, this, out cookieHost);
                    StartUTAHCompiler(currentJob);
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }

            Ret = retVal;
        }

        /// <summary>
        /// Host callback for the abort button; the event id and argument are not inspected, and the
        /// running job decides what cancel means.
        /// </summary>
        void MCOEMWorkbenchLib.IMCOEM_AsyncServerEvents.EventFired(uint eventID, object eventArg)
        {
            // user clicked cancel
            switch (currentJob)
            {
                case TheJob.Compile:
                    {
                        // Cancel for a compile is passed to the ES2RT service, which is expected
                        // to end the job through its save-finished event; only an exception here
                        // ends the job directly with a compile error.
                        if (Es2rtService != null)
                        {
                            try
                            {
                                Es2rtService.Aborted();
                            }
                            catch (Exception ex)
                            {
                                UnHookEsToRtEvents();
                                DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                                FireProcessFinish(ErrorCodes.E_CM_COMPILE_ERROR, this, this.simotionIntegration);
                                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                            }
                        }
                        break;
                    }

                case TheJob.RebuildAll:
                    {
                        if (Es2rtService != null)
                        {
                            try
                            {
                                Es2rtService.Aborted();
                            }
                            catch (Exception ex)
                            {
                                UnHookEsToRtEvents();
                                DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                                FireProcessFinish(ErrorCodes.E_CM_COMPILE_ERROR, this, this.simotionIntegration);
                                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                            }
                        }
                        break;
                    }
                // Cancelling a check counts as one device finishing successfully, so the countdown
                // continues and the host gets a finish only when it reaches zero.
                case TheJob.CheckConsistency:
                    {
                        OnCheckConsistencyFinished(true);
                        break;
                    }
            }
        }
        #endregion

        #region Helpers

        #region Progessbar
        /// <summary>
        /// The first callback object that implements the progress interface is kept; later jobs
        /// keep the stored one, so progress and finish always go to it. Returns false only when the
        /// assignment throws.
        /// </summary>
        public static bool SetProgressbarServiceProperty(object ICB, object caller, IOEMSimotionIntegration sI)
        {
            bool result = true;
            try
            {
                // If the callback object does not implement the progress interface, the cast
                // yields null and the property stays unset for the next call to try again.
                if (sI.OEMProgressBar == null)
                {
                    sI.OEMProgressBar = ICB as MCOEMBasisESLib.IMCOEM_ProcessProgress;
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(caller, ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Subscribes the caller to the server's event connection point for the abort interface;
        /// the cookie stays 0 when there is no server or the advise throws, and callers use 0 to
        /// mean "not subscribed".
        /// </summary>
        public static void ConnectToAbortButtonNotification(object asyncServer, object caller, out uint newCookie)
        {
            Guid guidAsyncServerEvents = typeof(MCOEMWorkbenchLib.IMCOEM_AsyncServerEvents).GUID;

            newCookie = 0;
            try
            {
                if (asyncServer != null)
                {
                    //Connection Point cast
                    IntegrationHelper.DoAtlAdvise(asyncServer, caller, ref guidAsyncServerEvents, ref newCookie);
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(caller, ex);
            }
        }

        /// <summary>
        /// Unsubscribes only with a server and a non-zero cookie, and always clears the cookie
        /// afterwards, even when the unadvise throws.
        /// </summary>
        public static void DisconnectFromAbortButtonNotification(object asyncServer, object caller, ref uint cookie)
        {
            try
            {
                Guid guidAsyncServerEvents = typeof(MCOEMWorkbenchLib.IMCOEM_AsyncServerEvents).GUID;
                if (asyncServer != null && cookie != 0)
                {
                    IntegrationHelper.DoAtlUnAdvise(asyncServer, ref guidAsyncServerEvents, cookie);
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(caller, ex);
            }
            finally
            {
                asyncServer = null;
                // Resetting the caller's cookie lets the next job's "cookie == 0" check subscribe
                // anew.
                cookie = 0;
            }
        }

        /// <summary>
        /// The finish code is sent only when a progress interface is stored; without it the host
        /// receives no finish at all.
        /// </summary>
        public static void FireProcessFinish(ErrorCodes errorCode, object caller, IOEMSimotionIntegration sI)
        {
            try
            {
                if (sI.OEMProgressBar != null)
                {
                    StatusEventArgs args = new StatusEventArgs((uint)errorCode);
                    sI.FireProcessFinish(caller, args);
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(caller, ex);
            }
        }
        #endregion 

        /// <summary>
        /// Returns 0 when the device is consistent, or when no transfer service exists, 1 when the
        /// service reports an inconsistency, and 2 after an exception, which it also reports to the
        /// host itself.
        /// </summary>
        private int DoCheckConsistence(Siemens.Welrator.Hmi.Utah.Device.IHmiDevice device)
        {
            int _ret = 0;
            bool result = true;

            try
            {
                if (TransferService != null)
                {
                    result = TransferService.CheckConsistence(device);
                }

                if (!result)
                {
                    _ret = 1;
                }
            }
            catch (Exception ex)
            {
                UnHookTransferEvents();
                DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                FireProcessFinish(ErrorCodes.E_CM_CHECK_CONSISTENCY_ERROR, this, this.simotionIntegration);
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, Siemens.Welrator.Hmi.Utah.Common.Base.OutputChannels.Output, 1, Siemens.Welrator.Hmi.Utah.Common.Base.MessageLevels.Error, "Unexpected Error");
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);

                // Code 2 tells CheckConsistence not to run the countdown again, because this path
                // has already unhooked the events and sent the finish.
                _ret = 2;
            }

            return _ret;
        }

        /// <summary>
        /// The job kind picks which cancel action EventFired takes and which ES2RT call
        /// StartUTAHCompiler makes.
        /// </summary>
        private enum TheJob
        {
            Compile = 1,
            RebuildAll = 2,
            CheckConsistency = 3
        }

        private TheJob currentJob;

        /// <summary>
        /// Subscribes to the ES2RT events before starting so the finish event of a fast job is not
        /// missed; if subscribing fails, HookEsToRtEvents has already reported the error and
        /// nothing starts.
        /// </summary>
        private void StartUTAHCompiler(TheJob job)
        {
            try
            {
                if (HookEsToRtEvents())
                {
                    if (Es2rtService != null)
                    {
                        // Only compile and rebuild start work here; a consistency-check job
                        // reaching this switch does nothing.
                        switch (job)
                        {
                            case TheJob.Compile:
                                {
                                    Es2rtService.FinalizeTargetDevice(null);
                                    break;
                                }
                            case TheJob.RebuildAll:
                                {
                                    Es2rtService.RebuildTargetDevice(null);
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UnHookEsToRtEvents();
                DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                FireProcessFinish(ErrorCodes.E_CM_COMPILE_ERROR, this, this.simotionIntegration);
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessage(this, Siemens.Welrator.Hmi.Utah.Common.Base.OutputChannels.Output, 1, Siemens.Welrator.Hmi.Utah.Common.Base.MessageLevels.Error, "Unexpected Error");
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Registers for events of the transfer service.
        /// </summary>
        /// <returns>False on error, otherwise true.</returns>
        private bool HookTransferEvents()
        {
            // Returns true when no transfer service exists, so a check can still run; each
            // delegate is created and added only when its field is null, which prevents double
            // subscription on repeated calls.
            bool result = true;

            if (TransferService != null)
            {
                try
                {
                    // A failure to subscribe to status or message events is only logged, since the
                    // check can still finish without progress or messages.
                    if (transferStatusEventHandler == null)
                    {
                        transferStatusEventHandler = new Siemens.Welrator.Hmi.Utah.Transfer.TransferStatusEventHandler(OnCheckConsistencyProgress);
                        TransferService.TransferServiceStatus += transferStatusEventHandler;
                    }

                    if (transferMessageEventHandler == null)
                    {
                        transferMessageEventHandler = new Siemens.Welrator.Hmi.Utah.Transfer.TransferMessageEventHandler(OnCheckConsistencyMessage);
                        TransferService.TransferServiceMessage += transferMessageEventHandler;
                    }
                }
                catch (Exception ex)
                {
                    Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                }

                // Without the finished event the countdown cannot end normally, so a failure here
                // rolls back the other two subscriptions and ends the job.
                try
                {
                    if (transferFinishedEventHandler == null)
                    {
                        transferFinishedEventHandler = new Siemens.Welrator.Hmi.Utah.Transfer.TransferFinishedEventHandler(OnCheckConsistencyFinished);
                        TransferService.TransferServiceFinished += transferFinishedEventHandler;
                    }
                }
                catch (Exception ex)
                {
                    if (TransferService != null)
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
                    }

                    DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                    // This failure path reports the check error to the host, and the false result
                    // stops the check from running.
                    FireProcessFinish(ErrorCodes.E_CM_CHECK_CONSISTENCY_ERROR, this, this.simotionIntegration);
                    Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the registration for the events of the transfer service.
        /// </summary>
        private void UnHookTransferEvents()
        {
            try
            {
                if (TransferService != null)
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

                    if (transferFinishedEventHandler != null)
                    {
                        TransferService.TransferServiceFinished -= transferFinishedEventHandler;
                        transferFinishedEventHandler = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Delegates for the ES2RT progress and save-finished events, kept for unsubscription;
        /// non-null means subscribed.
        /// </summary>
        Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.Es2rtStatusEventHandler es2rtStatusEventHandler = null;
        Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.Es2rtSaveFinishedEventHandler es2rtSaveFinishedHandler = null;

        /// <summary>
        /// Registers for events of the ES2RT service.
        /// </summary>
        /// <returns>False on error, otherwise true.</returns>
        private bool HookEsToRtEvents()
        {
            // Returns true when no ES2RT service exists, in which case StartUTAHCompiler finds no
            // service and starts nothing.
            bool result = true;
            if (Es2rtService != null)
            {
                try
                {
                    if (es2rtStatusEventHandler == null)
                    {
                        es2rtStatusEventHandler = new Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.Es2rtStatusEventHandler(OnCompileProgress);
                        Es2rtService.Es2rtServiceStatus += es2rtStatusEventHandler;
                    }
                }
                catch (Exception ex)
                {
                    Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                }

                // The save-finished event is the only thing that ends a normal compile, so failing
                // to subscribe to it rolls back the status subscription and reports a compile
                // error.
                try
                {
                    if (es2rtSaveFinishedHandler == null)
                    {
                        es2rtSaveFinishedHandler = new Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces.Es2rtSaveFinishedEventHandler(OnSavingRTObjectFinished);
                        Es2rtService.Es2rtSaveFinished += es2rtSaveFinishedHandler;
                    }
                }
                catch (Exception ex)
                {
                    if (Es2rtService != null)
                    {
                        if (es2rtStatusEventHandler != null)
                        {
                            Es2rtService.Es2rtServiceStatus -= es2rtStatusEventHandler;
                            es2rtStatusEventHandler = null;
                        }
                    }
                    DisconnectFromAbortButtonNotification(this.asyncServer, this, ref cookieHost);

                    // This path reports the compile error to the host, while returning false stops
                    // the compiler from starting.
                    FireProcessFinish(ErrorCodes.E_CM_COMPILE_ERROR, this, this.simotionIntegration); 
                    Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the registration for the events of the ES2RT service.
        /// </summary>
        private void UnHookEsToRtEvents()
        {
            // Removes whichever ES2RT handlers are still subscribed and clears their fields, so
            // the next HookEsToRtEvents subscribes fresh delegates.
            try
            {
                if (Es2rtService != null)
                {
                    if (es2rtStatusEventHandler != null)
                    {
                        Es2rtService.Es2rtServiceStatus -= es2rtStatusEventHandler;
                        es2rtStatusEventHandler = null;
                    }

                    if (es2rtSaveFinishedHandler != null)
                    {
                        Es2rtService.Es2rtSaveFinished -= es2rtSaveFinishedHandler;
                        es2rtSaveFinishedHandler = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        #endregion

    }
}
