/*
 * Exposes one Openness property, "DistributorID", for an interface submodule. The adapter is typed
 * as string and given priority 3000. Reading, writing, validating and enabling are all delegated
 * to the injected DistributorIDPropertyAdapterComponent, and the adapter is bound to the
 * submodule's config object. Both constructor arguments are required.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Automation.Basics.DataBinding;
using CoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Openness
{
    internal class DistributorIDEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        /// <summary>
        /// nameof gives the literal "DistributorID". This is the name listed and accepted by this
        /// factory.
        /// </summary>
        internal const string DistributorID = nameof(DistributorID);
        private const string s_DistributorIDName = "DistributorID";
        private const int s_PrioNumberDistributorID = 3000;

        private readonly CoreObject m_InterfaceSubmodule;
        private readonly DistributorIDPropertyAdapterComponent m_propertyAdapterComponent;

        public DistributorIDEomPropertyAdapterFactory(CoreObject interfaceSubmodule, DistributorIDPropertyAdapterComponent propertyAdapterComponent) : base()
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
                DistributorID
            };
        }

        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter propertyAdapter = null;
            // String equality here is ordinal and case-sensitive. Any other name, including a
            // different casing, yields null.
            if (name == DistributorID)
            {
                propertyAdapter = CreateDistributorIDPropertyAdapter(name);
            }
            return propertyAdapter;
        }

        private IPropertyAdapter CreateDistributorIDPropertyAdapter(string name)
        {
            if (m_propertyAdapterComponent is null)
                return null;

            // The component's handlers are passed as delegates, so values are read and written
            // through it rather than stored in the adapter.
            return CreatePropertyAdapter(
                this,
                m_InterfaceSubmodule.GetConfigObject(),
                name,
                typeof(string),
                m_propertyAdapterComponent.GetHandler,
                m_propertyAdapterComponent.SetHandler,
                false,
                s_PrioNumberDistributorID,
                false,
                null,
                m_propertyAdapterComponent.ValidateInputValue,
                m_propertyAdapterComponent.Enable);
        }
    }
}
