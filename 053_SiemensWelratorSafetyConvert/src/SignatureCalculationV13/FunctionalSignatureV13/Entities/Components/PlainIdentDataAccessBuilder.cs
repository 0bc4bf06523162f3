namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    using System;

    using Siemens.Welrator.Safety.Common.ProgIdent;
    using Siemens.Welrator.Safety.Interface.Common.Idents;

    /// <summary>
    /// An object that creates instances of <see cref="IIdentDataAccess"/> created for the Elrevia road.
    /// </summary>
    internal class PlainIdentDataAccessBuilder : IPlainIdentDataAccessBuilder
    {
        /// <summary>
        /// Used only to turn a label name into a surrogate ident wrapper.
        /// </summary>
        private readonly IIdentWrapperFactory m_IdentWrapperFactory;

        private readonly IIdentDataAccessFactory m_IdentDataAccessFactory;

        /// <summary>
        /// Creates a instance of <see cref="PlainIdentDataAccessBuilder"/>.
        /// </summary>
        /// <param name="identDataAccessFactory">A factory for creating instance of <see cref="IIdentDataAccess"/>.</param>
        /// <param name="identWrapperFactory">A factory for creating instances of <see cref="IIdentWrapper"/>.</param>
        public PlainIdentDataAccessBuilder(IIdentDataAccessFactory identDataAccessFactory, IIdentWrapperFactory identWrapperFactory)
        {
            // Both factories are required, because every public method dereferences one of them.
            if (identDataAccessFactory == null)
            {
                throw new ArgumentNullException("identDataAccessFactory");
            }

            if (identWrapperFactory == null)
            {
                throw new ArgumentNullException("identWrapperFactory");
            }

            m_IdentWrapperFactory = identWrapperFactory;
            m_IdentDataAccessFactory = identDataAccessFactory;
        }

        /// <summary>
        /// Returns an <see cref="IIdentDataAccess"/> object that is created for a jump label.
        /// </summary>
        /// <param name="labelName">The name of the jump label for which an <see cref="IIdentDataAccess"/> object should be created.</param>
        /// <returns>An <see cref="IIdentDataAccess"/> that allows access to the jump label.</returns>
        public IIdentDataAccess GetIdentDataAccessForLabel(string labelName)
        {
            // The label name is wrapped in a surrogate ident first, so labels and real identifiers
            // share one data access factory. The second argument is always null in this class.
            return m_IdentDataAccessFactory.GetIdentDataAccess(m_IdentWrapperFactory.GetIdentWrapperSurrogateForLabel(labelName), null);
        }

        /// <summary>
        /// Returns an <see cref="IIdentDataAccess"/> by creating it from on the basis of an <see cref="IIdentWrapper"/>.
        /// </summary>
        /// <param name="identWrapper">The <see cref="IIdentWrapper"/> that specifies the object which should be accessed.</param>
        /// <returns>An <see cref="IIdentDataAccess"/> to access the object that is specified by the given <see cref="IIdentWrapper"/> object.</returns>
        public IIdentDataAccess GetIdentDataAccessForIdentWrapper(IIdentWrapper identWrapper)
        {
            // The wrapper is passed through unchanged. A null wrapper is handled however
            // m_IdentDataAccessFactory handles it.
            return m_IdentDataAccessFactory.GetIdentDataAccess(identWrapper, null);
        }
    }
}
