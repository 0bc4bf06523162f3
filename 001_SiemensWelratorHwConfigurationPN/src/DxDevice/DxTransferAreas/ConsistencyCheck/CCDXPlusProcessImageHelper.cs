/*
 * Finds the process image part number for a transfer area by reading attributes from the area's
 * configuration object. Callers share one instance that is created the first time Instance is
 * read. GetPipNumberFromTransferArea first reads the IoType attribute and then, based on its
 * value, reads either the input or the output part-number attribute.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Services;
using Siemens.Welrator.HwConfiguration.MetaObjects.Services.Attribute;
using Siemens.Welrator.HwConfiguration.MetaObjects.Services;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    internal class CCDXPlusProcessImageHelper : ICCDXPlusProcessImageHelper
    {
        private const string s_IoType = "IoType";
        private const string s_InputProcessImagePartNumber = "InputProcessImagePartNumber";
        private const string s_OutputProcessImagePartNumber = "OutputProcessImagePartNumber";
        /// <summary>
        /// Stays null until Instance is first read; after that every read returns the same object.
        /// </summary>
        private static ICCDXPlusProcessImageHelper s_Instance = null;
        public static ICCDXPlusProcessImageHelper Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new CCDXPlusProcessImageHelper();
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Returns -1 for balance-group or isochrone areas and the stored part number for input or
        /// output areas. One access-code object is reused for both attribute reads.
        /// </summary>
        public int GetPipNumberFromTransferArea(ICoreObject transferArea)
        {
            var tmpConfigObject = transferArea.GetConfigObject();
            var tmpAttributeAccessCode= new AttributeAccessCode();
            var ioType = tmpConfigObject.AttributeAccess.GetAnyAttribute<int>(s_IoType, tmpAttributeAccessCode);
            if (ioType == (int)AreaOriginType.BalanceGroupOrIsochrone)
                return -1;
            if (ioType == (int)AreaOriginType.Input)
                return tmpConfigObject.AttributeAccess.GetAnyAttribute<int>(s_InputProcessImagePartNumber, tmpAttributeAccessCode);
            if (ioType == (int)AreaOriginType.Output)
                return tmpConfigObject.AttributeAccess.GetAnyAttribute<int>(s_OutputProcessImagePartNumber, tmpAttributeAccessCode);
            // Any IoType value other than the three checked above gives 0.
            return 0;
        }
    }
}
