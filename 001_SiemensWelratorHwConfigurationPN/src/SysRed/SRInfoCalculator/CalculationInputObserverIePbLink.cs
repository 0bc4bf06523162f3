/*
 * Extends the base input observer so that each IO connector also gets an
 * IePbLinkTimeChangeTracker, in addition to what the base subscribes. Trackers are kept in a
 * dictionary keyed by connector: subscribing creates and stores one, and unsubscribing detaches
 * the handler and drops it. When any tracker reports a change, the observer calls IncreaseSlc,
 * resets all trackers and raises both DP-slave events. SysRedInfoCalculatorIePbLink listens to the
 * BL event to mark its per-station cache stale.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.TimeChangeTracker;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
{
   internal sealed class CalculationInputObserverIePbLink : CalculationInputObserver, ICalculationInputObserverIePbLink
   {
      /// <summary>
      /// Holds one tracker per connector. Dictionary.Add throws if the same connector is subscribed
      /// twice without an unsubscribe in between.
      /// </summary>
      private readonly IDictionary<ICoreObject, ITimeChangeTracker> m_IePbLinkTimeChangeTrackers = new Dictionary<ICoreObject, ITimeChangeTracker>();

      /// <inheritdoc />
      public event EventHandler InputChangedDPSlaveBLEvent;

      /// <inheritdoc />
      public event EventHandler InputChangedDPSlavePAEvent;

      public CalculationInputObserverIePbLink(ICoreObject decentralInterface) : base(decentralInterface)
      {
      }

      /// <inheritdoc />
      protected override void SubscribeToTimeChanges(ICoreObject ioConnector)
      {
         base.SubscribeToTimeChanges(ioConnector);
         SubscribeToIePbLinkTimeChanges(ioConnector);
      }

      /// <inheritdoc />
      protected override void UnsubscribeFromTimeChanges(ICoreObject ioConnector)
      {
         base.UnsubscribeFromTimeChanges(ioConnector);
         // The base is unsubscribed first; a connector with no tracker in the dictionary is then
         // ignored.
         if (m_IePbLinkTimeChangeTrackers.TryGetValue(ioConnector, out var timeChangeTracker))
         {
            timeChangeTracker.ObjectChanged -= OnIePbLinkTimeSettingsChanged;
            m_IePbLinkTimeChangeTrackers.Remove(ioConnector);
         }
      }

      private void SubscribeToIePbLinkTimeChanges(ICoreObject ioDeviceConnector)
      {
         var timeChangeTracker = new IePbLinkTimeChangeTracker(ioDeviceConnector);
         timeChangeTracker.ObjectChanged += OnIePbLinkTimeSettingsChanged;
         m_IePbLinkTimeChangeTrackers.Add(ioDeviceConnector, timeChangeTracker);
      }

      private void OnIePbLinkTimeSettingsChanged(object sender, EventArgs e)
      {
         IncreaseSlc();

         // Object has changed, therefore reset the TimeChangeTrackers.
         m_IePbLinkTimeChangeTrackers.ForEach(iePbLinkTimeChangeTracker => iePbLinkTimeChangeTracker.Value.Reset());

         // Both events fire for every tracker change, with BL raised before PA.
         FireCalculationInputIePbLinkChanged();
      }

      private void FireCalculationInputIePbLinkChanged()
      {
         InputChangedDPSlaveBLEvent?.Invoke(this, EventArgs.Empty);
         InputChangedDPSlavePAEvent?.Invoke(this, EventArgs.Empty);
      }

   } // class CalculationInputObserverIePbLink
} // namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
