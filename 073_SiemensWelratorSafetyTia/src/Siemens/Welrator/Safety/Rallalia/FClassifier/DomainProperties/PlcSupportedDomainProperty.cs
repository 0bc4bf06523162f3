using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Rallalia.FClassifier.InternalClassifier;
using IInternalClassifier = global::Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier.IInternalClassifier;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    /// <inheritdoc />
    internal class PlcSupportedDomainProperty
       : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_BlockClassifier;
        private readonly IInternalClassifier m_CpuClassifier;
        private readonly IDomainProperty<ICoreObject> m_FCompliantDomainProperty;
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        public PlcSupportedDomainProperty(IInternalClassifier blockClassifier, IInternalClassifier cpuClassifier, IDomainProperty<ICoreObject> fCompliantDomainProperty, IFailsafeCoreObjectFactory failsafeObjectFactory)
        {
            if (blockClassifier == null)
            {
                throw new ArgumentNullException(nameof(blockClassifier));
            }
            if (cpuClassifier == null)
            {
                throw new ArgumentNullException(nameof(cpuClassifier));
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            if (fCompliantDomainProperty == null)
            {
                throw new ArgumentNullException(nameof(fCompliantDomainProperty));
            }

            m_CpuClassifier = cpuClassifier;
            m_BlockClassifier = blockClassifier;
            m_FCompliantDomainProperty = fCompliantDomainProperty;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <inheritdoc />
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            if (subject == null) { throw new ArgumentNullException(nameof(subject));  }

            // The default is IsInDomain, so any subject that none of the checks below rejects
            // counts as supported.
            var result = ClassifierResult.IsInDomain;

            // A user data type is rejected only when it is F-compliant and does not belong to a
            // plus PLC; a non-compliant type passes on any PLC.
            if (subject.IsTypeOf(typeof(UserTypeData)))
            {
                if (IsFailsafeCompliant(subject) && !IecplUtilities.IsPlusPLC(subject))
                {
                    result = ClassifierResult.IsNotInDomain;
                }
            }
            else if (subject.IsTypeOf(typeof(Siemens.Welrator.HwConfiguration.Model.S7ControllerTargetData)))
            {
                // The controller itself is supported only when it is a plus PLC.
                if (!IecplUtilities.IsPlusPLC(subject))
                {
                    result = ClassifierResult.IsNotInDomain;
                }
            }
            else
            {
                // Subjects the block classifier does not accept keep the default and are treated
                // as supported.
                if (m_BlockClassifier.IsInDomain(subject) == ClassifierResult.IsInDomain)
                {
                    // The CPU check runs on the subject's target controller, not on the block
                    // itself.
                    var isIxrorioCpu = m_CpuClassifier.IsInDomain(subject.GetTarget());

                    if (isIxrorioCpu == ClassifierResult.IsInDomain)
                    {
                        ICommonBlockBase commonBlockBase;
                        // On an accepted CPU, a valid plus block that allows more than symbolic
                        // access is rejected, except for online objects.
                        if (m_FailsafeObjectFactory.TryCreate(subject, out commonBlockBase) && commonBlockBase.IsValid && commonBlockBase.IsPlusBlock
                            && !commonBlockBase.OnlySymbolicAccess && !subject.IsOnlineObject())
                        {
                            result = ClassifierResult.IsNotInDomain;
                        }
                    }
                    else
                    {
                        // A block whose target CPU is not accepted is rejected outright.
                        result = ClassifierResult.IsNotInDomain;
                    }
                }
            }
            return result;
        }


        protected override object GetValueCore(ICoreObject subject)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// GetValue is read only after HasProperty reports IsInDomain, and its result is cast
        /// straight to bool.
        /// </summary>
        private bool IsFailsafeCompliant(ICoreObject corObj)
        {
            return m_FCompliantDomainProperty.HasProperty(corObj) == ClassifierResult.IsInDomain 
                && (bool)m_FCompliantDomainProperty.GetValue(corObj);
        }
    }
}
