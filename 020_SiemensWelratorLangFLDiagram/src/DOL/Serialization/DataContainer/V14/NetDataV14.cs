/*
 * Holds a net's name, language, routed flag, ref id and UId and writes them to a net exchange
 * serializer. CheckConsistency requires only the language and routed flag. CopyTo writes the set
 * values and reports whether all serializer calls succeeded.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14
{
    /**
    * This class holds the full information what used for a net.
    */
    internal class NetDataV14
    {
        public NetDataV14()
        {}

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public ProgrammingLanguage? Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        public bool? Routed
        {
            get { return m_Routed; }
            set { m_Routed = value; }
        }

        public int? RefId
        {
            get { return m_RefId; }
            set { m_RefId = value; }
        }

        public int? UId
        {
            get { return m_UId; }
            set { m_UId = value; }
        }

        /**
        * Schould the consistency job.
        */
        public void CheckConsistency()
        {
            // Name, RefId and UId may stay unset. Only a missing language or routed flag throws,
            // and the language is checked first.
            if (!Language.HasValue)
            {
                throw new NetException("missing language");
            }
            if (!Routed.HasValue)
            {
                throw new NetException("missing routed flag");
            }
        }

        /**
        * Copy all member attributes to serializer, if not null.
        */
        public bool CopyTo(
            IExchangeNetV14 netSerializer)
        {
            // The &= operator evaluates every call even after a failure, so all values are still
            // written. For example, AddName true, AddLang false and AddRouted true together give
            // false.
            bool retVal = true;

            // The name is passed unconditionally, even when null, unlike the nullable values
            // below.
            retVal &= netSerializer.AddName(Name);
            if (Language.HasValue)
            {
                retVal &= netSerializer.AddLang(Language.Value);
            }
            if (Routed.HasValue)
            {
                retVal &= netSerializer.AddRouted(Routed.Value);
            }
            if (RefId.HasValue)
            {
                retVal &= netSerializer.AddRefId(RefId.Value);
            }
            if (UId.HasValue)
            {
                retVal &= netSerializer.AddUId(UId.Value);
            }
            return retVal;
        }

        private string m_Name;
        private ProgrammingLanguage? m_Language;
        private bool? m_Routed;
        private int? m_RefId;
        private int? m_UId;
    }
}
