/*
 * Decides whether a failsafe block may be edited from a local multiuser session. The property
 * applies only when built for the IecplBlock classifier type; domain membership then comes from
 * the injected internal classifier. The value is a multiuser classification result. A failsafe
 * block with extension data is not editable, with rationale SystemConstant, unless it is a user
 * Sfb block or one of two named cover instance blocks. Every other object is editable.
 */
using System;
using Siemens.Automation.Multiuser.Classification;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using MultiuserClassificationDomainPropertyResult = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.MultiuserClassificationDomainPropertyResult;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class FailsafeMultiuserAbilityDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_GetInternalClassifier;
        private readonly InternalClassifierType m_ClassifierType;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public FailsafeMultiuserAbilityDomainProperty([ValidatedNotNull] IInternalClassifier getInternalClassifier, InternalClassifierType classifierType, [ValidatedNotNull] IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (getInternalClassifier == null)
                throw new ArgumentNullException("getInternalClassifier");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            
            m_GetInternalClassifier = getInternalClassifier;
            m_ClassifierType = classifierType;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// For any other classifier type the answer is NotInDomain without consulting the internal
        /// classifier, so GetValue returns null.
        /// </summary>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            if (IsBlockOrUdt())
            {
                return m_GetInternalClassifier.IsInDomain(subject);
            }
            return ClassifierResult.NotInDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            return IsMultiuserEditableFromLocalSession(subject);
        }

        private IDomainPropertyResult IsMultiuserEditableFromLocalSession(ICoreObject subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");
           
            IFBlock inputBlock;
            // The order of the || terms matters. A failed wrap or a block without extension data
            // short-circuits to editable before the helpers read FBlockExtension. Example: a block
            // whose extension has origin User and role Sfb is editable. A block with extension
            // data of another origin and neither listed cover instance name is not editable.
            if (!m_FailsafeObjectFactory.TryCreate(subject, out inputBlock) || !inputBlock.HasBlockExtension || IsPlainUserLogicFBlock(inputBlock)
                || IsFlexibleFLinkCoverInstanceBlock(inputBlock) || IsOpcUaResponseCoverInstanceBlock(inputBlock))
            {
                return MultiuserClassificationDomainPropertyResult.CreateResult(true);
            }
            return MultiuserClassificationDomainPropertyResult.CreateResult(false, Rationale.SystemConstant);
        }

        /// <summary>
        /// Both origin User and role Sfb are required; a user block with another role falls through
        /// to the cover instance checks.
        /// </summary>
        private bool IsPlainUserLogicFBlock(IFBlock fBlock)
        {
            return fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.User && fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Sfb;
        }

        /// <summary>
        /// Each cover instance check compares only the extension's block name, regardless of origin
        /// and role.
        /// </summary>
        private bool IsFlexibleFLinkCoverInstanceBlock(IFBlock fBlock)
        {
            return fBlock.FBlockExtension.BlockName == FBlockExtensions.BlockName.FLinkCoverIdb;
        }

        private bool IsOpcUaResponseCoverInstanceBlock(IFBlock fBlock)
        {
            return fBlock.FBlockExtension.BlockName == FBlockExtensions.BlockName.FFollowerStateCoverIdb;
        }

        /// <summary>
        /// Only InternalClassifierType.IecplBlock passes; every other classifier type is rejected.
        /// </summary>
        private bool IsBlockOrUdt()
        {
            return m_ClassifierType == InternalClassifierType.IecplBlock;
        }
    }
}
