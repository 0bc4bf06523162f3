/*
 * Exposes an on/off address-tailoring setting on an IO controller interface as the business-logic
 * property "PnIoAddressTailoringEnabled". When that property is requested, a getter and a setter
 * are registered with BehaviorManager. Both callbacks work on the same ConfigObject through
 * AddressTailorUtility.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.BLServices
{
    internal class AddressTailorBL : BLServiceBase
    {
        protected AddressTailorBL(string blServiceName, IConfigBase controllerInterface) : base(blServiceName, controllerInterface)
        {
        }

        protected AddressTailorBL(string blServiceName, ICoreObject controllerInterface) : base(blServiceName, controllerInterface)
        {
        }

        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            // Only this property name is registered; any other requested name is ignored here.
            if (blPropertyName == "PnIoAddressTailoringEnabled")
            {
                BehaviorManager.RegisterBLProperty<bool>("PnIoAddressTailoringEnabled", new GetBLPropertyCallback<bool>(this.GetAddressTailoringEnabledBLP), new SetBLPropertyCallback<bool>(this.SetAddressTailoringEnabledBLP), false, false, (Type)null);
            }
        }

        /// <summary>
        /// The access code argument is unused, and the value is read from the config object.
        /// </summary>
        private bool GetAddressTailoringEnabledBLP(AttributeAccessCode ac)
        {
            return AddressTailorUtility.IsAddressTailoringEnabledIoControllerInterfaceStartObject((IConfigObject)ConfigObject);
        }

        private AttributeAccessCode SetAddressTailoringEnabledBLP(bool propertyValue)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // If the interface does not support tailoring, a request to enable it leaves it
            // disabled.
            if (AddressTailorUtility.IsAddressTailoringSupportedIoControllerInterfaceStartObject((IConfigObject)ConfigObject))
            {
                AddressTailorUtility.SetAddressTailoringState((IConfigObject)ConfigObject, propertyValue);
            }
            else
            {
                AddressTailorUtility.SetAddressTailoringState((IConfigObject)ConfigObject, false);
            }

            // A new access code is returned in both branches, so the caller is not told when a
            // true request was stored as false.
            return accessCode;
        }
    }
}
