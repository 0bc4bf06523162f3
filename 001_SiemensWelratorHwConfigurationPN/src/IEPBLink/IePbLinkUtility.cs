using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>Helpers of the IE/PB link.</summary>
    internal static class IePbLinkUtility
    {
        /// <summary>
        /// Checks the update time of the IO devices of the link's PROFINET interface submodule (the checked object):
        /// each must be one its frame data allows (the check of <see cref="CheckConsistencyUtility.CheckConsistencyUpdateTime"/>).
        /// </summary>
        internal static void CheckConsistencyUpdateTimeIePbLink(ICheckConsistencyMethodData data, string defaultFeedbackServiceId)
        {
            foreach (IConfigObject ioDevice in data.ConfigObject.GetIOConnectors())
            {
                using (var typedIoDevice = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectIODevice>(ioDevice.CoreObject, ioDevice.HwcnBasicsFacade))
                {
                    CheckConsistencyUtility.CheckConsistencyUpdateTime(data, typedIoDevice, defaultFeedbackServiceId);
                }
            }
        }
    }
}
