using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>
    /// Acf behavior class of the virtual device of a DX mode device interface: it holds the property view the DX
    /// details dialog of the device is shown in, while that dialog is open.
    /// </summary>
    [Acf("AcfPnDxModeDeviceIfBase", 12, 0, 0, 0)]
    public class AcfPnDxModeDeviceIfBase : AcfSingletonBase
    {
        /// <param name="acfInfo">Acf information</param>
        public AcfPnDxModeDeviceIfBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The view of the open DX details dialog; set by the dialog when it is shown.</summary>
        public IPropertyViewControlWrapper PvcWrapper { get; set; }
    }
}
