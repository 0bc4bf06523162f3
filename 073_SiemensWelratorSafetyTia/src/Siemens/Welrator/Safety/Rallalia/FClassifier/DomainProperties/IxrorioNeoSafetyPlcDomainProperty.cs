/*
 * Classifies an object by a boolean CPU attribute read through the injected hardware-configuration
 * info. A successful read maps true to IsInDomain and false to IsNotInDomain, and any failed read
 * gives NotCalculated. Only HasProperty carries a result; the value path throws
 * NotSupportedException.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    /// <summary>
    /// <see cref="DomainPropertyBase{T}"/> implementation that returns whether the CPU attribute "IxrorioNeoSafetyPlc" is set.
    /// </summary>
    internal class IxrorioNeoSafetyPlcDomainProperty
       : DomainPropertyBase<ICoreObject>
    {
        private readonly IHwcnInfo m_HwcnInfo;

        public IxrorioNeoSafetyPlcDomainProperty(IHwcnInfo hwcnInfo)
        {
            m_HwcnInfo = hwcnInfo ?? throw new ArgumentNullException(nameof(hwcnInfo));
        }

        /// <inheritdoc />
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // success starts at its default and is passed by ref so the read can report its
            // outcome; only Succeeded makes the returned bool count, so a false value from a
            // failed read is never taken as IsNotInDomain.
            SuccessCode success = default(SuccessCode);
            var result = m_HwcnInfo.GetCpuBooleanAttribute("IxrorioNeoSafetyPlc", subject, ref success, false);
            if (success == SuccessCode.Succeeded)
            {
                return !result 
                    ? ClassifierResult.IsNotInDomain
                    : ClassifierResult.IsInDomain;
            }

            return ClassifierResult.NotCalculated;
        }

        /// <inheritdoc />
        protected override object GetValueCore(ICoreObject subject)
        {
            throw new NotSupportedException();
        }
    }
}
