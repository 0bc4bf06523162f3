namespace Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus
{
    /// <summary>
    /// Keeps the keys of the code generator.
    /// </summary>
    public interface IKeyKeeper
    {
        /// <summary>Keeps the device's public key; gives the id the key is known by from then on.</summary>
        object AddKey(byte[] publicKey);

        /// <summary>Keeps the target key of the seed (the project's target) for the kept key of the id; gives its id.</summary>
        object GenKey(byte[] seed, object keyId);
    }
}
