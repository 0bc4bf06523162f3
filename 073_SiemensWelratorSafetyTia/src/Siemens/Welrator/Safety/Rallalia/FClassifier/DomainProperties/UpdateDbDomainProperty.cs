using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Rallalia.FClassifier.InternalClassifier;
using IInternalClassifier = global::Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier.IInternalClassifier;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    internal class UpdateDbDomainProperty
       : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_InternalClassifier;
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateDbDomainProperty"/> class.
        /// </summary>
        public UpdateDbDomainProperty(IInternalClassifier internalClassifier, IFailsafeCoreObjectFactory failsafeObjectFactory)
        {
            if (internalClassifier == null) throw new ArgumentNullException(nameof(internalClassifier));
            if (failsafeObjectFactory == null) throw new ArgumentNullException(nameof(failsafeObjectFactory));

            m_InternalClassifier = internalClassifier;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region Implementation of IDomainProperty<in ICoreObject, bool>

        /// <summary>
        /// Check if the property matches the element given as parameter.
        /// </summary>
        /// <param name="subject">Element to check.</param>
        /// <returns>True in case it matches the property, false in other case.</returns>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            return m_InternalClassifier.IsInDomain(subject);
        }

        /// <summary>
        /// Gets the value of the property for the given ICommonObject.
        /// </summary>
        /// <param name="subject">The ICommonObject for which to get the property value.</param>
        /// <returns> True if the subject is an <see cref="IFBlock"/> and is not of role 
        /// <see cref="BlockMainRole.Function"/>, <see cref="BlockGroup.NotSpecifiedFb"/> or <see cref="BlockGroup.NotSpecifiedFc"/>.
        /// </returns>
        protected override object GetValueCore(ICoreObject subject)
        {
            // Create is used rather than TryCreate, so the subject must map to an F-block;
            // HasProperty should be checked first.
            var createdFBlock = m_FailsafeObjectFactory.Create<IFBlock>(subject);
            // F-I/O blocks never need a DB update, whatever the CPU.
            if (createdFBlock.FBlockExtension is IFIoBlock)
            {
                return false;
            }
            // on FOB
            if (createdFBlock.Cpu is IFCpu && !createdFBlock.FCpu.TypeInformation.IsClassic)
            {
                // Anything other than a function needs the update; legacy FBX and FCX blocks also
                // do, even when their role is Function.
                if (createdFBlock.FBlockExtension.Role != BlockMainRole.Function || 
                    createdFBlock.FBlockExtension.Group == BlockGroup.NotSpecifiedFb || // ignore legacy FBX which is a F-FB
                    createdFBlock.FBlockExtension.Group == BlockGroup.NotSpecifiedFc) // ignore legacy FCX which is F-FC 
                {
                    return true;
                }
                return false;
            }
            // on S7-300/400
            return true;
        }
        #endregion
    }
}
