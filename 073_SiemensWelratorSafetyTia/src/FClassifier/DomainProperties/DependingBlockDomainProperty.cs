/*
 * Collects the blocks that depend on a plain failsafe block. This is the coded block reached
 * through the always-copy link and, when that block is a code block, its linked correction data
 * blocks. The same lookup serves both HasProperty and GetValueCore, so a GetValue call builds the
 * list twice.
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
    internal class DependingBlockDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ICodedCorrectionLinkLogic m_CodedCorrectionLinkLogic;

        public DependingBlockDomainProperty([ValidatedNotNull] IPlainCodedLinkLogic plainCodedLinkLogic, [ValidatedNotNull] IFailsafeObjectFactory failsafeObjectFactory, [ValidatedNotNull] ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
        {
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_CodedCorrectionLinkLogic = codedCorrectionLinkLogic;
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
        /// Returns a new list on each call. The list is empty when the subject cannot be wrapped as
        /// a failsafe block or has no always-copy link. The &amp;&amp; ensures the link lookup runs
        /// only on a wrapped block.
        /// </summary>
        private IEnumerable<ICoreObject> GetDependingBlock(ICoreObject plainBlockCore)
        {
            IList<ICoreObject> returnVal = new List<ICoreObject>();
         
            IFBlock plainBlock;
            IFBlock dependingBlock;
            if (m_FailsafeObjectFactory.TryCreate(plainBlockCore, out plainBlock) && m_PlainCodedLinkLogic.TryGetAlwaysCopyLinkedCodedBlockCoreObject(plainBlock, out dependingBlock))
            {
                // The depending block comes first, followed by its correction elements in the
                // order the link logic returns them. For example, a coded code block with two
                // correction data blocks gives three entries.
                returnVal.Add(dependingBlock.ExtractEncapsulatedCoreObject());

                // Only code blocks are asked for correction elements; a depending block of any
                // other kind contributes only itself.
                IFCodeBlock codeBlock = dependingBlock as IFCodeBlock;
                if (codeBlock != null)
                {
                    IReadOnlyList<IFDataBlock> correctionElements;
                    if (m_CodedCorrectionLinkLogic.TryGetLinkedCorrectionElements(codeBlock, out correctionElements))
                    {
                        foreach (var correctionElement in correctionElements)
                        {
                            returnVal.Add(correctionElement.ExtractEncapsulatedCoreObject());
                        }
                    }
                }
            }

            return returnVal;
        }
    }
}
