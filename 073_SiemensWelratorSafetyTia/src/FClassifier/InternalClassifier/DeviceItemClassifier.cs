using System;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Classifier classifying the cpu
    /// </summary>
    internal class DeviceItemClassifier : InternalClassifierBase
    {
        #region Private members

        /// <summary>
        /// Instance deciding whether the domain of the domain classifier is valid for a given subject.
        /// </summary>
        private readonly IHwcnInfo m_HwcnInfo;

        #endregion

        #region Public methods

        /// <summary>
        /// Constructor of <see cref="DeviceItemClassifier"/>
        /// </summary>
        /// <param name="hwcnInfo">Implementation of interface <see cref="IHwcnInfo"/> deciding whether the domain of the domain classifier is valid for a given subject.</param>
        public DeviceItemClassifier(IHwcnInfo hwcnInfo)
        {
            if (null == hwcnInfo)
            {
                throw new ArgumentNullException(nameof(hwcnInfo));
            }

            m_HwcnInfo = hwcnInfo;
        }

        /// <summary>
        /// Determines, if a <see cref="ICoreObject"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// Exactly this functionality is implemented here.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public override ClassifierResult IsInDomain(ICoreObject subject)
        {
            // Starts as failed so a call that never sets the code falls through to the stack dump
            // result.
            SuccessCode succCode = SuccessCode.Failed;
            // Reads the CPU attribute with default 0; only a value of exactly 1 means fail-safe
            // capable.
            var attrVal = m_HwcnInfo.GetCpuInt32Attribute("FailsafeCapable", subject, ref succCode, 0);

            if (succCode == SuccessCode.Ok && attrVal == 1)
            {
                return ClassifierResult.HasPropertyOrEquivalence;
            }

            if (succCode == SuccessCode.Ok && attrVal != 1)
            {
                return ClassifierResult.DoesNotHaveProperty;
            }
            // Reached only when the attribute could not be read, so the result is not a plain no.
            return ClassifierResult.TriggersStackDump;
        }
        #endregion
    }
}
