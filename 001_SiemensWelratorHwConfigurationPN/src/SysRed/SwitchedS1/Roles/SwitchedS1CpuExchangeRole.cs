using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1.Roles
{
    /// <summary>
    /// Implements an interface object to access all required information about failsafe CPU (exchange)
    /// </summary>
    public class SwitchedS1CpuExchangeRole : ISwitchedS1CpuExchangeRole
    {
        private readonly IConfigBase objectToBeExchanged;
        private readonly IConfigBase objectExchangeTo;

        /// <summary>
        /// <inheritdoc cref="ISwitchedS1CpuExchangeRole.WasSwitchedS1Supported" />
        /// </summary>
        public bool WasSwitchedS1Supported
        {
            get
            {
                return IsSwitchedS1Supported(objectToBeExchanged);
            }
        }
        /// <summary>
        /// <inheritdoc cref="ISwitchedS1CpuExchangeRole.WillSwitchedS1BeSupported" />
        /// </summary>
        public bool WillSwitchedS1BeSupported
        {
            get
            {
                return IsSwitchedS1Supported(objectExchangeTo);
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SwitchedS1CpuExchangeRole"/>
        /// </summary>
        /// <param name="currentDataItem">The <see cref="IActionDataExchangeItem"/> to get access to all required information to create the <see cref="SwitchedS1CpuExchangeRole"/></param>
        public SwitchedS1CpuExchangeRole(IActionDataExchangeItem currentDataItem)
        {
            if (currentDataItem == null)
            {
                throw new ArgumentNullException(nameof(currentDataItem));
            }
            
            // A null source means the object was added and removed in the same step. The target
            // then holds the old CPU and the temporary object holds the new one.
            if (currentDataItem.Source == null)
            {
                // object is added and removed within the same step
                objectToBeExchanged = currentDataItem.Target;
                objectExchangeTo = currentDataItem.TemporaryObject;
            }
            else
            {
                objectToBeExchanged = currentDataItem.Source;
                objectExchangeTo = currentDataItem.Target;
            }
        }

        /// <summary>
        /// Returns false for a null object. If the attribute cannot be read it defaults to 0, and 0
        /// has no flags set, so the result is false.
        /// </summary>
        private bool IsSwitchedS1Supported(IConfigBase objectToCheck)
        {
            {
                if (objectToCheck == null)
                {
                    return false;
                }
                int configs = objectToCheck.AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0);
                SupportedRedundancy supportedRedundancies = (SupportedRedundancy)configs;
                return supportedRedundancies.HasFlag(SupportedRedundancy.SwitchedS1);
            }
        }
    }
}
