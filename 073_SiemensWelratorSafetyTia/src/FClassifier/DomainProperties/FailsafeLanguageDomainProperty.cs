/*
 * Places a core object in the domain when its business-logic block is written in a language the
 * failsafe knowledge base accepts. The block is fetched through the shared utilities wrapper
 * instance, and the language check is delegated to the knowledge base. The property carries no
 * value, because GetValueCore throws NotSupportedException.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Connectivity.Model.Logic;
using Siemens.Welrator.LanguageProviderClient.LanguageUtilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class FailsafeLanguageDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IFailsafeKnowHow m_Knowledgebase;
        public IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }

        public FailsafeLanguageDomainProperty([ValidatedNotNull] IFailsafeKnowHow knowledgebase, [ValidatedNotNull] IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (knowledgebase == null)
                throw new ArgumentNullException("knowledgebase");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");

            m_Knowledgebase = knowledgebase;
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");

            // The as-cast yields null both when no business-logic block is found and when the
            // result is not an IBlock. In either case the property abstains instead of deciding.
            IBlock block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(subject) as IBlock;
            if (block == null)
                return ClassifierResult.Abstain;

            // A block in a language the knowledge base rejects is explicitly outside the domain,
            // unlike a missing block, which abstains.
            if (!m_Knowledgebase.IsFailsafeProgLanguage(block.Language))
                return ClassifierResult.NotInDomain;

            return ClassifierResult.InDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            throw new NotSupportedException();
        }
    }
}
