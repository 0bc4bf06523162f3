// Stands in for the host framework's feature queries on a controller target, as the PLC languages call them on a core
// object: what the controller supports for ProDiag. The answers are what the stand-in controller holds: expando
// attributes of the target the object belongs to ("ProDiagVersions": the versions, separated by commas, semicolons or
// blanks, e.g. "V1.0,V2.0"; "InitialValueAcquisition" and "CentralTimeStamp": true where supported). A controller
// that holds none supports none.
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainModel
{
    public static class ControllerTargetFeatureExtensions
    {
        /// <summary>Whether the controller the object belongs to offers the ProDiag version (e.g. "V2.0").</summary>
        public static bool IsProDiagVersionAvailable(this ICoreObject coreObject, string version)
        {
            string versions = Feature(coreObject, "ProDiagVersions") as string;
            return versions != null && Array.Exists(versions.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries),
                offered => string.Equals(offered, version, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Whether the controller the object belongs to acquires initial values for ProDiag.</summary>
        public static bool IsInitialValueAcquisitionAvailable(this ICoreObject coreObject)
        {
            return Feature(coreObject, "InitialValueAcquisition") is bool supported && supported;
        }

        /// <summary>Whether the controller the object belongs to offers a central time stamp for ProDiag.</summary>
        public static bool IsCentralTimeStampAvailable(this ICoreObject coreObject)
        {
            return Feature(coreObject, "CentralTimeStamp") is bool supported && supported;
        }

        private static object Feature(ICoreObject coreObject, string name)
        {
            ICoreObject target = coreObject?.GetTarget() ?? coreObject;
            return (target?.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.GetAttribute(name);
        }
    }
}
