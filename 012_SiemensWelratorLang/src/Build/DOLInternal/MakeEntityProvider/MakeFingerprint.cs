namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    using System;

    /// <summary>
    /// The make fingerprint, as its users build and read it: the hash of an entity's content; one made without a
    /// hash is empty. <see cref="Value"/> is the hash as hexadecimal text, as the make model keeps it.
    /// </summary>
    public class MakeFingerprint
    {
        public MakeFingerprint()
            : this(new byte[0])
        {
        }

        public MakeFingerprint(byte[] hash)
        {
            Hash = hash ?? new byte[0];
        }

        public byte[] Hash { get; }

        public string Value => BitConverter.ToString(Hash).Replace("-", string.Empty);
    }
}
