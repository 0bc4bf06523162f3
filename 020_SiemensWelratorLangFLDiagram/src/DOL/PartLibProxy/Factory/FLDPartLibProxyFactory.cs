/*
 * Hands out one FLDPartLibProxy per VELVOTROInfo target, caching each through a weak reference so
 * repeated requests share an instance while it is still alive elsewhere. A request first tries the
 * cache, creates and stores a new proxy when the entry is missing or collected, then drops entries
 * whose proxies have been collected.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Factory
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Proxy;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

    /// <summary>
    /// Creates all factory instances for DOL
    /// </summary>
    internal class FLDPartLibProxyFactory : IFLDPartLibProxyFactory
    {
        /// <summary>
        /// Holds weak references only, so the cache alone does not keep a proxy alive; a collected
        /// proxy's entry stays until the next purge or overwrite.
        /// </summary>
        private readonly PEDictionary<VELVOTROInfo, WeakReference<IFLDPartLibProxy>> m_FLDPartLibProxyDict = new PEDictionary<VELVOTROInfo, WeakReference<IFLDPartLibProxy>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDPartLibProxyFactory" /> class.
        /// </summary>
        public FLDPartLibProxyFactory()
        {
        }

        private bool GetFldPartLibProxyFromWeakReference(VELVOTROInfo target, out IFLDPartLibProxy fldPartLibProxy)
        {
            fldPartLibProxy = null;
            WeakReference<IFLDPartLibProxy> weakReference;
            // A missing key, a null reference or a collected target all yield false.
            if (this.m_FLDPartLibProxyDict.TryGetValue(target, out weakReference))
            {
                if (weakReference != null)
                {
                    weakReference.TryGetTarget(out fldPartLibProxy);
                }
            }

            return fldPartLibProxy != null;
        }

        private void PurgeDisposedObjectsFromDictionary()
        {
            IList<VELVOTROInfo> dictionaryElementsWithDisposedObjects = new List<VELVOTROInfo>();
            foreach (KeyValuePair<VELVOTROInfo, WeakReference<IFLDPartLibProxy>> keyValuePair in this.m_FLDPartLibProxyDict)
            {
                IFLDPartLibProxy fldPartLibProxy;
                // Keys are gathered first and removed in a second loop, so the dictionary is not
                // modified while being enumerated.
                if (!keyValuePair.Value.TryGetTarget(out fldPartLibProxy))
                {
                    dictionaryElementsWithDisposedObjects.Add(keyValuePair.Key);
                }
            }

            foreach (VELVOTROInfo fldPartLibProxyToDelete in dictionaryElementsWithDisposedObjects)
            {
                this.m_FLDPartLibProxyDict.Remove(fldPartLibProxyToDelete);
            }
        }

        /// <summary>
        /// Factory method to create the instance FLDPartLibProxy
        /// </summary>
        /// <param name="target">The target of the instance.</param>
        /// <returns>Returns a FLDPartLibProxy.</returns>
        public IFLDPartLibProxy GetFLDPartLibProxy(VELVOTROInfo target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            IFLDPartLibProxy fldPartLibProxy;
            if (!this.GetFldPartLibProxyFromWeakReference(target, out fldPartLibProxy))
            {
                fldPartLibProxy = new FLDPartLibProxy();
                // Indexer assignment overwrites a stale entry for the same target.
                this.m_FLDPartLibProxyDict[target] = new WeakReference<IFLDPartLibProxy>(fldPartLibProxy);
            }

            // Purging runs on every request after the lookup; the returned proxy is held by a
            // local, so its own entry survives.
            this.PurgeDisposedObjectsFromDictionary();

            return fldPartLibProxy;
        }
    }
}
