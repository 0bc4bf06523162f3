using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
    /// <summary>
    /// Represents a F-object on a controller (e.g. F-DB with known or unknown signature, FBD-Block)
    /// </summary>
    internal class FOnlineObject : IFOnlineObject, IDisposable
    {
        private bool m_Disposed;

        /// <summary>
        /// This object contains the functionality and attributes of a F online object
        /// </summary>
        public IFOnlineAccessProxy OnlineAccessProxy { get; set; }

        /// <summary>
        /// Leaves OnlineAccessProxy null; derived types must assign it before Name, UsedInFProgram,
        /// Rid or Dispose are used.
        /// </summary>
        protected FOnlineObject()
        {
        }

        public FOnlineObject(IFOnlineAccessProxy accessProxy)
        {
            // Every member reads through the proxy, so null is rejected here.
            if (accessProxy == null)
            {
                throw new ArgumentNullException("accessProxy");
            }

            this.OnlineAccessProxy = accessProxy;
        }
        
        /// <summary>
        /// offline block name
        /// </summary>
        public string Name
        {
            get { return this.OnlineAccessProxy.Name; }
            protected set { this.OnlineAccessProxy.Name = value; }
        }

        /// <summary>
        /// Indicates whether or not an F-DB is used in a F-program which consists of one or more blocks
        /// </summary>
        public bool UsedInFProgram
        {
            get { return this.OnlineAccessProxy.FProtectedFlag; }
            set { this.OnlineAccessProxy.FProtectedFlag = value; }
        }

        /// <summary>
        /// Rid inside the target system (uint32 uniqueness).
        /// </summary>
        public uint Rid
        {
            get { return this.OnlineAccessProxy.Rid; }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Only the first explicit Dispose releases the proxy; later calls and the
            // disposing=false path do nothing.
            if (disposing && !m_Disposed)
            {
                this.OnlineAccessProxy.Dispose();
                // Set only after the proxy's Dispose returns, so if it throws, a later Dispose
                // retries the release.
                m_Disposed = true;
            }
        }

        #endregion
    }
}
