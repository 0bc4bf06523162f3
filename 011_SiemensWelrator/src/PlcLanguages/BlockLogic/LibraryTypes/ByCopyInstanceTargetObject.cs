using System;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.Extensions;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// This class represents the TargetObject of a IEC-PLC instance in other targets than
    /// the local PLC, e.g. devices in the IDE.
    /// </summary>
    internal class ByCopyInstanceTargetObject : InstanceTargetBase
    {
        public ByCopyInstanceTargetObject(ICoreObject target) : base(target)
        {
        }

        /// <summary>
        /// Throws for a null version; each call returns a new factory bound to this target.
        /// </summary>
        public override IInstanceFactory GetInstantiator(IVersionObject versionObject)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException(nameof(versionObject));
            }

            return new ByCopyIECPLInstanceFactory(this, versionObject);
        }
    }
}
