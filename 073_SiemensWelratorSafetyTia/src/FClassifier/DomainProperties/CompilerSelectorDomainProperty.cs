/*
 * Routes each failsafe ident to the one compiler-selector handler that claims it, and delegates
 * both the domain check and the value to that handler. Idents that are not failsafe are outside
 * the domain. Failsafe idents that no handler claims make the property abstain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class CompilerSelectorDomainProperty : DomainPropertyBase<IIdent>
    {
        private readonly IEnumerable<ICompilerSelectorIdent> m_CompilerSelectorIdents;

        public CompilerSelectorDomainProperty([ValidatedNotNull] IEnumerable<ICompilerSelectorIdent> compilerSelectorIdents)
        {
            if (compilerSelectorIdents == null)
                throw new ArgumentNullException("compilerSelectorIdents");
            m_CompilerSelectorIdents = compilerSelectorIdents;
        }

        public override ClassifierResult HasProperty(IIdent subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");

            if (!subject.FailSafe)
                return ClassifierResult.NotInDomain;

            var matchingClassifier = GetCompilerSelectorIdent(subject);
            if (matchingClassifier == null)
                return ClassifierResult.Abstain;

            return matchingClassifier.HasCompilerSelector(subject);
        }

        protected override object GetValueCore(IIdent subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");

            // Through the base GetValue this runs only after HasProperty found a handler that
            // answered InDomain. The lookup is repeated here, and an unclaimed ident raises
            // FailsafeException.
            var matchingClassifier = GetCompilerSelectorIdent(subject);
            if (matchingClassifier == null)
                throw new FailsafeException("The ident " + subject.Name + " cannot been handled, please ask HasCompilerSelector(ident) before!");

            return matchingClassifier.GetCompilerSelector(subject);
        }

        /// <summary>
        /// SingleOrDefault returns null when no handler claims the ident and throws
        /// InvalidOperationException when more than one does, so the handlers must claim disjoint
        /// sets of idents. The handler sequence is enumerated again on every call.
        /// </summary>
        private ICompilerSelectorIdent GetCompilerSelectorIdent(IIdent ident)
        {
            return m_CompilerSelectorIdents.SingleOrDefault(t => t.HandlesIdent(ident));
        }
    }
}
