using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockRecheck;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Recheck
{
    /// <summary>
    /// A RecheckError represents an error found during a recheck,
    /// described by its reason and the token it belongs to.
    /// </summary>
    internal class RecheckError
    {

        #region private member variables

        /// <summary>
        /// The reason is stored as given, with no check that it is set.
        /// </summary>
        private ErrorReason m_ErrorReason;

        private TokenBase m_ErrorToken;

        /// <summary>
        /// Set by the creator and changeable later; this class never reads or changes it.
        /// </summary>
        private bool m_ErrorLogged;

        internal bool ErrorLogged
        {
            get
            {
                return m_ErrorLogged;
            }
            set
            {
                m_ErrorLogged = value;
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Access to the ErrorReason
        /// </summary>
        internal ErrorReason RecheckErrorReason
        {
            get
            {
                return m_ErrorReason;
            }
            set{
                m_ErrorReason = value;
            }
        }

        /// <summary>
        /// Access to the ErrorToken
        /// </summary>
        internal TokenBase ErrorToken
        {
            get
            {
                return m_ErrorToken;
            }
            set
            {
                m_ErrorToken = value;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// constructor of the class RecheckError
        /// </summary>
        /// <param name="errorReason">the reason, for which the error is created</param>
        /// <param name="errorToken">the token, for which the error is created</param>
        /// <param name="errorLogged">whether the error has already been logged</param>
        public RecheckError( 
            ErrorReason errorReason, TokenBase errorToken, bool errorLogged)
        { 
            // Assigns through the properties, so the values seen afterwards are exactly the
            // arguments as passed, including null.
            RecheckErrorReason = errorReason;
            ErrorToken = errorToken;
            ErrorLogged = errorLogged;

        }


        #endregion
    }
}
