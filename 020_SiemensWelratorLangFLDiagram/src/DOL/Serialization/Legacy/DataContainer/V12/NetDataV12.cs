/*
 * Holds the attributes of one network read in the V12 legacy format and writes them to a network
 * serializer. CheckConsistency requires the language and the routed flag and throws a NetException
 * otherwise, while RefId and UId are optional. CopyTo passes the name unconditionally and the
 * other values only when set, combining every serializer result so the caller learns whether any
 * write failed.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12
{
    internal class NetDataV12
    {
        public NetDataV12()
        {
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public Nullable<Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage> Language
        {
            get
            {
                return m_Language;
            }
            set
            {
                m_Language = value;
            }
        }

        public Nullable<bool> Routed
        {
            get
            {
                return m_Routed;
            }
            set
            {
                m_Routed = value;
            }
        }

        public Nullable<int> RefId
        {
            get
            {
                return m_RefId;
            }
            set
            {
                m_RefId = value;
            }
        }

        public Nullable<int> UId
        {
            get
            {
                return m_UId;
            }
            set
            {
                m_UId = value;
            }
        }

        public void CheckConsistency()
        {
            if (!Language.HasValue)
            {
                throw new NetException("missing language");
            }
            if (!Routed.HasValue)
            {
                throw new NetException("missing routed flag");
            }
        }

        /// <summary>
        /// Uses &amp;= rather than &amp;&amp;, so every present value is still written after an
        /// earlier failure; for example, if AddLang returns false, AddRouted, AddRefId and AddUId
        /// still run and the method returns false.
        /// </summary>
        public bool CopyTo(IExchangeNetV12 netSerializer)
        {
            bool result = true;

            // Called even when Name is null, so the serializer receives null in that case.
            result &= netSerializer.AddName(Name);

            if (Language.HasValue)
            {
                result &= netSerializer.AddLang(Language.Value);
            }
            if (Routed.HasValue)
            {
                result &= netSerializer.AddRouted(Routed.Value);
            }
            if (RefId.HasValue)
            {
                result &= netSerializer.AddRefId(RefId.Value);
            }
            if (UId.HasValue)
            {
                result &= netSerializer.AddUId(UId.Value);
            }

            return result;
        }

        private string m_Name;
        private Nullable<ProgrammingLanguage> m_Language;
        private Nullable<bool> m_Routed;
        private Nullable<int> m_RefId;
        private Nullable<int> m_UId;
    }
}
