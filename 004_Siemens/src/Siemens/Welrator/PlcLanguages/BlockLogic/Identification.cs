using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.StatementOperatorInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A plain holder whose four identifiers callers set and read unchanged.
    /// </summary>
    internal class Identification : IIdentification
    {
        #region Interface IIdentification

        object m_ContextIdentifier;
        object m_ComponentIdentifier;
        object m_ControlIdentifier;
        object m_DataTag;

        /// <summary>
        /// Identification of the context, i.e. the local variable
        /// </summary>
        public object ContextIdentifier
        {
            get { return m_ContextIdentifier; }
            set { m_ContextIdentifier = value; }
        }

        /// <summary>
        /// Identification of the compile unit
        /// </summary>
        public object ComponentIdentifier
        {
            get { return m_ComponentIdentifier; }
            set { m_ComponentIdentifier = value; }
        }

        /// <summary>
        /// Identification of the control
        /// </summary>
        public object ControlIdentifier
        {
            get { return m_ControlIdentifier; }
            set { m_ControlIdentifier = value; }
        }

        /// <summary>
        /// Distinct identification of the error message
        /// </summary>
        public object DataTag
        {
            get { return m_DataTag; }
            set { m_DataTag = value; }
        }

        /// <summary>
        /// A new empty string is returned on every read, and any value assigned is ignored.
        /// </summary>
        public MultiLanguageString ComponentLocation { get { return new MultiLanguageString(string.Empty); } set { } }

        #endregion
    }
}
