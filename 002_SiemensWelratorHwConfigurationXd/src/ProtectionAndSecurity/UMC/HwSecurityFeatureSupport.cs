/*
 * Answers whether a device supports given security features by reading its SecurityFeatures
 * attribute as a bit mask. The factory is an attachable service that wraps a non-null attribute
 * access in a HwSecurityFeatureSupport.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using global::Siemens.Automation.Basics;
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess;

    internal class HwSecurityFeatureSupportFactory : IAttachable, IHwSecurityFeatureSupportFactory
    {
        /// <summary>
        /// Attaching succeeds for any context, including null, and keeps nothing from it.
        /// </summary>
        public bool Attach(global::Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return true;
        }

        public void PostAttach()
        {
        }

        IHwSecurityFeatureSupport IHwSecurityFeatureSupportFactory.Create(IAttributeAccess attributeAccess)
        {
            if (attributeAccess == null)
            {
                throw new global::System.ArgumentNullException(nameof(attributeAccess));
            }

            return new HwSecurityFeatureSupport(attributeAccess);
        }
    }

    internal class HwSecurityFeatureSupport : IHwSecurityFeatureSupport
    {
        private readonly IAttributeAccess m_AttributeAccess;

        public HwSecurityFeatureSupport(IAttributeAccess attributeAccess)
        {
            this.m_AttributeAccess = attributeAccess ?? throw new global::System.ArgumentNullException(nameof(attributeAccess));
        }

        /// <summary>
        /// True when any required bit is set in the device mask. A combined request is true if even
        /// one of its features is supported, and a request of 0 is false.
        /// </summary>
        bool IHwSecurityFeatureSupport.IsSupported(HwSecurityFeatures requiredSecurityFeature)
        {
            return (this.GetSecurityFeatures() & requiredSecurityFeature) != 0;
        }

        private HwSecurityFeatures GetSecurityFeatures()
        {
            // A failed read yields 0, meaning no feature is supported. The fresh access code is
            // not checked afterwards.
            return (HwSecurityFeatures)this.m_AttributeAccess.GetAnyAttribute<long>("SecurityFeatures", new AttributeAccessCode(), 0L);
        }
    }
}
