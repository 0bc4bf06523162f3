/*
 * Holds the trace limits and capabilities of one device, read from its MDD attributes through an
 * attribute reader, and keeps them current. The constructor reads the values once and then
 * subscribes to three events of the service factory loaded by the DLC loader. A library-element
 * deletion in the automation domain re-reads the values, and so does a PLC exchange with UpdateBL
 * set. A deletion in the PLC domain only passes the notification on. Every read raises
 * TraceDeviceInformationChanged, and a handler that re-reads raises its own event afterwards.
 * Dispose detaches the handlers and disposes the loader and the reader.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.TechTrace.Device.Plc.Mdd;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common._Helper.Dlc;

namespace Siemens.TechTrace.Device.Plc.S71500 {

    #region Class TraceDeviceInformation

    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Class TraceDeviceInformation used to store device specific trace information.
    /// </summary>
    internal sealed class TraceDeviceInformation: ITraceDeviceInformation, IDisposable {

        #region Fields

        /// <summary>
        /// The device whose events are accepted; every handler compares the event's controller
        /// target with it.
        /// </summary>
        private readonly ICoreObject                                m_DeviceCoreObject;
        /// <summary>
        /// Not readonly because Dispose sets the loader, the reader and the factory to null.
        /// </summary>
        private IDlcLoader                                          m_DlcLoader;
        private IMddAttributeReader                                 m_MddAttributeReader;
        /// <summary>
        /// The five value fields are written only by ReadDeviceData, with the defaults passed there
        /// being 0 or false.
        /// </summary>
        private uint                                                m_LargeBufferSizeAvailable;
        private uint                                                m_MaxNumberOfTraceJobs;
        /// <summary>
        /// An int, not a uint, to match the interface property it backs.
        /// </summary>
        private int                                                 m_MaxNumberOfSignals;
        private bool                                                m_SupportsPersistentTraces;
        private bool                                                m_SupportsToEventRecording;
        private IMDDServiceFactory                                  m_MddServiceFactory;

        #endregion

        #region Events

        /// <summary>
        /// Backing delegates for the four explicitly implemented interface events; each is raised
        /// through FireEventSafe.
        /// </summary>
        private EventHandler                                        m_TraceDeviceInformationChanged;
        private EventHandler                                        m_BeginLibElementDeletedEvent;
        private EventHandler                                        m_EndLibElementDeletedEvent;
        private EventHandler                                        m_PlcExchangeUndoRedoEvent;

        #endregion

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of the Class TraceDeviceInformation class
        /// </summary>
        public TraceDeviceInformation(ICoreObject deviceCoreObject, IWorkingContext workingContext) {
            ExceptionHelper.ThrowIfNull(deviceCoreObject, "deviceCoreObject");
            ExceptionHelper.ThrowIfNull(workingContext, "workingContext");

            this.m_DeviceCoreObject = deviceCoreObject;

            // The loader and the reader must exist before ReadDeviceData runs, because it uses the
            // reader.
            this.m_DlcLoader = new DlcLoader(workingContext);
            this.m_MddAttributeReader = new MddAttributeReader(workingContext, this.m_DeviceCoreObject);
            // Runs before any subscriber can attach, so the change event raised during this read
            // reaches no handler.
            this.ReadDeviceData();

            // The factory is loaded by its type name; its events trigger the re-reads handled
            // below.
            this.m_MddServiceFactory = this.m_DlcLoader.LoadDlc<IMDDServiceFactory>("Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory", false);
            // Subscribed only after the first read, so no handler can re-read before the values
            // have been set once.
            this.m_MddServiceFactory.OnLibElementDeletedEvent += this.MddServiceFactoryOnOnLibElementDeletedEvent;
            this.m_MddServiceFactory.PLCExchangedEvent += this.OnPlcExchangedEvent;
            this.m_MddServiceFactory.LibElementDeletedEvent += this.MddServiceFactoryLibElementDeletedEvent;
        }

        #region Interface IDisposable

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            // The null check makes a second Dispose do nothing, because the factory is set to null
            // below.
            if (this.m_MddServiceFactory != null) {
                // Unsubscribing first keeps the handlers from running ReadDeviceData on the reader
                // after it has been disposed.
                this.m_MddServiceFactory.OnLibElementDeletedEvent -= this.MddServiceFactoryOnOnLibElementDeletedEvent;
                this.m_MddServiceFactory.LibElementDeletedEvent -= this.MddServiceFactoryLibElementDeletedEvent;
                this.m_MddServiceFactory.PLCExchangedEvent -= this.OnPlcExchangedEvent;

                this.m_DlcLoader.Dispose();
                this.m_MddAttributeReader.Dispose();

                this.m_MddServiceFactory = null;
                this.m_DlcLoader = null;
                this.m_MddAttributeReader = null;
            }
        }

        #endregion

        #region Interface ITraceDeviceInformation

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the core object
        /// </summary>
        ICoreObject ITraceDeviceInformation.CoreObject {
            get { return this.m_DeviceCoreObject; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the device name.
        /// </summary>
        string ITraceDeviceInformation.DeviceName {
            // Falls back to an empty string when the device has no core attribute set or its name
            // is null.
            get { return AttributeSetHelper.Instance.GetAttributeSet<ICoreAttributes>(this.m_DeviceCoreObject)?.Name ?? string.Empty; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the max number of jobs
        /// </summary>
        uint ITraceDeviceInformation.MaxNumberOfJobs {
            get { return this.m_MaxNumberOfTraceJobs; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the max number of signals
        /// </summary>
        int ITraceDeviceInformation.MaxNumberOfSignals {
            get { return this.m_MaxNumberOfSignals; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets the size of the large internal buffer of the device
        /// </summary>
        uint ITraceDeviceInformation.LargeBufferSizeAvailable {
            get { return this.m_LargeBufferSizeAvailable; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets a value indicating whether a device supports persistent traces.
        /// </summary>
        bool ITraceDeviceInformation.SupportsPersistentTraces {
            get { return this.m_SupportsPersistentTraces; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets a value indicating whether a device supports trace to event recording
        /// </summary>
        bool ITraceDeviceInformation.SupportsToEventRecording {
            get { return this.m_SupportsToEventRecording; }
        }

        #endregion

        #region Events

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Notifies subscribers that trace device information has changed.
        /// </summary>
        event EventHandler ITraceDeviceInformation.TraceDeviceInformationChanged {
            // Subscribing does not replay earlier reads; a subscriber is told only of reads that
            // happen after it has attached.
            add { this.m_TraceDeviceInformationChanged += value; }
            remove { this.m_TraceDeviceInformationChanged -= value; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Notifies subscribers that a lib element will be deleted (automation domain)
        /// </summary>
        event EventHandler ITraceDeviceInformation.BeginLibElementDeletedEvent {
            add { this.m_BeginLibElementDeletedEvent += value; }
            remove { this.m_BeginLibElementDeletedEvent -= value; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Notifies subscribers that a lib element will be deleted (plc domain)
        /// </summary>
        event EventHandler ITraceDeviceInformation.EndLibElementDeletedEvent {
            add { this.m_EndLibElementDeletedEvent += value; }
            remove { this.m_EndLibElementDeletedEvent -= value; }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Notifies subscribers that a plc exchange with undo/reo was called.
        /// </summary>
        event EventHandler ITraceDeviceInformation.PlcExchangeUndoRedoEvent {
            add { this.m_PlcExchangeUndoRedoEvent += value; }
            remove { this.m_PlcExchangeUndoRedoEvent -= value; }
        }

        #endregion

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Reads the Mdd-Attributs of the DeviceTarget
        /// </summary>
        private void ReadDeviceData() {
            this.m_MddAttributeReader.PrepareForRead();
            this.m_MddAttributeReader.ReadMddAttribute("IecplTisMaxNumberOfTraceJobs", out this.m_MaxNumberOfTraceJobs, 0u);
            this.m_MddAttributeReader.ReadMddAttribute("IecplTisMaxTraceAddresses", out this.m_MaxNumberOfSignals, 0);
            this.m_MddAttributeReader.ReadMddAttribute("IecplTisMaxLargeBufferSize", out this.m_LargeBufferSizeAvailable, 0u);
            // Support for persistent traces comes from a count attribute: the lambda maps the int
            // to a bool, so 4 gives true and 0 gives false.
            this.m_MddAttributeReader.ReadMddAttribute("IecplTisMaxTotalTraceMeasurements", out this.m_SupportsPersistentTraces, false, (int value) => value > 0);
            this.m_MddAttributeReader.ReadMddAttribute("IecplTisToDiagnosticsSupported", out this.m_SupportsToEventRecording, false);
            // Raised on every read, including the re-reads from the two handlers, before those
            // handlers raise their own event.
            BusinessLogicHelper.FireEventSafe(this, this.m_TraceDeviceInformationChanged, EventArgs.Empty);
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Occurs when a libelement (MDD-Block) is deleted.   (Automation Domaine)
        /// </summary>
        private void MddServiceFactoryOnOnLibElementDeletedEvent(object sender, LibElementDeletedArgs libElementDeletedArgs) {
            // Only deletions for this device count; events for other controllers are ignored.
            if (libElementDeletedArgs.ControllerTarget == this.m_DeviceCoreObject) {
                // The values are re-read first, so subscribers to BeginLibElementDeletedEvent see
                // current limits, after a TraceDeviceInformationChanged notification.
                this.ReadDeviceData();
                BusinessLogicHelper.FireEventSafe(this, this.m_BeginLibElementDeletedEvent, EventArgs.Empty);
            }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Occurs when the PLC was exchanged.
        /// </summary>
        private void OnPlcExchangedEvent(object sender, PLCExchangedEventArgs plcExchangedEventArgs) {
            // Both the device match and UpdateBL must hold; an exchange without UpdateBL neither
            // re-reads nor notifies.
            if (plcExchangedEventArgs.ControllerTarget == this.m_DeviceCoreObject && plcExchangedEventArgs.UpdateBL) {
                this.ReadDeviceData();
                BusinessLogicHelper.FireEventSafe(this, this.m_PlcExchangeUndoRedoEvent, EventArgs.Empty);
            }
        }

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Occurs when a libelement is deleted.   (PLC-Domaine)
        /// </summary>
        private void MddServiceFactoryLibElementDeletedEvent(object sender, LibElementDeletedArgs libElementDeletedArgs) {
            // Unlike the automation-domain handler, this one does not re-read the values and only
            // raises EndLibElementDeletedEvent.
            if (libElementDeletedArgs.ControllerTarget == this.m_DeviceCoreObject) {
                BusinessLogicHelper.FireEventSafe(this, this.m_EndLibElementDeletedEvent, EventArgs.Empty);
            }
        }
    }

    #endregion
}
