/*
 * Declares what the hardware configuration can ask the F-engine. This covers its version, its
 * named features, and, for each PLC and periphery, the instance DB's name, number, number range
 * and manual-numbering mode. The feature getters report their outcome through a ref SuccessCode.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// What the F-engine tells the hardware configuration: its features, the instance DBs of the F-peripheries.
    /// </summary>
    public interface IFEngineInfo
    {
        string GetVersion();

        IList<string> GetFeatureNames();

        Type GetFeatureType(string featureName);

        bool IsFeatureSupported(string featureName);

        object GetFeature(string featureName, ICoreObject cpu, ref SuccessCode success);

        /// <summary>
        /// This is the typed form of GetFeature, so callers check success rather than the returned
        /// value to detect failure.
        /// </summary>
        bool GetBooleanFeature(string featureName, ICoreObject cpu, ref SuccessCode success);

        int GetInt32Feature(string featureName, ICoreObject cpu, ref SuccessCode success);

        string GetStringFeature(string featureName, ICoreObject cpu, ref SuccessCode success);

        IDictionary<string, object> GetUsedAttributeNames();

        /// <summary>
        /// The bool tells whether a footer was obtained; the language requires footer to be
        /// assigned either way.
        /// </summary>
        bool GetFailsafeFooter(ICoreObject plc, out string footer);

        string GetIdbName(ICoreObject plc, ICoreObject periphery);

        int GetIdbNumber(ICoreObject cpu, ICoreObject periphery);

        /// <summary>
        /// Both bounds are out parameters, so callers get a range even when they pass no initial
        /// values.
        /// </summary>
        void GetIdbNumberRange(ICoreObject plc, out int idbFrom, out int idbTo);

        /// <summary>
        /// Reports its outcome as an IdbErrorStatus, for example ErrorInvalidRange for a number
        /// outside the allowed range.
        /// </summary>
        IdbErrorStatus SetIdbNumber(ICoreObject plc, ICoreObject periphery, int idbNumber);

        bool IsManualIdbNumberMode(ICoreObject plc, ICoreObject periphery);

        void SetManualIdbNumberMode(ICoreObject plc, ICoreObject periphery, bool manual);
    }
}
