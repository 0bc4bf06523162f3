namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
        public enum PnSlcFrameDirection
    {
        FrameSourceI,
        FrameSourceQ,
        IoFrameData_FrameToController,
        IoFrameData_FrameToDevice,
        PN_INPUT_TYPED,
        PN_OUTPUT_TYPED,
        PnInput,
        PnOutput,
        Receive,
        Send,
        ToController,
        ToDevice
    }
}
