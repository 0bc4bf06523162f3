using System;

using Siemens.Automation.OMSPlus.Managed;

using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Implementation of the <see cref="InternalClassifierBase"/> class. The aim of this class is to evaluate a given
    /// <see cref="object"/> as <see cref="Siemens.Automation.OMSPlus.Managed.Object"/> whether it has the
    /// failsafe flag set.
    /// </summary>
    internal class OmsBlockClassifier : InternalClassifierBase
    {
        #region Public Methods

        /// <inheritdoc cref="Siemens.Automation.OMSPlus.Managed.Object"/>
        public override ClassifierResult IsInDomain(Siemens.Automation.OMSPlus.Managed.Object subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            uint objFlags = subject.Flags;
            // Tests bit 30 of the object flags; other flag bits are ignored.
            bool isFailSafeFlagSet = (objFlags & 0x40000000u) != 0;
            if (!isFailSafeFlagSet)
            {
                return ClassifierResult.DoesNotHaveProperty;
            }

            return ClassifierResult.HasPropertyOrEquivalence;
        }
        #endregion
    }
}
