namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    /// <summary>
    /// The explicit values let an int version cast straight across, so 2 becomes Sha256, while an
    /// out-of-range int casts without error but matches no member.
    /// </summary>
    internal enum CryptographicHashAlgorithms
    {
        None = 0,
        Sha1 = 1,
        Sha256 = 2
    }
}
