/*
 * Builds StdOfSwitchableFObject wrappers for device items that the classifier places in its
 * domain. Each wrapper is given the same classifier that selected it.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class StdOfSwitchableFObjectBuilder : FailsafeCoreObjectBuilder
    {
        private readonly IClassifier m_Classifier;
        /// <summary>
        /// Holds one accepted type; adding another type here widens the type filter without further
        /// changes.
        /// </summary>
        private readonly Type[] m_ValidTypes =
        {
            typeof (DeviceItemData)
        };

        public StdOfSwitchableFObjectBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IClassifier classifier)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // A null classifier throws at construction.
            m_Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The cheap type test runs first, so the classifier is consulted only for device
            // items.
            if (!m_ValidTypes.Any(t => coreObject.GetObjectType().IsTypeOf(t)))
            {
                return false;
            }

            // Any classifier result other than IsInDomain rejects the object.
            return (m_Classifier.IsInDomain(coreObject) == ClassifierResult.IsInDomain);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new StdOfSwitchableFObject(coreObject, FailsafeObjectFactory, m_Classifier);
        }
    }
}
