/*
 * Recognises head device item data by type and hands the wrapping to the business-logic factory
 * instead of constructing the wrapper directly, so that factory decides which concrete object is
 * returned.
 */
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FHeadDeviceItemDataBuilder : FailsafeCoreObjectBuilder
    {
        public FHeadDeviceItemDataBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                    IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
                                : base(failsafeObjectFactory, 
                                       fomTechnicalCoreObjectsBlFactory)
        { }

        protected override bool CanHandleCoreObject(Automation.ObjectFrame.ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(HeadDeviceItemData));
        }

        protected override IFObject CreateFailsafeCoreObject(Automation.ObjectFrame.ICoreObject coreObject)
        {
            // Unlike the sibling builders, creation goes through CreateHeadDeviceItemData, and
            // FailsafeObjectFactory is not passed here.
            IFObject headDeviceItemData = FomTechnicalCoreObjectsBlFactory.CreateHeadDeviceItemData(coreObject);
            return headDeviceItemData;
        }
    }
}
