/*
 * Supplies fallback attributes for a core object; the only one it adds is the integer
 * "PnSubslotNumber". It probes the object's configuration once to see whether the attribute can be
 * read. Only then does it return a descriptor whose getter reads the value again, from the owner
 * of whatever adapter it is later called with.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness
{
    internal class PnFallbackAttributesProvider : IFallbackAttributesProvider
    {
        /// <summary>
        /// Throws ArgumentNullException for a null object; otherwise returns a new list with zero
        /// or one entry.
        /// </summary>
        public IEnumerable<FallbackAttributeParameters> GetAttributes(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            var parameters = new List<FallbackAttributeParameters>();
            AddSubslotNumber(parameters, coreObject);

            return parameters;
        }

        private void AddSubslotNumber(IList<FallbackAttributeParameters> parameterCollection, ICoreObject coreObject)
        {
            // -1 serves both as the default for the probe and as the value the getter returns when
            // no module can be resolved.
            const int defaultValue = -1;
            
            // Do not add if the subslot number is not available
            if (!IsPnSubslotNumberAvailableOn(coreObject, defaultValue))
            {
                return;
            }

            // The getter reads from adapter.PropertyOwner, not from coreObject, so it yields -1
            // when the owner is not an IBusinessLogicObject or has no core object.
            Func<IPropertyAdapter, object> getter =
                adapter =>
                {
                    var module = (adapter.PropertyOwner as IBusinessLogicObject)?.CoreObject;
    
                    return module?.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber",  new AttributeAccessCode(), defaultValue) ?? defaultValue;
                };

            parameterCollection.Add(
                new FallbackAttributeParameters("PnSubslotNumber", typeof(int),
                    PublicationLevel.Public, PublicationLevel.Private,
                    DataExchangeAttributeAccess.AlwaysReadable, true, getter, null, AttributeLocation.Top));
        }

        /// <summary>
        /// Checks whether an expand objects subslot number exists.
        /// </summary>
        private static bool IsPnSubslotNumberAvailableOn(ICoreObject coreObject, int defaultValue)
        {
            // The value read is discarded and availability comes only from the access code, so a
            // stored -1 still counts as available.
            var attributeAccessCode = new AttributeAccessCode();
            var configObject = coreObject.GetConfigObject();
            // The null-forgiving operator only silences the compiler; a missing config object
            // would throw NullReferenceException here.
            var attributeAccess = configObject!.AttributeAccess;
            attributeAccess.GetAnyAttribute<int>("PnSubslotNumber", attributeAccessCode, defaultValue);
            return attributeAccessCode.IsOkay;
        }
    }
}
