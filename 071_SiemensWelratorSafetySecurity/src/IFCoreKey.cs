namespace Siemens.Welrator.Safety.Security
{
    public interface IFCoreKey
    {
        /// <summary>
        /// Derives the key and IV from a stored password hash.
        /// </summary>
        void Generate(byte[] passwordHash);

        byte[] Key { get; }

        byte[] Iv { get; }
    }
}
