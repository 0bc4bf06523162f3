/*
 * Builds data-address encoders that carry a one-byte TIS prefix: the public constructor leaves the
 * prefix at zero, while AsTis derives it from the area through Module1.ToTisPrefix.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using System;
using Siemens.Welrator.Lang.MC7plus.Utilities;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    internal class DataAddressEncoder : IMC7plusDataAddressEncoder
    {

        private byte m_TisPrefix;
        public DataAddressEncoder()
        {
            this.m_TisPrefix = 0;
        }

        private DataAddressEncoder(Area tisPrefix)
        {
            this.m_TisPrefix = Module1.ToTisPrefix(tisPrefix);
        }

        public virtual IMC7plusDataAddressEncoder AsTis(Area area)
        {
            // Only COUNTER and TIMER pass; any other area throws ArgumentException.
            if (area != Area.COUNTER && area != Area.TIMER)
            {
                throw new ArgumentException("Only Counter and Timer are valid values", "area");
            }
            // The receiver is left unchanged, and each call returns a new encoder.
            return new DataAddressEncoder(area);
        }
    }
}
