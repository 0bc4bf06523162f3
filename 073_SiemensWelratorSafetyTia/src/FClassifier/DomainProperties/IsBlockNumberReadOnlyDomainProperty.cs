using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// In offline context (Programming) the block number of failsafe blocks is not read only.
    /// Note: This applies to any failsafe block including  Fobs (ModuleParameter)
    /// </summary>
    internal class IsBlockNumberReadOnlyDomainProperty : DomainPropertyBase<ICoreObject>
    {
        /// <summary>
        /// Supplies the failsafe block type that decides the domain.
        /// </summary>
        private readonly IFailsafeKnowHow m_Knowledgebase;

        public IsBlockNumberReadOnlyDomainProperty(IFailsafeKnowHow knowledgebase)
        {
            if (knowledgebase == null)
                throw new ArgumentNullException("knowledgebase");

            m_Knowledgebase = knowledgebase;
        }

        #region Overrides of DomainPropertyBase<ICoreObject>

        /// <inherit cref="IDomainProperty{T}"/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // Unknown types give NotComputable rather than a plain no. Only module parameter
            // blocks are in the domain; every other known type is outside it.
            switch (m_Knowledgebase.GetS7FBlkType(subject))
            {
                case FailsafeBlockType.Unknown:
                    return ClassifierResult.NotComputable;
                case FailsafeBlockType.ModuleParameter:
                    return ClassifierResult.IsInDomain;
            }
            return ClassifierResult.IsNotInDomain;
        }
        #endregion

    }
}
