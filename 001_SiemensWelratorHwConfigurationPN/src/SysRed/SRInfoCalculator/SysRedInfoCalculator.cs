/*
 * Caches the system-redundancy data hold time and maximum takeover time for one interface
 * submodule and rebuilds them only when needed. Values come from a SystemRedundancyInfoDataFactory
 * that uses the default collector and strategy factory, while a CalculationInputObserver sets
 * InputChanged through its BL event. A rebuild happens when nothing is cached, when the observer
 * has reported a change, or when the requested redundancy level differs from the last one. Only
 * after a rebuild are the two attributes written back to the interface.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Default;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
{
    internal class SysRedInfoCalculator : ISysRedInfoCalculator
    {
        #region Members

        /// <summary>
        /// Starts at NotRedundant and is updated on every calculation, whether or not a rebuild
        /// happened.
        /// </summary>
        protected RedundancyLevel LastRedundancyLevel { get; set; }
        protected ICoreObject InterfaceSubmodule { get; set; }
        protected SRInfoDataValues SrInfoDataValues { get; set; }
        protected SystemRedundancyInfoDataFactory SysRedInfoDataFactory { get; set; }
        /// <summary>
        /// Set by the observer's event and cleared only after a rebuild.
        /// </summary>
        protected bool InputChanged { get; set; }
        private readonly CalculationInputObserver m_CalculationInputObserver;

        #endregion

        public SysRedInfoCalculator(ICoreObject interfaceSubmodule)
        {
            this.LastRedundancyLevel = RedundancyLevel.NotRedundant;
            this.InterfaceSubmodule = interfaceSubmodule;
            SysRedInfoDataFactory = new SystemRedundancyInfoDataFactory(new DefaultSysRedInfoInputParameterCollector(),
                                                                        new DefaultSysRedInfoStrategyFactory());
            m_CalculationInputObserver = new CalculationInputObserver(interfaceSubmodule);
            // Only the BL event is subscribed here.
            m_CalculationInputObserver.InputChangedBLEvent += OnCalculationInputChanged;
        }

        #region ISysRedInfoCalculator

        public ICalculationInputObserver InputObserver => GetInputObserver();

        /// <summary>
        /// Writes the attributes only after a rebuild, so repeated calls with the same input and
        /// level leave the model untouched.
        /// </summary>
        public virtual void CalculateSRInfo(RedundancyLevel redundancyLevel, int? stationNumber = null)
        {
            GetRdhtAndMtotInternal(redundancyLevel, out var redundancyDataHoldTime, out var maxTakeOverTime, out var wasRecalculated, stationNumber);
            if (wasRecalculated)
            {
                var attributeAccess = InterfaceSubmodule.GetConfigObject();
                attributeAccess.AttributeAccess.SetAnyAttribute("PnIoRedundancyDataHoldTime", redundancyDataHoldTime);
                attributeAccess.AttributeAccess.SetAnyAttribute("PnIoMaximumTakeoverTime", maxTakeOverTime);
            }
        }

        protected virtual ICalculationInputObserver GetInputObserver()
        {
            return m_CalculationInputObserver;
        }

        /// <summary>
        /// Example: a first call with level A builds and returns new values, and a second call with
        /// A returns the same instance. After the observer fires, or when a different level is
        /// requested, CalculateSRInfo rebuilds the values and writes the attributes.
        /// </summary>
        public virtual SRInfoDataValues GetSRInfoDataValues(RedundancyLevel redundancyLevel, int? stationNumber = null)
        {
            if (SrInfoDataValues != null && !IsRecalculationNeeded(redundancyLevel))
            {
                return SrInfoDataValues;
            }

            CalculateSRInfo(redundancyLevel, stationNumber);
            return SrInfoDataValues;
        }

        #endregion

        protected bool IsRecalculationNeeded(RedundancyLevel redundancyLevel)
        {
            return InputChanged || !(LastRedundancyLevel == redundancyLevel);
        }

        protected void OnCalculationInputChanged(object sender, EventArgs e)
        {
            InputChanged = true;
        }

        /// <summary>
        /// LastRedundancyLevel is recorded after the check, so the comparison always uses the level
        /// of the previous call.
        /// </summary>
        private void GetRdhtAndMtotInternal(RedundancyLevel redundancyLevel, out int redundancyDataHoldTime, out int maxTakeOverTime, out bool wasRecalculated, int? stationNumber = null)
        {
            wasRecalculated = false;
            if (SrInfoDataValues == null || IsRecalculationNeeded(redundancyLevel))
            {
                wasRecalculated = true;
                SrInfoDataValues = SysRedInfoDataFactory.Create(this.InterfaceSubmodule, redundancyLevel);
                InputChanged = false;
            }

            LastRedundancyLevel = redundancyLevel;
            redundancyDataHoldTime = SrInfoDataValues.RedundancyDataHoldTime;
            maxTakeOverTime = SrInfoDataValues.MaxTakeOverTime;
        }
    }
}
