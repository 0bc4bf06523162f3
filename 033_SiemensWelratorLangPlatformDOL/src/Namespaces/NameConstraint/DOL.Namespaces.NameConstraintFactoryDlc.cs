/*
 * Hands out name-constraint validators from a factory that a bootstrap builds on the first request
 * while attached and that is discarded on detach.
 */
using Siemens.Welrator.Lang.Infrastructure.DI.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.Namespaces.NameConstraint
{
    internal class NameConstraintFactoryDlc : DlcBase, INameConstraintFactory
    {
        private INameConstraintFactory m_NameConstraintFactory;

        private INameConstraintFactory NameConstraintFactory
        {
            get
            {
                // While detached nothing is created, so the getter returns the cached factory or
                // null.
                if (IsAttached && m_NameConstraintFactory == null)
                {
                    var bootstrap = new NameConstraintFactoryBootstrap();
                    m_NameConstraintFactory = bootstrap.CreateNameConstraintFactory();
                }

                return m_NameConstraintFactory;
            }
        }

        public INameConstraintsValidator CreateValidatorInstance()
        {
            return NameConstraintFactory.CreateValidatorInstance();
        }

        /// <inheritdoc />
        protected override void PreDetach()
        {
            // Dropping the factory makes the next call while attached build a new one.
            m_NameConstraintFactory = null;
            base.PreDetach();
        }
    }
}
