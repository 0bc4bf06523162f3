/*
 * Carries whether the selection is a redundant device and which kind of item, such as a link or a
 * station, was selected.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IAssignmentItemDto
    {
        bool IsRedundantDevice { get; }
        SelectedItemType SelectedItemType { get; }
    }
}
