/*
 * Finds the coded block linked to a plain failsafe block through the always-copy link. Unlike
 * DependingBlockDomainProperty, it does not add correction data blocks. The lookup serves both
 * HasProperty and GetValueCore, so a GetValue call runs it twice.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class DependingBlockTypelibDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public DependingBlockTypelibDomainProperty([ValidatedNotNull] IPlainCodedLinkLogic plainCodedLinkLogic, [ValidatedNotNull] IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");
            if (GetDependingBlock(subject) != null)
                return ClassifierResult.InDomain;
            return ClassifierResult.NotInDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            return GetDependingBlock(subject);
        }

        /// <summary>
        /// Gives a new list holding at most one core object. It is empty when the subject is not a
        /// failsafe block or has no always-copy linked coded block; otherwise it holds just that
        /// block's core object.
        /// </summary>
        private IEnumerable<ICoreObject> GetDependingBlock(ICoreObject plainBlockCore)
        {
            IList<ICoreObject> returnVal = new List<ICoreObject>();

            IFBlock plainBlock;
            IFBlock dependingBlock;
            if (m_FailsafeObjectFactory.TryCreate(plainBlockCore, out plainBlock) && m_PlainCodedLinkLogic.TryGetAlwaysCopyLinkedCodedBlockCoreObject(plainBlock, out dependingBlock))
            {
                returnVal.Add(dependingBlock.ExtractEncapsulatedCoreObject());
            }
            return returnVal;
        }
    }
}
