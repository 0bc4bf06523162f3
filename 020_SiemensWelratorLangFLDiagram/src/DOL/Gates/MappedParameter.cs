/*
 * Pairs a parameter connection UId with an XML parameter name in two settable properties, with no
 * checks tying the two together.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    class MappedParameter : IFLDMappedParameter
    {
        /// <summary>
        /// Holds a connection UId rather than a string despite the property name, and stays null
        /// until ParameterName is assigned.
        /// </summary>
        private IFLDPartConnectionInternalUId m_ParameterName;
        private string m_XMLParameterName = string.Empty;

        #region Constructor / Destructor

        public MappedParameter()
        { }

        #endregion Constructor / Destructor

        #region Public Properties

        public IFLDPartConnectionInternalUId ParameterName
        {    
            get 
            {
                return m_ParameterName;
            }
            set
            {
                m_ParameterName = value;
            }
        }


        public string XMLParameterName
        {
            get
            {
                return m_XMLParameterName;
            }
            set
            {
                // Mapping null to an empty string means XMLParameterName never returns null, from
                // construction onward.
                m_XMLParameterName = value ?? string.Empty;
            }
        }
                  
        #endregion Public Properties

    }
}
