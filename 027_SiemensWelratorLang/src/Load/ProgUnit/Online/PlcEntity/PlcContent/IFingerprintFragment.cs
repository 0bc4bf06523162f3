namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The fingerprint fragment, as its users call it.
    /// </summary>
    public interface IFingerprintFragment
    {
        /// <summary>The id of the fragment within its fingerprint.</summary>
        int Id { get; set; }

        /// <summary>The fragment's share of the fingerprint's data.</summary>
        byte[] RawData { get; set; }
    }
}
