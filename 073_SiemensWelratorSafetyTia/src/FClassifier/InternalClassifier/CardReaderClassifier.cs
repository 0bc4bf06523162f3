using System;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Classifies memory cards and SD cards by asking the fail-safe online service about the PLC
    /// behind the card; the online service comes from the injected factory per call.
    /// </summary>
    internal class CardReaderClassifier : InternalClassifierBase
    {
        #region Private members

        /// <summary>
        /// Instance deciding whether the domain of this classifier is valid for a given subject.
        /// </summary>
        private readonly IFOnlineDlc m_FOnlineService;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of <see cref="CardReaderClassifier"/>.
        /// </summary>
        /// <param name="fOnlineService">Implementation of interface <see cref="IFOnlineDlc"/>
        /// deciding whether the domain of this classifier is valid for a given subject.</param>
        public CardReaderClassifier(IFOnlineDlc fOnlineService)
        {
            if (null == fOnlineService)
            {
                throw new ArgumentNullException(nameof(fOnlineService));
            }

            m_FOnlineService = fOnlineService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines, if a <see cref="ICoreObject"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// Exactly this functionality is implemented here.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public override ClassifierResult IsInDomain(ICoreObject subject)
        {
            // Declared outside the try so the cleanup call in the finally block can reach it.
            IFailsafeOnlineService fOnlineService = null;
            try
            {
                fOnlineService = m_FOnlineService.GetOrCreateFailsafeOnlineService(subject);

#pragma warning disable S1117 // Local variables should not shadow class fields or properties
                // Micro and standard memory cards count as fail-safe only when data block 99 is
                // present on the PLC.
                if (IecplUtilities.IsScopeMicroMemoryCard(subject) || IecplUtilities.IsScopeMemoryCard(subject))
                {
                    if (fOnlineService.IsBlockOnPlc(BlockClass.DataBlock, 99))
                    {
                        return ClassifierResult.HasPropertyOrEquivalence;
                    }
                }

                // SD cards count as fail-safe whenever the online service reports any fail-safe
                // control.
                if (IecplUtilities.IsScopeSDCard(subject) && fOnlineService.GetFailsafeControl() != null)
                {
                    return ClassifierResult.HasPropertyOrEquivalence;
                }
#pragma warning restore S1117 // Local variables should not shadow class fields or properties
            }
            catch (Interface.Exceptions.FOnlineException)
            {
                // Any online failure, including one from creating the service, yields a stack dump
                // result instead of a guess.
                return ClassifierResult.TriggersStackDump;
            }
            finally
            {
                // Temporary connections are closed on every path once the service exists.
                fOnlineService?.CloseTemporaryConnections();
            }
            return ClassifierResult.DoesNotHaveProperty;
        }

        #endregion
    }
}
