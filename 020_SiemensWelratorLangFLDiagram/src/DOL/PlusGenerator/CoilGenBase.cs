namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// The MC7plus operator codes of the coil commands that the coil generation swaps in. The codes are the controller's
    /// and the controller is a device: the values are the stand-in controller's, after the highest PlusOperator.
    /// </summary>
    internal static class CoilGenBase
    {
        internal const int ResetIECTimerCoil = 1623;

        internal const int IEC_CheckCoil = 1624;

        internal const int IEC_CheckSetCoil = 1625;

        internal const int DWordCheckCoil = 1626;
    }
}
