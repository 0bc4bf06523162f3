/*
 * Supplies the modules or submodules of the central station of the given controller object, as
 * returned by PnNavigationUtility. The sequence passes through the base class's Filter when one is
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.BLServices
{
    /// <summary>
    /// Provides the modules and submodules of the central station of a controller
    /// </summary>
    internal class IsochronModulesSubmodulesOfController : ContextRelatedObjectsBase
    {
        #region Construction

        public IsochronModulesSubmodulesOfController(ICoreObject controller) : base(controller) { }

        #endregion

        #region Overrides

        /// <summary>
        /// Returning null means no default filter narrows the result.
        /// </summary>
        protected override ILogicalExpression DefaultFilter
        {
            get { return null; }
        }

        public override IEnumerable<ICoreObject> DefaultRelatedObjects()
        {
            // With Filter null every element is returned. Otherwise only elements that
            // Filter.LetsThrough accepts remain.
            return PnNavigationUtility.GetModulesOrSubmodulesOfCentralStation(Element)
                .Where(element => Filter == null || Filter.LetsThrough(element));
        }

        #endregion
    }
}
