/*
 * Groups one PN DX module with one sender and any number of receivers, where each side has the
 * same device-items shape.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Container
{
    internal interface IPnDxConnectionContainer
    {
        ICoreObject PnDxModule { get; }

        IPnDxDeviceItems Sender { get; }

        IEnumerable<IPnDxDeviceItems> Receivers { get; }
    }
}
