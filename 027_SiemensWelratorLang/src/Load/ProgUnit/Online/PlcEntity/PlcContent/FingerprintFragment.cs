namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// One fragment of a fingerprint of the PLC content: its id and its data.
    /// </summary>
    public class FingerprintFragment : IFingerprintFragment
    {
        public int Id { get; set; }

        public byte[] RawData { get; set; }
    }
}
