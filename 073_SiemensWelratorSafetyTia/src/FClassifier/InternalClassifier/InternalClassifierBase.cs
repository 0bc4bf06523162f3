using Siemens.Automation.ObjectFrame;

using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OMSPlus.Managed;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Base class for internal classifier.
    /// </summary>
    internal abstract class InternalClassifierBase : IInternalClassifier
    {
        #region Public methods

        /// <summary>Determines, if a <see cref="ICoreObject"/> is in the domain of this <see cref="InternalClassifierBase"/>. Exactly this functionality is implemented here.</summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public virtual ClassifierResult IsInDomain(ICoreObject subject)
        {
            // Each overload returns a stack dump for null and not determinable otherwise;
            // subclasses override only the subject types they handle.
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            return ClassifierResult.NotDetermineable;
        }

        /// <summary>Determines, if a <see cref="IBlock"/> is in the domain of this <see cref="InternalClassifierBase"/>. Exactly this functionality is implemented here.</summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public virtual ClassifierResult IsInDomain(IBlock subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            return ClassifierResult.NotDetermineable;
        }

        /// <summary>Determines, if an <see cref="IIdent"/> is in the domain of this <see cref="InternalClassifierBase"/>. Exactly this functionality is implemented here.</summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public virtual ClassifierResult IsInDomain(IIdent subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            return ClassifierResult.NotDetermineable;
        }

        /// <summary>
        /// Determines, if an <see cref="IFLGObject"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public virtual ClassifierResult IsInDomain(IFLGObject subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            return ClassifierResult.NotDetermineable;
        }

        /// <summary>
        /// Determines, if an <see cref="IBLTag"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public virtual ClassifierResult IsInDomain(IBLTag subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            return ClassifierResult.NotDetermineable;
        }

        /// <summary>
        /// Determines, if an <see cref="IOamBlock"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public virtual ClassifierResult IsInDomain(IOamBlock subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            return ClassifierResult.NotDetermineable;
        }

        /// <summary>
        /// Determines, if an <see cref="Object"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public virtual ClassifierResult IsInDomain(Object subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            // Catch-all for subject types no specific overload matches.
            return ClassifierResult.NotDetermineable;
        }

        #endregion
    }
}
