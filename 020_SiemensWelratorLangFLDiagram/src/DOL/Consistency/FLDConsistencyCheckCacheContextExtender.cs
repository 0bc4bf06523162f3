using System;
using Siemens.Welrator.Lang.Consistency;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConsistencyCheckCache;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency
{
    /// <summary>
    /// Extension methods that give consistency-check code access to one shared FLD network cache
    /// per check-and-repair context.
    /// </summary>
    internal static class FLDConsistencyCheckCacheContextExtender
    {
        /// <summary>
        /// Gets the FLD network cache of the currently executed consistency check.
        /// </summary>
        public static IFLDCompileCacheForNetwork GetConsistencyCheckNetworkCache(this CheckAndRepairContext checkAndRepairContext, ICompileUnit compileUnit)
        {
            // The cast picks the IActionContext overload. Without it, this call would resolve to
            // this same method and recurse.
            return GetConsistencyCheckNetworkCache((IActionContext)checkAndRepairContext, compileUnit);
        }

        /// <summary>
        /// Gets the FLD network cache of the currently executed consistency check.
        /// The consistency check cache is created and registered at the context if it does not exist yet.
        /// </summary>
        public static IFLDCompileCacheForNetwork GetConsistencyCheckNetworkCache(this IActionContext checkAndRepairContext, ICompileUnit compileUnit)
        {
            if (checkAndRepairContext == null) { throw new ArgumentNullException("checkAndRepairContext"); }
            if (compileUnit == null) { throw new ArgumentNullException("compileUnit"); }

            IFLDConsistencyCheckCache brivobexConsistencyCheckCache = checkAndRepairContext.GetService<IFLDConsistencyCheckCache>();
            if (brivobexConsistencyCheckCache == null)
            {
                // The cache is created on first use and then reused by every later call on the
                // same context.
                brivobexConsistencyCheckCache = new FLDConsistencyCheckCache();
                checkAndRepairContext.AddService(brivobexConsistencyCheckCache);
                // The same instance is also registered under IDisposable, so lookups by either
                // service type find this one cache.
                checkAndRepairContext.AddService((IDisposable)brivobexConsistencyCheckCache);
            }

            return brivobexConsistencyCheckCache.GetFLDCacheForNetwork(compileUnit);
        }

        /// <summary>
        /// Gets the FLD network cache of the active consistency check, or null if no consistency check is active.
        /// </summary>
        public static IFLDCompileCacheForNetwork GetConsistencyCheckNetworkCache(this ICompileUnit compileUnit)
        {
            if (compileUnit == null) { throw new ArgumentNullException("compileUnit"); }

            // Outside an active consistency check, no cache exists and the method returns null.
            // Callers must handle null.
            CheckAndRepairContext checkAndRepairContext = CheckAndRepairContext.TryGetActiveContext();

            if (checkAndRepairContext != null)
            {
                return GetConsistencyCheckNetworkCache(checkAndRepairContext, compileUnit);
            }

            return null;
        }
    }
}
