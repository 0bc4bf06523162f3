namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public delegate bool ValidateBLPropertyCallback<T, V>(T value, V context);
}
