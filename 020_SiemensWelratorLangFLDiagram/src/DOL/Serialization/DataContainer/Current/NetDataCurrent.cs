/*
 * Holds a net's name, programming language, routed flag, reference id and UId, checks that the
 * language and routed flag are set, and copies the values into one of two serializer kinds. The
 * current-format CopyTo also writes the name, while the EOM one leaves it out. Both combine each
 * Add result into the return value with &=, which does not short-circuit, so every later Add still
 * runs after one reports false.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current
{
    internal class NetDataCurrent
    {
        string m_Name;
        ProgrammingLanguage? m_Language;
        bool? m_Routed;
        int? m_RefId;
        int? m_UId;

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

        public ProgrammingLanguage? Language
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

        public bool? Routed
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

        public int? RefId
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

        public int? UId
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

        /// <summary>
        /// Reads through the properties. RefId, UId and Name may stay null and still pass.
        /// </summary>
        public void CheckConsistency()
        {
            if (Language == null)
            {
                throw new NetException("missing language");
            }
            if (Routed == null)
            {
                throw new NetException("missing routed flag");
            }
        }

        /// <summary>
        /// The name is passed even when it is null, unlike the nullable values, which are skipped
        /// when unset. For example, if AddName returns true, AddLang false and AddRouted true, the
        /// result is false, yet AddRouted is still called.
        /// </summary>
        public bool CopyTo(IExchangeNetCurrent netSerializer)
        {
            bool bOk = true;
            
            bOk &= netSerializer.AddName(Name);
            
            if (Language != null)
            {
                bOk &= netSerializer.AddLang((ProgrammingLanguage)Language);
            }
            if (Routed != null)
            {
                bOk &= netSerializer.AddRouted((bool)Routed);
            }
            if(RefId!=null)
            {
                bOk &= netSerializer.AddRefId((int)RefId);
            }
            if (UId != null)
            {
                bOk &= netSerializer.AddUId((int)UId);
            }

            return bOk;
        }

        /// <summary>
        /// Works like the current-format overload, except that the name is not written.
        /// </summary>
        public bool CopyTo(IExchangeNetEOM netSerializer)
        {
            bool bOk = true;
            
            if (Language != null)
            {
                bOk &= netSerializer.AddLang((ProgrammingLanguage)Language);
            }
            if (Routed != null)
            {
                bOk &= netSerializer.AddRouted((bool)Routed);
            }
            if (RefId != null)
            {
                bOk &= netSerializer.AddRefId((int)RefId);
            }
            if (UId != null)
            {
                bOk &= netSerializer.AddUId((int)UId);
            }

            return bOk;
        }
    }
}
