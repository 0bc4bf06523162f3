namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    #region Using Directives

    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Diagnostic.Online;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Automation.OnlineAccess.OnlineInterface;

    #endregion

    /// <summary>
    /// Defines a <see cref="ReaderWriterContext"/> class that contains all available properties.
    /// </summary>
    internal class ReaderWriterContext : IReaderWriterContext, System.IDisposable
    {
        #region Private fields

        /// <summary>
        /// Stays true once disposal has run, so the cleanup below happens at most once.
        /// </summary>
        private bool m_IsDisposed;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the connection type of the headmodule (i.e. S7TCP)
        /// </summary>
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the online headmodule
        /// </summary>
        public ICoreObject OnlineHeadmodule { get; set; }

        /// <summary>
        /// Gets or sets the OnlineAccess
        /// </summary>
        public IOnlineAccess OnlineAccess { get; set; }

        /// <summary>
        /// Gets or sets the OnlineAccessContextAttribute
        /// </summary>
        public IOnlineAccessContextAttribute OnlineAccessContextAttribute { get; set; }

        /// <summary>
        /// Gets or sets the online cpu
        /// </summary>
        public IConfigBase OnlineCpu { get; set; }

        /// <summary>
        /// Gets or sets the Portal PlatformOnlineService
        /// </summary>        
        public Siemens.Automation.DomainServices.IOnlineService PlatformOnlineService { get; set; }

        /// <summary>
        /// Gets the Online Core Objects
        /// </summary>  
        public IDictionary<int, ICoreObject> OnlineCoreObjects { get; private set; }

        /// <summary>
        /// Gets or sets the client session adapter
        /// </summary>        
        public IClientSessionAdapter ClientSessionAdapter { get; set; }

        /// <summary>
        /// Gets the rids and logical modules slot relation
        /// </summary>  
        public IDictionary<int, Rid> RidModuleSlotRelation { get; private set; }

        /// <summary>
        /// Gets or sets property, which determines if the current configuration is PISD or not.
        /// </summary>
        public bool IsPisdConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the online variable control.
        /// </summary>
        public IOamVariableControl OamVariableControl { get; set; }

        /// <summary>
        /// Gets the slave logical addresses.
        /// </summary>
        public IDictionary<int, uint> LogicalAdressRelation { get; private set; }

        public IPnioConnection PnioConnection { get; set; }
        public IFailsafeNoDilHeadModule FailsafeNoDilHeadModule { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ReaderWriterContext"/> class.
        /// </summary>
        internal ReaderWriterContext()
        {
            // All three maps start empty rather than null, and their setters are private. Callers
            // can add entries straight away, and the instances stay the same until disposal.
            this.RidModuleSlotRelation = new Dictionary<int, Rid>();
            this.LogicalAdressRelation = new Dictionary<int, uint>();
            this.OnlineCoreObjects = new Dictionary<int, ICoreObject>();
        }

        /// <summary>
        /// Disposes an instance of the <see cref="ReaderWriterContext"/> class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes an instance of the <see cref="ReaderWriterContext"/> class.
        /// </summary>
        /// <param name="disposing">Whether true for object disposing and false for destructor producing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls do nothing. Without it, a second call would
            // call Clear on the dictionaries already set to null and throw a
            // NullReferenceException.
            if (!this.m_IsDisposed)
            {
                // Each map is cleared before its reference is dropped. Once disposed, these
                // properties return null, so callers must not read them after disposal.
                this.RidModuleSlotRelation.Clear();
                this.RidModuleSlotRelation = null;

                this.LogicalAdressRelation.Clear();
                this.LogicalAdressRelation = null;

                this.OnlineCoreObjects.Clear();
                this.OnlineCoreObjects = null;

                // These references are only dropped, not disposed. Whoever assigned them still
                // owns their lifetime.
                this.ConnectionType = null;
                this.OnlineHeadmodule = null;
                this.OnlineAccess = null;
                this.OnlineAccessContextAttribute = null;
                this.OnlineCpu = null;

                // Of all the properties, only the session adapter and the variable control are
                // released here.
                if (this.ClientSessionAdapter != null)
                {
                    this.ClientSessionAdapter.Dispose();
                    this.ClientSessionAdapter = null;
                }

                if (this.OamVariableControl != null)
                {
                    ((System.IDisposable)this.OamVariableControl).Dispose();
                    this.OamVariableControl = null;
                }

                this.m_IsDisposed = true;
            }
        }
        #endregion
    }
}
