/*
 * Chooses the access level service for a PLC core object. A boolean configuration attribute tells
 * whether the device supports addressing by runtime identifier, and that value selects the pure
 * service over the regular one.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.PlcAccessLevelService;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    public class PlcAccessLevelServiceFactory : VelvoTroAccessLevelServiceFactory
    {
        public VelvoTroAccessLevelService CreatePlcAccessLevelService(ICoreObject coreObject)
        {
            var cfgObject = (IConfigObject)coreObject.GetConfigObject();
            // A missing attribute reads as false, so such devices get the regular service.
            var supportsAddressingByRuntimeIdentifier = cfgObject.AttributeAccess
                .GetAnyAttribute<bool>("SupportsAddressingByRuntimeIdentifier", new AttributeAccessCode(), false);
            if (!supportsAddressingByRuntimeIdentifier)
            {
                return new RegularPlcAccessLevelService(coreObject);
            }

            return new PlcAccessLevelPureService(coreObject);
        }

        /// <summary>
        /// Returns true at the first object whose subtype text equals the given string; an empty
        /// collection gives false.
        /// </summary>
        private bool IsConfigObjectInSubModule(ICoreObjectCollection coreObjectCollection,
            string subtypeConfigObject)
        {
            foreach (var rtIDs in coreObjectCollection)
            {
                if (Subtype.Get((ICoreObject) rtIDs).ToString() == subtypeConfigObject)
                    return true;
            }

            return false;
        }
    }
}
