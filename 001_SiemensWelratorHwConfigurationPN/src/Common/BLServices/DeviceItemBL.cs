/*
 * Exposes a device item's position number and IO type as behavioral properties.
 * CollectGenericBehavioralPropertyNames announces both names, OnBLPropertyRegistrationRequest
 * binds each name to a getter, and the public properties read the values back by the same names,
 * so the string keys must stay identical across these members.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using ATValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    internal class DeviceItemBL : BLServiceBase, ITypedModelObjectDeviceItem
    {
        protected DeviceItemBL(string blServiceName, IConfigBase configObject)
            : base(blServiceName, configObject)
        {
        }

        protected DeviceItemBL(string blServiceName, Siemens.Automation.ObjectFrame.ICoreObject coreObject)
            : base(blServiceName, coreObject)
        {
        }

        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // A null list is ignored rather than throwing, and no names are announced.
            if (behavioralPropertyNames == null) return;
            behavioralPropertyNames.Add("IoType");
            behavioralPropertyNames.Add("PositionNumber");
        }

        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            switch (blPropertyName) {
                case "PositionNumber":
                    BehaviorManager.RegisterBLProperty<int>("PositionNumber", GetPositionNumberBLP, null, true, false, null);
                    break;
                case "IoType":
                    BehaviorManager.RegisterBLProperty<int>("IoType", GetIOTypeBLP, null, true, false, null);
                    break;
                // Names other than these two are not registered here and are not passed on to the
                // base class.
                default: return;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ITypedModelObjectDeviceItem Members

        public int PositionNumber
        {
            get { return GetBLProperty<int>("PositionNumber").PropertyValue; }
        }

        public ATValues.IoType IOType
        {
            // The property is stored as an int and cast to the enum here; an int with no matching
            // enum member still casts without error.
            get { return (ATValues.IoType)GetBLProperty<int>("IoType").PropertyValue; }
        }

        #endregion

        #region Try to retrieve BL-values

        private int GetPositionNumberBLP(AttributeAccessCode ac)
        {
            // The position comes from the core object, and its access code is converted and copied
            // into ac only when the caller passed one; the number is returned either way.
            CoreAttributeAccess.AccessCode serviceAccess;
            int positionNumber = AttributeUtilities.GetPositionNumber(this.CoreObject, out serviceAccess);
            if (ac != null) {
                ac.Set(BLServiceBase.ConvertCoreAccessCode(serviceAccess));
            }
            return positionNumber;
        }

        private int GetIOTypeBLP(AttributeAccessCode ac)
        {
            // Read from the config object's attributes, with 0 passed as the fallback when the
            // attribute cannot be read.
            return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("IoType", ac, default(int));
        }

        #endregion
    }
}
