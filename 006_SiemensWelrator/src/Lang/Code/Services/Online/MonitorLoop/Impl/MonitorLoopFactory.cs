using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Code.Services.Online.MonitorLoop.Impl
{
    /// <summary>
    /// Implementation of <see cref="IMonitorLoopFactory"/>.
    /// </summary>
    internal class MonitorLoopFactory : IMonitorLoopFactory, IOnlineNotification
    {
        /// <summary>
        /// The mapping of <see cref="ICoreObject"/> with <see cref="IMonitorLoopService"/>. 
        /// </summary>
        private readonly Dictionary<ICoreObject, MonitorLoopService> m_MonitorLoopServiceList = new Dictionary<ICoreObject, MonitorLoopService>();

        /// <summary>
        /// The function to determine if an <see cref="ICoreObject"/> is a S7-1500 target.
        /// </summary>
        private readonly Func<ICoreObject, bool> m_IsPlusPlcFunc;

        /// <summary>
        /// Class that encapsulates DLC related methods.
        /// </summary>
        private class Dlc : ProxyDlcBase<MonitorLoopFactory>, IMonitorLoopFactory
        {
            /// <summary>
            /// Cached after the first lookup, so the service provider is resolved only once per
            /// proxy.
            /// </summary>
            private ISplOnlineService m_OnlineService;

            private ISplOnlineService OnlineService
            {
                get
                {
                    if (m_OnlineService == null)
                    {
                        IServiceProvider serviceProvider = LoadByDlcId<IServiceProvider>(DlcIds.Iecpl.SplOnlineServiceProvider);
                        m_OnlineService = (ISplOnlineService)serviceProvider.GetService(typeof(ISplOnlineService));
                    }
                    return m_OnlineService;
                }
            }

            /// <inheritdoc/>
            public IMonitorLoopService Create(ICoreObject codeblock)
            {
                // Rejects null at the proxy so the argument error is raised before the
                // implementation is reached.
                if (codeblock is null)
                {
                    throw new ArgumentNullException(nameof(codeblock));
                }

                return Implementation.Create(codeblock);
            }

            /// <inheritdoc/>
            protected override MonitorLoopFactory CreateImplementation()
            {
                // The factory resets its cached services when their targets go offline, so it is
                // registered for online notifications here and unregistered in PreDetach.
                var implementation = new MonitorLoopFactory(isPlusPlcFunc: global::Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.Is1500PLC);
                OnlineService.RegisterForOnline(implementation);
                return implementation;
            }

            /// <inheritdoc/>
            protected override void PreDetach()
            {
                // Removes the implementation from online notifications before the base detach
                // runs.
                OnlineService.UnregisterForOnline(Implementation);
                base.PreDetach();
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MonitorLoopFactory"/>.
        /// </summary>
        /// <param name="isPlusPlcFunc">The function to determine if an <see cref="ICoreObject"/> is a S7-1500 target.</param>
        internal MonitorLoopFactory(Func<ICoreObject, bool> isPlusPlcFunc)
        {
            m_IsPlusPlcFunc = isPlusPlcFunc ?? throw new ArgumentNullException(nameof(isPlusPlcFunc));
        }

        #region IMonitorLoopFactory

        /// <inheritdoc/>
        public IMonitorLoopService Create(ICoreObject codeBlock)
        {
            if (codeBlock is null)
            {
                throw new ArgumentNullException(nameof(codeBlock));
            }

            return TryGetOrCreate(codeBlock: codeBlock);
        }

        #endregion IMonitorLoopFactory

        #region IOnlineNotification

        /// <inheritdoc/>
        public void GoingOffline(ICoreObjectCollection targetList)
        {
            // A null target list is ignored, so going offline with no targets leaves every cached
            // service untouched.
            if (targetList != null)
            {
                SetInitializeState(targetList);
            }
        }

        /// <inheritdoc/>
        public void GoingOnline(ICoreObjectCollection targetList)
        {
            // Do nothing.
        }

        /// <inheritdoc/>
        public void GoneOnline(ICoreObject target)
        {
            // Do nothing.
        }

        /// <inheritdoc/>
        public bool CanGoOffline(ICoreObject target)
        {
            // Never blocks going offline.
            return true;
        }

        /// <inheritdoc/>
        public OnlineUpdatePriority GetUpdatePriority(ICoreObject target)
        {
            // The factory asks for no online update work of its own.
            return OnlineUpdatePriority.Inactive;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(obj: this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only empties the cache; a later Create builds fresh services for the same blocks.
            m_MonitorLoopServiceList.Clear();
        }

        #endregion IOnlineNotification

        /// <summary>
        /// Set the state to be initialized for cached blocks.
        /// </summary>
        private void SetInitializeState(ICoreObjectCollection targetList)
        {
            // Every cached service is checked against every target, so the cost is targets times
            // cached blocks. A target listed twice resets its services twice.
            foreach (ICoreObject target in targetList)
            {
                foreach (var keyValuePair in m_MonitorLoopServiceList)
                {
                    ICoreObject codeBlock = keyValuePair.Key;
                    // Deleted, deleting and TRef blocks are skipped but stay in the cache.
                    if (codeBlock.IsDeleted ||
                        codeBlock.IsDeleting ||
                        codeBlock.IsTRef)
                    {
                        continue;
                    }

                    // Only services whose block belongs to a target going offline are reset.
                    if (!target.Equals(codeBlock.GetTarget()))
                    {
                        continue;
                    }

                    keyValuePair.Value.SetInitializeStates();
                }
            }
        }

        /// <summary>
        /// For S7-1500 targets, try to get an existing instance of <see cref="IMonitorLoopService"/>, or create a new instance and add it to the mapping.
        /// Return <see cref="NullMonitorLoopService"/> for non-S7-1500 targets.
        /// </summary>
        private IMonitorLoopService TryGetOrCreate(ICoreObject codeBlock)
        {
            // Non-1500 blocks share one null service and are never cached, so the map holds only
            // S7-1500 blocks.
            if (!m_IsPlusPlcFunc(codeBlock))
            {
                return NullMonitorLoopService.Instance;
            }

            // One service per block: repeated Create calls for an equal ICoreObject return the
            // same instance.
            if (m_MonitorLoopServiceList.TryGetValue(codeBlock, out MonitorLoopService service))
            {
                return service;
            }
            else
            {
                var monitorLoopService = new MonitorLoopService();
                m_MonitorLoopServiceList.Add(codeBlock, monitorLoopService);
                return monitorLoopService;
            }
        }
    }
}
