using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.CommonServices;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Provides the access to request szl data from a PLC.
    /// </summary>
    public class DebugSzl : IDebugSzl
    {
        #region Private Data Members
        private ITisSzl m_Szl;
        private DebugDevice m_DebugDevice;
        private bool m_IsDisposed;
        #endregion

        #region Properties
        /// <summary>
        /// This stays null until Init runs. Every method that touches the device needs Init first.
        /// </summary>
        internal DebugDevice Device { get { return m_DebugDevice; } }
        #endregion

        #region Public Events
        /// <summary>
        /// Event that requires when the result of an asynchronous job arrives.
        /// </summary>
        public event JobResultHandler SzlResultAsync;
        #endregion

        #region Public Methods
        #region Public Constructor
        /// <summary>
        /// Creates a new debug szl instance.
        /// </summary>
        public DebugSzl()
        {
        }
        #endregion

        #region Public IDebugSzl-Methods
        /// <summary>
        /// Result of the asynchronous request.
        /// </summary>
        /// <param name="o">The szl object which sends the event.</param>
        /// <param name="args">Parameter of the event.</param>
        public void OnSzlResultAsync(object o, TisResultArgs args)
        {
            // Null args throw even after Dispose, because this check runs before the disposed
            // check.
            if (args == null)
                throw new ArgumentNullException("args");

            // Results that arrive after Dispose are dropped without raising the event.
            if (m_IsDisposed) return;

            // The handler is marshalled onto the device's synchronizer thread. Invoke blocks the
            // caller until the re-entered call, where InvokeRequired is false, has run.
            if (Device.Synchronizer.InvokeRequired)
            {
                TisResultHandler sh = new TisResultHandler( OnSzlResultAsync );
                Device.Synchronizer.Invoke( sh, new object[] { o, args } );
                return;
            }

            // The result is always reported as Success with no error message. Only the change
            // information is taken from args.
            JobResultArgs jraesr = new JobResultArgs();
            jraesr.Changes = args.ValuesChanged;
            jraesr.Result = JobResult.Success;
            jraesr.ErrorMessage = null;
            if (SzlResultAsync != null) SzlResultAsync( this, jraesr );
        }

        /// <summary>
        /// Exchange data with the controller, that means the data will be requested to the device and updated.
        /// </summary>
        public void Poll()
        {
            // Without Init or with no connection, Poll silently does nothing.
            if ((m_Szl != null) && (Device.ConnectionState != ConnectionState.Disconnected))
                m_Szl.Poll();
        }

        /// <summary>
        /// Gets the firmware version as string.
        /// </summary>
        /// <returns>The firmware version as string.</returns>
        public string GetFirmware()
        {
            // A null return means either no szl object or a disconnected device.
            if (m_Szl == null || Device.ConnectionState == ConnectionState.Disconnected)
                return null;

            return m_Szl.GetFirmware();
        }

        /// <summary>
        /// Gets the Mlfb and Hardware Version of the device as string.
        /// </summary>
        /// <param name="sHWVersion">HardwareVersion as string.</param>
        /// <param name="iType">Type of the Hardware version.</param>
        /// <returns>The Mlfb as string.</returns>
        public string GetMlfb(out string sHWVersion, out int iType)
        {
            // The out values are set first so the early return leaves defined values.
            sHWVersion = null;
            iType = 0;
            if (m_Szl == null || Device.ConnectionState == ConnectionState.Disconnected)
                return null;

            return m_Szl.GetMlfb(out sHWVersion, out iType);
        }


        /// <summary>
        /// Reads the data of the last request which are not interpreted.
        /// E.g. RD_SZL always starts with a header which indicates the size of the whole records. In this case only
        /// the record data should be returned not the header.
        /// </summary>
        /// <returns>Reads the raw data from the szl class without interpreting of the content itself.</returns>
        public byte[] Read()
        {
            // A null return means no data could be read, not an empty record set.
            if (m_Szl == null || Device.ConnectionState == ConnectionState.Disconnected)
                return null;

            return m_Szl.Read();
        }
        #endregion

        #region Public AutoIEC-Methods
        #region IDisposable Members

        /// <summary>
        /// Frees Resources.
        /// </summary>
        [SuppressMessage("IDisposablePattern.CS", "Sim1412")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees Resources.
        /// </summary>
        /// <param name="disposing">True when it should be disposed..</param>
        protected virtual void Dispose(bool disposing)
        {
            if (m_IsDisposed) return;

            if (disposing)
            {
                // Because we use the event SzlResultAsync, we need to delete it explictly to be sure that
                // there isn't a pending Invoke call, where the event-call by ID is blocked. It could be possible 
                // that the delete by ID and the unregister doesnt't happen at all and so for each Debugger close-and-open,
                // a new event is added and performed on each event-handling.
                var szlDispose = m_Szl;
                // A local copy is used so the field can be cleared after disposal.
                if (szlDispose != null)
                {
                    // The handler is removed before disposal so that no pending Invoke keeps it
                    // registered across reopening the debugger.
                    szlDispose.DeleteClient( OnSzlResultAsync );
                    szlDispose.Dispose();
                    m_Szl = null;
                }
            }

            // The flag is set even when disposing is false, so later calls become no-ops.
            m_IsDisposed = true;
        }

        #endregion
        #endregion

        #region Internal Methods
        /// <summary>
        /// This must be called before Poll, the getters or OnSzlResultAsync, which all dereference
        /// the device.
        /// </summary>
        internal void Init(ITisSzl szl, DebugDevice device)
        {
            m_Szl = szl;
            m_DebugDevice = device;
        }
        #endregion
        #endregion
    }
}
