#region namespaces and assembly references
// System
using System;
// Safety
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
#endregion

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Class that implements the <see cref="IPlainIdentDataAccessBuilder"/> interface.
    /// Builder for getting IIdentDataAccess objects for identWrapper or tags or stuff alike.
    /// </summary>
    internal class PlainIdentDataAccessBuilder : IPlainIdentDataAccessBuilder
    {
        #region members

        private readonly IIdentWrapperFactory m_IdentWrapperFactory;
        private readonly IIdentDataAccessFactory m_IdentDataAccessFactory;

        #endregion

        #region construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="PlainIdentDataAccessBuilder"/> class.
        /// </summary>
        /// <param name="identDataAccessFactory">Creator of IIdentDataAccess elements.</param>
        /// <param name="identWrapperFactory">Creator of IIdentWrapper object instances.</param>
        public PlainIdentDataAccessBuilder( 
            IIdentDataAccessFactory identDataAccessFactory,
            IIdentWrapperFactory identWrapperFactory)
        {
            // Both factories are required, since every public method uses both.
            if (identDataAccessFactory == null)
                throw new ArgumentNullException("identDataAccessFactory");
            if (identWrapperFactory == null)
                throw new ArgumentNullException("identWrapperFactory");

            m_IdentWrapperFactory = identWrapperFactory;
            m_IdentDataAccessFactory = identDataAccessFactory;
        }

        #endregion

        #region IIdentDataAccessBuilder Members
        /// <summary>
        /// Creates an object implementing the <see cref="IIdentDataAccess"/> Interface for the passed label.
        /// </summary>
        /// <returns>Instance of an <see cref="IIdentDataAccess"/> object.</returns>
        /// <param name="labelName">name of the label in the EN path of a call.</param>
        public IIdentDataAccess GetIdentDataAccessForLabel(string labelName)
        {
            // The label gets a surrogate ident wrapper, so labels go through the same data access
            // factory path as real idents.
            return m_IdentDataAccessFactory.GetIdentDataAccess(m_IdentWrapperFactory.GetIdentWrapperSurrogateForLabel(labelName), null);
        }

        /// <summary>
        /// Gets an object implementing the <see cref="IIdentDataAccess"/> Interface for the passed identWrapper.
        /// </summary>
        /// <returns>Instance of an <see cref="IIdentDataAccess"/> object.</returns>
        /// <param name="identWrapper">Identifier who should return the IIdentDataAccess object.</param>
        public IIdentDataAccess GetIdentDataAccessForIdentWrapper(IIdentWrapper identWrapper)
        {
            // The second argument is always null in this class for every kind of ident.
            return m_IdentDataAccessFactory.GetIdentDataAccess(identWrapper, null);
        }

        /// <summary>
        /// Gets an IIdentDataAccess object that corresponds to a Built-in I{E|F}C block parameter instance (like NOT, TRunning, TStart, ...) 
        /// which are declared directly in CEDomainLibrary.sc-file like e.g.: "NOT_IN1 : CEusint := LOBYTE(0AAF4x);"
        /// </summary>
        /// <param name="operandType">The type of the operand</param>
        /// <param name="operandValue">The value of the operand</param>
        /// <returns>Object implementing the IIdentDataAccess Interface.</returns>
        public IIdentDataAccess GetIdentDataAccessForSpecialLibMembersParameter(TypeClass operandType, string operandValue)
        {
            // The constant value is passed as text together with its type, and the wrapper factory
            // gets both to build a surrogate ident for it.
            IIdentWrapper identWrapper = m_IdentWrapperFactory.GetIdentWrapperSurrogateForConstant(operandType, operandValue);
            return m_IdentDataAccessFactory.GetIdentDataAccess(identWrapper, null);
        }
        #endregion
    }
}
