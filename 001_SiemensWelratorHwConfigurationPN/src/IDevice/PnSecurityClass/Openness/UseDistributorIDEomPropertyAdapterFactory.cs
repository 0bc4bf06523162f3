/*
 * Exposes one Openness property, "UseDistributorID", for an interface submodule. The adapter is
 * typed as bool and given priority 3000. Reading, writing, validating and enabling are all
 * delegated to the injected UseDistributorIDPropertyAdapterComponent, and the adapter is bound to
 * the submodule's config object. Both constructor arguments are required.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Automation.Basics.DataBinding;
using CoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Openness
{
    internal class UseDistributorIDEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        /// <summary>
        /// nameof gives the literal "UseDistributorID". This is the name listed and accepted by
        /// this factory.
        /// </summary>
        internal const string UseDistributorID = nameof(UseDistributorID);
        private const string s_UseDistributorIDName = "UseDistributorID";
        private const int s_PrioNumberUseDistributorID = 3000;

        private readonly CoreObject m_InterfaceSubmodule;
        private readonly UseDistributorIDPropertyAdapterComponent m_propertyAdapterComponent;

        public UseDistributorIDEomPropertyAdapterFactory(CoreObject interfaceSubmodule, UseDistributorIDPropertyAdapterComponent propertyAdapterComponent) : base()
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(
                nameof(interfaceSubmodule));
            m_propertyAdapterComponent = propertyAdapterComponent ?? throw new ArgumentNullException(
                nameof(propertyAdapterComponent));
        }
        
        /// <summary>
        /// A new list is returned on each call, so callers may change it without affecting the
        /// factory.
        /// </summary>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            return new List<string>
            {
                UseDistributorID
            };
        }

        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter propertyAdapter = null;
            // String equality here is ordinal and case-sensitive. Any other name, including a
            // different casing, yields null.
            if (name == UseDistributorID)
            {
                propertyAdapter = CreateUseDistributorIDPropertyAdapter(name);
            }
            return propertyAdapter;
        }

        private IPropertyAdapter CreateUseDistributorIDPropertyAdapter(string name)
        {
            if (m_propertyAdapterComponent is null)
                return null;

            // The adapter type is bool here, where the DistributorID factory uses string. The same
            // priority of 3000 is used for both.
            return CreatePropertyAdapter(
                this,
                m_InterfaceSubmodule.GetConfigObject(),
                name,
                typeof(bool),
                m_propertyAdapterComponent.GetHandler,
                m_propertyAdapterComponent.SetHandler,
                false,
                s_PrioNumberUseDistributorID,
                false,
                null, 
                m_propertyAdapterComponent.ValidateInputValue,
                m_propertyAdapterComponent.Enable);
        }
    }
}
