using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Determines whether an observed object is readonly.
    /// 
    /// <remarks>
    ///     1. For a standard sample in which access rights are controlled
    ///     by reserved rights called "Safety Programm", this method is of minor interest.
    ///     
    ///     2. For a developer who session has developer settings turned on, this
    ///     method is of fundamental importance.
    ///     There are special FC's (finf <see cref="FIntDomainProperty"/>) behave
    ///     differently for online and offline context.
    /// </remarks>
    /// 
    /// </summary>
    internal class IsBlockNameReadonlyDomainProperty : DomainPropertyBase<ICoreObject>
    {
        /// <summary>
        /// When the IgnoreNamingConvention developer setting is active, no block name is read-only.
        /// </summary>
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        private readonly IInternalClassifier m_InternalClassifier;


        public IsBlockNameReadonlyDomainProperty(IFailsafeDevSetting failsafeDevSetting, IFailsafeCoreObjectFactory failsafeObjectFactory, IInternalClassifier internalClassifier)
        {
            if (failsafeDevSetting == null)
                throw new ArgumentNullException("failsafeDevSetting");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            if (internalClassifier == null)
                throw new ArgumentNullException("internalClassifier");

            m_FailsafeDevSetting = failsafeDevSetting;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_InternalClassifier = internalClassifier;
        }

        #region Overrides of DomainPropertyBase<ICoreObject>

        /// <inherit cref="IDomainProperty{T}"/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // The domain is taken unchanged from the injected classifier.
            return m_InternalClassifier.IsInDomain(subject);
        }

        /// <inherit cref="IDomainProperty{T}"/>
        /// <exception cref="ArgumentNullException">an argument is null</exception>
        /// <exception cref="InvalidCastException">a cast operation failed</exception>
        protected override Object GetValueCore(ICoreObject subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");

            return IsBlockNameReadonly(subject);
        }
        #endregion

        #region #F3x0x_Example

        /// <summary>
        /// False when the setting is active or no F-block extension can be created for the subject.
        /// </summary>
        private bool IsBlockNameReadonly(ICoreObject subject)
        {
            if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.IgnoreNamingConvention))
            {
                IFBlockExtension fBlockExt;
                if (m_FailsafeObjectFactory.TryCreate(subject, out fBlockExt))
                {
                    // For standard library code, only cover instances have read-only names.
                    if (fBlockExt.Origin == BlockOrigin.StandardLibraryCode)
                    {
                        return fBlockExt is ICoverInstance;
                    }
                    // For every other origin the name is read-only unless the block is an F-object
                    // block (IsFob).
                    return !fBlockExt.FBlock.IsFob;
                }
            }

            return false;
        }
        #endregion


    }
}
