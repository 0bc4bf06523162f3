namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>Checks a value before a BL property takes it; the result tells whether (and why not).</summary>
    public delegate V ValidateBLPropertyCallback<T, V>(T value);
}
