using System;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Domain property for types which have to be excluded from copies, since they are e.g. not compilable in local safety client.
    /// </summary>
    internal class BlockShallBeExcludedFromCopyDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;

        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Constructor of <see cref="BlockShallBeExcludedFromCopyDomainProperty"/>.
        /// </summary>
        /// <param name="plainCodedLinkLogic">Link logic for plain code.</param>
        /// <param name="failsafeObjectFactory">Factory for functional object model interfaces.</param>
        public BlockShallBeExcludedFromCopyDomainProperty(IPlainCodedLinkLogic plainCodedLinkLogic, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // Arguments are stored without null checks, so a null dependency fails only when the
            // value is computed.
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <inheritdoc cref="IDomainProperty{T}"/>
        public override ClassifierResult HasProperty(ICoreObject subject) 
        {
            if (subject == null)
            {
                throw new ArgumentNullException(nameof(subject));
            }

            // Every non-null subject has this property; the actual decision is the value.
            return ClassifierResult.HasPropertyOrEquivalence;
        }

        /// <inheritdoc cref="DomainPropertyBase{T}"/>
        protected override object GetValueCore(ICoreObject subject)
        {
            // True only for F-blocks linked to a plain block that must never be copied.
            return this.m_FailsafeObjectFactory.TryCreate(subject, out IFBlock fBlock) && 
                this.m_PlainCodedLinkLogic.TryGetNeverCopyLinkedPlainBlockCoreObject(fBlock, out IFBlock _);
        }
    }
}
