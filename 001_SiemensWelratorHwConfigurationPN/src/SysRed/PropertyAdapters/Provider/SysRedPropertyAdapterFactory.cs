/*
 * Maps a system-redundancy attribute name to its property adapter and passes the optional station
 * number only to the two IePbLink variants. Both arguments are validated before any adapter is
 * built.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.Provider
{
    internal static class SysRedPropertyAdapterFactory
    {
        public static IPropertyAdapter CreatePropertyAdapter(string attributeName, ICoreObject coreObject, int? stationNumber = null)
        {
            // Empty or whitespace names also raise ArgumentNullException, not only null.
            if (string.IsNullOrWhiteSpace(attributeName))
            {
                throw new ArgumentNullException(nameof(attributeName));
            }

            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Matching is exact and case-sensitive; any other name throws
            // InvalidOperationException whose message carries the name and the core object's
            // string form.
            switch (attributeName)
            {
                case "PnIoMaximumTakeoverTime":
                    return new SysRedMtotPropertyAdapter(coreObject);
                case "PnIoRedundancyDataHoldTime":
                    return new SysRedRdhtPropertyAdapter(coreObject);
                case "PnRedundancyDataHoldTimeIePbLink":
                    return new SysRedIePbLinkRdhtPropertyAdapter(coreObject, stationNumber);
                case "PnMaximumTakeOverTimeIePbLink":
                    return new SysRedIePbLinkMtotPropertyAdapter(coreObject, stationNumber);
                default:
                    throw new InvalidOperationException($"Not supported property: {attributeName}, CoreObjectId: {coreObject}");
            }
        }
    }
}
