namespace Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager
{
    /// <summary>
    /// The outcome of asking IOmsKeyProvider for a key: given, or not supported by the device.
    /// </summary>
    public enum OmsKeyManagerError
    {
        Success,
        NotSupported,
    }
}
