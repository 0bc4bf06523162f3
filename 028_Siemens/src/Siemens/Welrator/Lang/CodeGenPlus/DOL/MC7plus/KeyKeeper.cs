using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.ArrayLength;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    /// <summary>
    /// Key keeper: keeps the public keys and the target keys asked for, each by an id (numbered from 1 in the
    /// order kept) that a CSI stream hands to the encoder, which holds the key handling itself.
    /// </summary>
    public class KeyKeeper : IKeyKeeper
    {
        private readonly List<object> m_Keys = new List<object>();

        public KeyKeeper() { }

        public object AddKey(byte[] publicKey)
        {
            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            return Keep(publicKey);
        }

        public object GenKey(byte[] seed, object keyId)
        {
            if (seed == null)
            {
                throw new ArgumentNullException(nameof(seed));
            }

            if (!(keyId is CsiKeyId))
            {
                throw new ArgumentException("The id of a kept key is expected.", nameof(keyId));
            }

            return Keep(Tuple.Create(seed, keyId));
        }

        private CsiKeyId Keep(object key)
        {
            lock (m_Keys)
            {
                m_Keys.Add(key);
                return new CsiKeyId((ulong)m_Keys.Count);
            }
        }
    }
}
