using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Ident classifier
    /// </summary>
    internal class IdentClassifier : InternalClassifierBase
    {
        #region public methods

        /// <summary>
        /// Determines, if an <see cref="IIdent"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// Exactly this functionality is implemented here.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public override ClassifierResult IsInDomain(IIdent subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            // Relies solely on the fail-safe flag of the identifier.
            if (!subject.FailSafe)
            {
                return ClassifierResult.DoesNotHaveProperty;
            }

            return ClassifierResult.HasPropertyOrEquivalence;
        }

        #endregion
    }
}
