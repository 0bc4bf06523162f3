/*
 * Returns true when a core object is tied to a type library. Three checks run in order, and the
 * first match returns true: an instance-role block with F-block info in a library environment,
 * then the never-copy-linked plain block lying inside a type library, then the always-copy-linked
 * coded block lying inside a type library. If none matches, the result is false. HasProperty
 * accepts every subject, so all decisions happen in GetValueCore.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Context;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Determines whether an observed object is a FC/FB within a packed failsafe library. 
    /// </summary>
    internal class IsCodedFblockInLibraryContext : DomainPropertyBase<ICoreObject>
    {
        private IFomTechnicalCoreObjectsBlFactory m_TechnicalCoreObjectsBlFactory;
        private IFailsafeBlockIdentityStorage m_BlockIdentityStorage;
        private IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        private IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <see cref="IsCodedFblockInLibraryContext"/>
        public IsCodedFblockInLibraryContext(IFomTechnicalCoreObjectsBlFactory technicalCoreObjectsBlFactory, IFailsafeBlockIdentityStorage blockIdentityStorage, IPlainCodedLinkLogic plainCodedLinkLogic, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_TechnicalCoreObjectsBlFactory = technicalCoreObjectsBlFactory;
            m_BlockIdentityStorage = blockIdentityStorage;
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }
        #region HasProperty
        /// <inheritdoc/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // pass strategy to block type specific domain properties 
            return ClassifierResult.IsInDomain;
        }
        #endregion

        protected override Object GetValueCore(ICoreObject subject)
        {
            // Null is rejected here because HasProperty lets every subject, null included,
            // through.
            if (subject == null)
                throw new ArgumentNullException("subject");

            ICoreObject coreObject;


            // The stored identity is consulted only in a library environment, and only after
            // TryGetFBlockInfo succeeds, so GetIdentity is never asked about subjects without
            // F-block info.
            if (subject.Context.EnvironmentType == EnvironmentType.Library)
            {
                if (m_TechnicalCoreObjectsBlFactory.TryGetFBlockInfo(subject, out coreObject)
                    && m_BlockIdentityStorage.GetIdentity(subject).Role == BlockMainRole.Instance)
                    return true;

            }

            IFBlock fBlockSrc;
            // A subject that cannot be wrapped as an IFBlock skips both link checks and ends with
            // false.
            if(m_FailsafeObjectFactory.TryCreate(subject, out fBlockSrc))
            {
                IFBlock fBlockDest;

                // The return value of the Try call is not used; whether fBlockDest is non-null
                // decides if a linked block was found.
                m_PlainCodedLinkLogic.TryGetNeverCopyLinkedPlainBlockCoreObject(fBlockSrc, out fBlockDest);

                if (fBlockDest != null)
                {
                    var coreObj = fBlockDest.ExtractEncapsulatedCoreObject();

                    if (IecplUtilities.IsInsideTypeLibrary(coreObj))
                        return true;
                }
            }

            // The subject is wrapped a second time, so the always-copy-linked check runs whether
            // or not the never-copy check found a link.
            if (m_FailsafeObjectFactory.TryCreate(subject, out fBlockSrc))
            {
                IFBlock fBlock;

                m_PlainCodedLinkLogic.TryGetAlwaysCopyLinkedCodedBlockCoreObject(fBlockSrc, out fBlock);

                if (fBlock != null)
                {
                    var coreObj = fBlock.ExtractEncapsulatedCoreObject();

                    if (IecplUtilities.IsInsideTypeLibrary(coreObj))
                        return true;
                }
            }


            // For example, a block in a project environment with neither linked block inside a
            // type library ends here.
            return false;
        }
    }
}
