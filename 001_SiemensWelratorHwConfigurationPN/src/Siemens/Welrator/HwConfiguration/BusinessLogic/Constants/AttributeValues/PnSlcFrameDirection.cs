/*
 * Gives ten direction names the numbers 0 to 9; FrameSourceI and FrameSourceQ equal 0 and 1, so
 * they compare equal to the two IoFrameData names.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Slc Frame Direction attribute.</summary>
    public enum PnSlcFrameDirection
    {
        IoFrameData_FrameToController = 0,
        IoFrameData_FrameToDevice = 1,
        PN_INPUT_TYPED = 2,
        PN_OUTPUT_TYPED = 3,
        PnInput = 4,
        PnOutput = 5,
        Receive = 6,
        Send = 7,
        ToController = 8,
        ToDevice = 9,
        FrameSourceI = IoFrameData_FrameToController,
        FrameSourceQ = IoFrameData_FrameToDevice
    }
}
