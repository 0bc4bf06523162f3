/*
 * Creates FRuntimegroup objects for core objects of the RuntimegroupInfo type. Each one gets a CPU
 * wrapper made by an inherited helper from that core object, together with the shared factories
 * and the required classifier.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FRuntimegroupBuilder : FailsafeCoreObjectBuilder
    {
        public FRuntimegroupBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IClassifier classifier)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // The classifier is the only argument checked here; a null one stops construction.
            if (classifier == null)
            {
                throw new ArgumentNullException("classifier");
            }
            m_Classifier = classifier;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(RuntimegroupInfo));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // A new CPU wrapper is made on every call rather than held by the builder.
            return new FRuntimegroup(coreObject, FailsafeObjectFactory, CreateFCpuWrapper(coreObject), FomTechnicalCoreObjectsBlFactory, m_Classifier);
        }

        private readonly IClassifier m_Classifier;
    }
}
