/*
 * Recognizes core objects of the card reader slot data type and wraps each accepted one as a
 * CardReader failsafe object.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class CardReaderBuilder : FailsafeCoreObjectBuilder
    {
        public CardReaderBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory) :base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Acceptance rests only on the core object's own IsTypeOf test against
            // CardReaderSlotData.
            return coreObject.IsTypeOf(typeof(CardReaderSlotData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Unlike the other builders here, the card reader also receives the technical BL
            // factory, alongside the failsafe object factory.
            return new CardReader(coreObject, FomTechnicalCoreObjectsBlFactory, FailsafeObjectFactory);
        }
    }
}
