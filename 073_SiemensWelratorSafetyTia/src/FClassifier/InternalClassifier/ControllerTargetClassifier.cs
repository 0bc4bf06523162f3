using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// classifier which checks whether F-mode is needed for a controller target.
    /// </summary>
    internal class ControllerTargetClassifier : InternalClassifierBase
    {
        #region Private Members

        /// <summary>
        /// SafetyClientService instance
        /// </summary>
        private readonly ISafetyClientService m_SafetyClientService;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerTargetClassifier"/> class.
        /// </summary>
        /// <param name="safetyClientService">instance implementing <see cref="ISafetyClientService"/> </param>
        public ControllerTargetClassifier(ISafetyClientService safetyClientService)
        {
            if (null == safetyClientService)
            {
                throw new ArgumentNullException(nameof(safetyClientService));
            }

            m_SafetyClientService = safetyClientService;
        }

        #endregion Constructor

        #region Internal methods

        /// <summary>
        ///     Determines whether a controller target is in the domain of the corresponding classifier.
        /// </summary>
        /// <param name="subject">The ICoreObject to evaluate.</param>
        /// <returns>The <see cref="ClassifierResult" /> evaluation.</returns>
        public override ClassifierResult IsInDomain(ICoreObject subject)
        {
            // A controller target is in the domain when F-mode is needed directly.
            if (m_SafetyClientService.IsFModeNeeded(subject))
            {
                return ClassifierResult.HasPropertyOrEquivalence;
            }

            // Otherwise it also counts when an external safety client exists and the internal
            // safety client still needs F-mode; both must hold.
            if (m_SafetyClientService.ExternalSafetyClientExists(subject) && IsInDomainOfInternalSafetyClient(subject))
            {
                return ClassifierResult.HasPropertyOrEquivalence;
            }

            return ClassifierResult.DoesNotHaveProperty;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Checks whether a main safety client on the the controller target is in the domain,
        /// i.e there exist F blocks belonging to this safety client.
        /// </summary>
        /// <param name="subject">Controller target</param>
        /// <returns>true if an F block is found</returns>
        private bool IsInDomainOfInternalSafetyClient(ICoreObject subject)
        {
            return m_SafetyClientService.IsFModeNeededInInternalSafetyClient(subject);
        }
        #endregion
    }
}
