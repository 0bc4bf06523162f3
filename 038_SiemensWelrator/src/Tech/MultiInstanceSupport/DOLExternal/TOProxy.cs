using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic.Context;
using Siemens.Automation.ObjectFrame.BusinessLogic.Mapping;
using Siemens.Welrator.PlcLanguages.BlockHandling.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Bl.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal
{
    /// <summary>
    /// API for accessing Objects of the SIMATIC Language model relevant for compiling
    /// </summary>
    [SuppressMessage("Design", "CA1008", Justification = "Internal, design has been approved")]
    [SuppressMessage("Design", "CA1724", Justification = "Internal, design has been approved")]
    public static class TOProxy
    {
        #region Public methods

        /// <summary>
        /// Gets the TOProxy for a given address or null if none found.
        /// </summary>
        public static ICoreObject GetTOProxy(ICoreObject block, IIdent ident)
        {
            // Only storage identifiers map to a member; any other ident returns null.
            if (ident is ISimaticStorage storage)
            {
                return GetTOProxy(block, storage.GetMember());
            }

            return null;
        }

        /// <summary>
        /// Gets the all TOProxies for a given block.
        /// </summary>
        public static ICoreObjectCollection GetTOProxies(this ICoreObject block)
        {
            if (block is null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            // The proxies are the objects linked through the TOProxy relation of the proxy data
            // type; the flag value is passed as a raw number.
            return block.GetLinkedObjects(TechnologicalDataBlockProxyData.InRelations.TOProxy, (GetLinkedObjectsFlags)32);
        }

        /// <summary>
        /// Gets the all TOProxies for a given block.
        /// </summary>
        public static ICoreObjectCollection GetTOProxies(this IBusinessLogicObject block)
        {
            if (block is null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            return block.CoreObject.GetTOProxies();
        }

        #endregion // Public methods

        #region Internal methods

        /// <summary>
        /// TO proxy is unique for a given TO and a given interface member; this method (N:1 for result) returns the matching TO proxy
        /// </summary>
        internal static ICoreObject GetTOProxy(this ICoreObject block, IMember member)
        {
            // Matching is by access path equality, so at most one proxy is expected; proxies
            // without data are skipped.
            AccessPath memberAccessPath = member.AccessPath;
            return block.GetTOProxies().Cast<ICoreObject>().FirstOrDefault(toProxy => memberAccessPath.Equals(toProxy.GetTOProxyDOL()?.AccessPath)); // 0 or 1 
        }

        #endregion // Internal methods
    }
}
