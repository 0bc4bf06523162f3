/*
 * Matches core objects of the hardware configuration type DeviceData and leaves their creation to
 * the technical core objects factory instead of constructing a wrapper itself.
 */
using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FDeviceDataBaseBuilder : FailsafeCoreObjectBuilder
    {
        #region Construction

        public FDeviceDataBaseBuilder([NotNull] IFailsafeObjectFactory failsafeObjectFactory,
            [NotNull] IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        #endregion

        #region FailsafeCoreObjectBuilder Member

        protected override bool CanHandleCoreObject([NotNull] ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(DeviceData));
        }

        protected override IFObject CreateFailsafeCoreObject([NotNull] ICoreObject coreObject)
        {
            // The other builders here construct their wrapper with new, but this one hands
            // creation to the factory's CreateDevice.
            return FomTechnicalCoreObjectsBlFactory.CreateDevice(coreObject);
        }

        #endregion
    }
}
