/*
 * Filters device items out of navigation results for the failsafe parts, which reach it through
 * FUtilizer.Filter. Callers get a filter by its marker interface from CreateNavigationFilter, then
 * pass a set of filters to FilterNavigationResult. That method keeps only the items every filter
 * keeps; each filter decides by the item's type, features or place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters;

namespace Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader
{
    /// <summary>The filters of navigation results, for the failsafe parts: each takes out the device items of its kind.</summary>
    internal sealed class FFilterUtilities : IFFilterUtilities
    {
        private static readonly Filter[] s_Filters =
        {
            new NotFailsafeCapable(), new NotSafetyMode(), new Cpu(), new Cp(), new NotRegistrable(), new ParkingLot()
        };

        /// <summary>
        /// Returns the first listed filter that implements T; for example, IFailsafeFilterCpu
        /// yields the Cpu instance. If no filter implements T, First throws
        /// InvalidOperationException.
        /// </summary>
        public T CreateNavigationFilter<T>() where T : IFailsafeNavigationFilterBase => s_Filters.OfType<T>().First();

        /// <summary>
        /// An item stays only if all filters keep it, so an empty filter list keeps every item. The
        /// Cast needs filters from this class, and ToList runs the filters once, at call time.
        /// </summary>
        public IEnumerable<ICoreObject> FilterNavigationResult(IEnumerable<ICoreObject> navigationResult, IEnumerable<IFailsafeNavigationFilterBase> filters) =>
            navigationResult.Where(item => filters.Cast<Filter>().All(filter => filter.Keeps(item))).ToList();

        private abstract class Filter : IFailsafeNavigationFilterBase
        {
            internal abstract bool Keeps(ICoreObject item);
        }

        private sealed class NotFailsafeCapable : Filter, IFailsafeFilterNotFailsafeCapable
        {
            internal override bool Keeps(ICoreObject item) => (DeviceItemFeature.Get(item).Features & DeviceItemFeatures.IsFailsafeCapable) != 0;
        }

        private sealed class NotSafetyMode : Filter, IFailsafeFilterNotSafetyMode
        {
            /// <summary>
            /// A non-CPU always passes. A CPU stays only while its failsafe mode is active, so a
            /// CPU without a configuration object is dropped.
            /// </summary>
            internal override bool Keeps(ICoreObject item) => !DeviceItemType.IsCpu(item) || new FBaseUtilities().IsCpuInSafetyMode(item.GetConfigObject());
        }

        private sealed class Cpu : Filter, IFailsafeFilterCpu
        {
            internal override bool Keeps(ICoreObject item) => !DeviceItemType.IsCpu(item);
        }

        private sealed class Cp : Filter, IFailsafeFilterCp
        {
            internal override bool Keeps(ICoreObject item) => !DeviceItemType.IsCp(item);
        }

        /// <summary>Only modules and submodules are registered (as failsafe periphery); racks, interfaces' connectors and the like not.</summary>
        private sealed class NotRegistrable : Filter, IFailsafeFilterNotRegistrable
        {
            internal override bool Keeps(ICoreObject item) => DeviceItemType.IsModule(item) || DeviceItemType.IsSubModule(item);
        }

        private sealed class ParkingLot : Filter, IFailsafeFilterParkingLot
        {
            internal override bool Keeps(ICoreObject item) => !item.IsAtParkingPlace();
        }
    }
}
