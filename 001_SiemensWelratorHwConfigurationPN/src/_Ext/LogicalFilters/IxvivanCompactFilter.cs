using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions._Ext.LogicalFilters
{
    /// <summary>
    /// Used to filter any device items of a IXVIVAN compact module except IXVIVAN compact modules themselves
    /// </summary>
    public class IxvivanCompactFilter
        : ILogicalExpression
    {
        #region members

        /// <summary>
        /// Cached result for the interface submodule; null means not yet worked out.
        /// </summary>
        private bool? m_IsIXVIVANCompactInterfaceSubmodule;

        #endregion

        #region construction

        /// <summary>
        /// An empty constructor that may be used within Activities
        /// </summary>
        public IxvivanCompactFilter()
        {
        }

        /// <summary>
        /// A constructor that sets the <see cref="m_IsIXVIVANCompactInterfaceSubmodule"/> member
        /// </summary>
        public IxvivanCompactFilter(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            
            // Passing the interface submodule here fills the cache so no lookup happens later.
            m_IsIXVIVANCompactInterfaceSubmodule = IsIXVIVANCompact(interfaceSubmodule);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Determines if filtering by this instance would let an object through
        /// </summary>
        public bool LetsThrough(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            
            // Objects outside a IXVIVAN compact interface always pass; inside one, only objects
            // flagged as compact modules pass.
            return !IsIXVIVANCompactInterfaceSubmodule(coreObject) || IsIXVIVANCompact(coreObject);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Determines if a given object is an interface submodule of a IXVIVAN 
        /// compact module, i.e. its attribute IXVIVANCompactModule is set to true;
        /// Implements the caching mechanism
        /// </summary>
        private bool IsIXVIVANCompactInterfaceSubmodule(ICoreObject objectToCheck)
        {
            // The first object checked decides the cache for every later call on this instance.
            if (!m_IsIXVIVANCompactInterfaceSubmodule.HasValue)
            {
                var bsAccess = (((objectToCheck.Context as IDlc).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade")) as IHwcnBasicsFacade);
                IHwcnCoreObjectCollection interfaceSubmodules = 
                    bsAccess.LinkNavigator.GetObjects(objectToCheck, "LinkNavigator", "GetInterfacesLocalExt");
                // With no local interface found, the object counts as not belonging to a compact
                // interface.
                m_IsIXVIVANCompactInterfaceSubmodule = interfaceSubmodules != null && interfaceSubmodules.Count > 0 ?
                                                   IsIXVIVANCompact(interfaceSubmodules[0]) : false;
            }
            
            return m_IsIXVIVANCompactInterfaceSubmodule.Value;
        }

        /// <summary>
        /// Determines if a given object is an interface submodule of a IXVIVAN 
        /// compact module, i.e. its attribute IXVIVANCompactModule is set to true
        /// </summary>
        private static bool IsIXVIVANCompact(ICoreObject objectToCheck)
        {
            bool isIxvivanCompact;
            // The attribute read fills isIxvivanCompact, which the next line returns.
            Basics.Basics.CoreAttributeAccess.GetAttribute(objectToCheck, "IXVIVANCompactModule", 
                                                           "Siemens.Simatic.HwConfiguration.Model.IBrowsingAttributes", out isIxvivanCompact, false, true);

            return isIxvivanCompact;
        }

        #endregion
    }
}
