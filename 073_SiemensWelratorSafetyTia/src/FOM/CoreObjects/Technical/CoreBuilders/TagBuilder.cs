/*
 * Builds Tag wrappers for tag core objects. Each wrapper gets the classifier, the cross-reference
 * information, the object factory and a CPU wrapper made from the tag itself.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class TagBuilder : FailsafeCoreObjectBuilder
    {
        private readonly IClassifier m_Classifier;

        private readonly IXRefInformation m_XRefInformation;

        public TagBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IClassifier classifier, IXRefInformation xRefInformation)
            :base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Both services are required; a null one throws at construction rather than when a tag
            // is built.
            m_Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
            m_XRefInformation = xRefInformation ?? throw new ArgumentNullException(nameof(xRefInformation));
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Only the tag type is checked here; the classifier is handed to the created Tag
            // instead.
            return coreObject.IsTypeOf(typeof(EAMTZTagData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // A new CpuWrapper is constructed from the tag's own core object on every call. The
            // tag table builder differs here: it uses the base CreateCpuWrapper.
            return new Cores.Tag(coreObject, m_Classifier, m_XRefInformation, FailsafeObjectFactory, new CpuWrapper(coreObject, FailsafeObjectFactory));
        }
    }
}
