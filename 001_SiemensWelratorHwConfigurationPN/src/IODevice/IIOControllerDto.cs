/*
 * Describes a controller station by its id and H-station flag, with head and interface modules for
 * the station and for its redundant partner.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal interface IIOControllerDto
    {
        string StationId { get; }

        bool IsHStation { get; }

        ICoreObject ControllerHeadModule { get; }

        ICoreObject RedundantPartnerHeadModule { get; }

        ICoreObject ControllerInterfaceModule { get; }

        ICoreObject RedundantPartnerInterfaceModule { get; }
    }
}
