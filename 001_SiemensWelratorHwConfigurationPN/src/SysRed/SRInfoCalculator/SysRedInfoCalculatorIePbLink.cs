/*
 * Calculates system-redundancy timing values for an interface and keeps two caches: the base-class
 * cache for the interface itself and a second cache for DP slaves, identified by station number. A
 * null station number selects the first cache and any number selects the second, which is also
 * rebuilt when a different station number is requested. The second cache is marked stale by the
 * observer's BL event, while the first relies on the base's InputChanged flag. CalculateSRInfo
 * writes hold time and takeover time to a different attribute pair for each cache, and writes
 * nothing when the cached values were still current.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
{
   internal sealed class SysRedInfoCalculatorIePbLink : SysRedInfoCalculator
   {
      /// <summary>
      /// Per-station cache state, parallel to the base's SrInfoDataValues, InputChanged and
      /// LastRedundancyLevel.
      /// </summary>
      private SRInfoDataValues m_SrInfoDataValuesDPSlaves;
      private bool m_InputForDPSlavesChanged;
      private RedundancyLevel m_LastRedundancyLevelDPSlaves;
      /// <summary>
      /// Holds the station the cache was built for and is compared on every per-station request.
      /// </summary>
      private int? m_LastStationNumberDPSlaves;

      private readonly CalculationInputObserverIePbLink m_CalculationInputObserver;

      public SysRedInfoCalculatorIePbLink(ICoreObject interfaceSubmodule) : base(interfaceSubmodule)
      {
         m_CalculationInputObserver = new CalculationInputObserverIePbLink(interfaceSubmodule);
         // Only the BL event is subscribed here; the PA event is not handled by this class.
         m_CalculationInputObserver.InputChangedDPSlaveBLEvent += OnCalculationDPSlaveInputChanged;
      }

      public override void CalculateSRInfo(RedundancyLevel redundancyLevel, int? stationNumber = null)
      {
         GetRdhtAndMtotInternal(redundancyLevel, out var redundancyDataHoldTime, out var maxTakeOverTime, out var wasRecalculated, stationNumber);
         // Attributes are written only after a recalculation. For example, a second call at the
         // same level and station number with no input change in between writes nothing.
         if (wasRecalculated)
         {
            var configObject = InterfaceSubmodule.GetConfigObject();
            if (stationNumber != null)
            {
               configObject.AttributeAccess.SetAnyAttribute("PnRedundancyDataHoldTimeIePbLink", redundancyDataHoldTime);
               configObject.AttributeAccess.SetAnyAttribute("PnMaximumTakeOverTimeIePbLink",    maxTakeOverTime);
            }
            else
            {
               configObject.AttributeAccess.SetAnyAttribute("PnIoRedundancyDataHoldTime", redundancyDataHoldTime);
               configObject.AttributeAccess.SetAnyAttribute("PnIoMaximumTakeoverTime",    maxTakeOverTime);
            }
         }
      }

      protected override ICalculationInputObserver GetInputObserver()
      {
         return m_CalculationInputObserver;
      }

      public override SRInfoDataValues GetSRInfoDataValues(RedundancyLevel redundancyLevel, int? stationNumber = null)
      {
         if (stationNumber == null)
         {
            // Cache hit for the interface itself: values exist, no input change has arrived and
            // the level is unchanged.
            if (SrInfoDataValues != null && IsRecalculationNeeded(redundancyLevel) == false)
            {
               return SrInfoDataValues;
            }
         }
         else if (m_SrInfoDataValuesDPSlaves != null && IsRecalculationForDPSlavesNeeded(redundancyLevel) == false && m_LastStationNumberDPSlaves == stationNumber)
         {
            return m_SrInfoDataValuesDPSlaves;
         }
         
         // A cache miss reaches this point under the same conditions that GetRdhtAndMtotInternal
         // tests, so the call always recalculates and writes the attributes as a side effect.
         CalculateSRInfo(redundancyLevel, stationNumber);
         return stationNumber == null ? SrInfoDataValues : m_SrInfoDataValuesDPSlaves;
      }

      /// <summary>
      /// Each cache keeps its own redundancy level, so computing one at a new level does not mark
      /// the other as current for that level.
      /// </summary>
      private void GetRdhtAndMtotInternal(RedundancyLevel redundancyLevel, out int redundancyDataHoldTime, out int maxTakeOverTime, out bool wasRecalculated, int? stationNumber = null)
      {
         wasRecalculated = false;
         if (stationNumber == null)
         {
            if (SrInfoDataValues == null || IsRecalculationNeeded(redundancyLevel))
            {
               wasRecalculated = true;
               SrInfoDataValues = SysRedInfoDataFactory.Create(InterfaceSubmodule, redundancyLevel);
               // Clearing the flags and storing the level makes later requests at this level use
               // the cache until the next input change.
               InputChanged = false;
               LastRedundancyLevel = redundancyLevel;
            }
         }
         else if (m_SrInfoDataValuesDPSlaves == null || IsRecalculationForDPSlavesNeeded(redundancyLevel) || m_LastStationNumberDPSlaves != stationNumber)
         {
            // A rebuild happens when the cache is empty, marked stale by the event, at another
            // level, or built for another station. For example, if the cache holds station 3 at
            // R1, a request for station 5 at R1 rebuilds it.
            wasRecalculated = true;
            m_SrInfoDataValuesDPSlaves = SysRedInfoDataFactory.Create(InterfaceSubmodule, redundancyLevel, stationNumber);
            m_InputForDPSlavesChanged = false;
            m_LastRedundancyLevelDPSlaves = redundancyLevel;
            m_LastStationNumberDPSlaves = stationNumber;
         }

         // Reads from the cache matching the request, whether it was just rebuilt or reused.
         redundancyDataHoldTime = stationNumber == null ? SrInfoDataValues.RedundancyDataHoldTime : m_SrInfoDataValuesDPSlaves.RedundancyDataHoldTime;
         maxTakeOverTime = stationNumber == null ? SrInfoDataValues.MaxTakeOverTime : m_SrInfoDataValuesDPSlaves.MaxTakeOverTime;
      }

      private bool IsRecalculationForDPSlavesNeeded(RedundancyLevel redundancyLevel)
      {
         // The cache is stale if a DP-slave input change arrived since the last calculation or if
         // the requested level differs.
         return m_InputForDPSlavesChanged || m_LastRedundancyLevelDPSlaves != redundancyLevel;
      }

      private void OnCalculationDPSlaveInputChanged(object sender, EventArgs e)
      {
         // Only marks the cache stale; recalculation waits for the next request.
         m_InputForDPSlavesChanged = true;
      }

   } // class SysRedInfoCalculatorIePbLink
} // namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
