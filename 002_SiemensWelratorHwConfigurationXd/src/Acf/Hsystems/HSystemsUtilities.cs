using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Hsystems
{
    /// <summary>Rules of the modules of an H system.</summary>
    internal static class HSystemsUtilities
    {
        /// <summary>
        /// Whether the device item's invariant type name is one of the allowed names (separated by ';' or ','; compared
        /// ordinally).
        /// </summary>
        internal static bool HasAllowedInvariantTypeName(ICoreObject deviceItem, string allowedTypeName)
        {
            string invariantTypeName = (deviceItem?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData)?.InvariantTypeName;
            if (string.IsNullOrEmpty(invariantTypeName) || string.IsNullOrEmpty(allowedTypeName))
            {
                return false;
            }
            return allowedTypeName.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Any(name => string.Equals(name.Trim(), invariantTypeName, StringComparison.Ordinal));
        }
    }
}
