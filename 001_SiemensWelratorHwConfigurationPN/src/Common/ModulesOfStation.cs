using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// The modules of a station: those plugged in its racks, in the order of their slots, passed through the filter
    /// which holds each custom filter added.
    /// </summary>
    internal sealed class ModulesOfStation : ContextRelatedObjectsBase
    {
        public ModulesOfStation(ICoreObject station)
            : base(station)
        {
        }

        /// <summary>Every module passes unless a filter is set.</summary>
        protected override ILogicalExpression DefaultFilter
        {
            get { return null; }
        }

        public override IEnumerable<ICoreObject> DefaultRelatedObjects()
        {
            IConfigObject station = Element?.GetConfigObject();
            if (station == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            return NavigationUtilities.GetRacksOfStation(station).Cast<IConfigObject>()
                .SelectMany(rack => NavigationUtilities.GetModulesOfRack(rack, true).Cast<IConfigObject>())
                .Select(module => module.CoreObject)
                .Where(module => Filter == null || Filter.LetsThrough(module))
                .ToList();
        }
    }
}
