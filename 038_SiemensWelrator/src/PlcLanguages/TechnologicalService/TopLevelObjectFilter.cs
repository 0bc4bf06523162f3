using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>
    /// Browse Filter used to browse for technological functions.
    /// The Filter only allows root-level technological functions. 
    /// </summary>
    internal class TopLevelObjectFilter : GenericFilter
    {
        #region Construction

        /// <summary>
        /// Accepts only objects that are their own top-level technological object.
        /// </summary>
        public TopLevelObjectFilter()
        {

        }

        /// <summary>
        /// Tests if the displayed business object is technological a object.
        /// </summary>
        /// <param name="browsable">The tested business object.</param>
        /// <returns>True, if the business object is a technological objects, otherwise false.</returns>
        protected override bool MatchesFilter(IBrowsable browsable)
        {
            // Browsables without an ICoreObject never match.
            ICoreObject coreObject = ExtendedServices.GetInterface<ICoreObject>(browsable);
            if (coreObject == null)
                return false;

            ICoreObject topLevelObject = InternalUtilities.GetTopLevelTechnologicalObject(coreObject);
            // Reference comparison: nested technological objects, whose top level is another
            // object, are excluded.
            if (topLevelObject != null && topLevelObject == coreObject)
                return true;

            return false;
        }

        protected override object GetExpressionTree(IExpressionTreeGenerator treeGenerator)
        {
            return null;
        }

        protected override IBrowsingFilter Clone()
        {
            return new TopLevelObjectFilter();
        }
        #endregion
    }
}
