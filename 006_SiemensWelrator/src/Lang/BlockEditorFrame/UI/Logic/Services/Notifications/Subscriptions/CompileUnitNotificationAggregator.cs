/*
 * Merges a batch of closed compile-unit notifications into at most one notification per
 * NotificationType. Aggregate groups the inputs by type in a dictionary and calls AggregateTo to
 * fold each input into the accumulator for its type. AggregateTo ORs change flags together and
 * merges per-unit changes into the private AggregatedCompileUnitChanges and
 * AggregatedCompileUnitChange classes. Because those classes implement the ICompileUnitChanges and
 * ICompileUnitChange interfaces, the merged result can be handed on like an ordinary notification.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Interface.CompileUnitInterface;
using Siemens.Welrator.Lang.PLInterface.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions
{
   /// <summary>
   /// Aggregator for CompileUnitNotifications
   /// </summary>
   internal static class CompileUnitNotificationAggregator
   {
      /// <summary>
      /// Inputs of types A, B, A give two outputs, and the A output holds the merge of the first
      /// and third inputs. An empty input gives an empty sequence, and a null sequence makes the
      /// foreach throw. The return value is the Values view of a dictionary built fresh on each
      /// call.
      /// </summary>
      public static IEnumerable<CompileUnitSubscription.ClosedNotificationData> Aggregate(
         IEnumerable<CompileUnitSubscription.ClosedNotificationData> notifications)
      {
         var result = new Dictionary<NotificationType, CompileUnitSubscription.ClosedNotificationData>();
         foreach (CompileUnitSubscription.ClosedNotificationData notification in notifications)
         {
            if (!result.ContainsKey(notification.NotificationType))
            {
               // A new accumulator starts with null Changes. Its ChangeTypes is built only from
               // the flags of the per-unit changes and is never copied from an input's own
               // ChangeTypes.
               result.Add(notification.NotificationType, new CompileUnitSubscription.ClosedNotificationData());
            }

            AggregateTo(notification, result[notification.NotificationType]);
         }

         return result.Values;
      }

      private static void AggregateTo(CompileUnitSubscription.ClosedNotificationData notification,
                                      CompileUnitSubscription.ClosedNotificationData aggregatedNotification)
      {
         // The type is set before the null check so that it is set even when the input has no
         // changes and the method returns early.
         aggregatedNotification.NotificationType = notification.NotificationType;
         if (notification.Changes == null)
         {
            return; // nothing to aggregate
         }

         if (aggregatedNotification.Changes == null)
         {
            aggregatedNotification.Changes = new AggregatedCompileUnitChanges();
         }

         // The cast holds because accumulators are created by Aggregate with null Changes, and the
         // assignment just above is the only place that gives them a value.
         var aggregatedChanges = (AggregatedCompileUnitChanges) aggregatedNotification.Changes;

         foreach (ICompileUnitChange change in notification.Changes.GetChangedCompileUnits())
         {
            ICompileUnit compileUnit = change.ChangedCompileUnit;
            // Flags are ORed across every unit of every input of this type, so flags X and Y from
            // different inputs end up as X|Y.
            aggregatedNotification.ChangeTypes |= change.CompileUnitChangeTypes;

            // Units are matched by the dictionary's default equality for ICompileUnit, so each
            // distinct unit keeps a single merged entry.
            if (!aggregatedChanges.ChangedCompileUnits.ContainsKey(compileUnit))
            {
               aggregatedChanges.ChangedCompileUnits.Add(compileUnit, new AggregatedCompileUnitChange());
            }

            aggregatedChanges.ChangedCompileUnits[compileUnit].ChangedCompileUnit = compileUnit;
            aggregatedChanges.ChangedCompileUnits[compileUnit].CompileUnitChangeTypes |=
               change.CompileUnitChangeTypes;
            // The source may return null for a unit that has no attribute changes, and that case
            // adds nothing.
            IEnumerable<IObjectAttributeChange> changedAttributes = notification.Changes.GetChangedAttributes(compileUnit);
            if (changedAttributes != null)
            {
               foreach (IObjectAttributeChange attributeChange in changedAttributes)
               {
                  // The list is created only when a first attribute change arrives. Units without
                  // attribute changes therefore have no entry, and GetChangedAttributes returns
                  // null for them, which matches the null check above.
                  if (!aggregatedChanges.ChangedAttributes.ContainsKey(compileUnit))
                  {
                     aggregatedChanges.ChangedAttributes.Add(compileUnit, new List<IObjectAttributeChange>());
                  }
                  // Attribute changes are appended in input order and duplicates are kept.
                  aggregatedChanges.ChangedAttributes[compileUnit].Add(attributeChange);
               }
            }

            aggregatedNotification.NotificationType = notification.NotificationType;
         }
      }

      #region Nested type: AggregatedCompileUnitChange

      /// <summary>
      /// Mutable holder for one compile unit and the ORed flags of all its changes in the batch.
      /// </summary>
      private sealed class AggregatedCompileUnitChange : ICompileUnitChange
      {
         #region ICompileUnitChange Members

         public ICompileUnit ChangedCompileUnit { get; set; }

         public CompileUnitChangeTypes CompileUnitChangeTypes { get; set; }

         #endregion
      }

      #endregion

      #region Nested type: AggregatedCompileUnitChanges

      /// <summary>
      /// Implements ICompileUnitChanges on top of two dictionaries that AggregateTo fills and that
      /// are keyed by compile unit.
      /// </summary>
      private sealed class AggregatedCompileUnitChanges : ICompileUnitChanges
      {
         #region Construction

         public AggregatedCompileUnitChanges()
         {
            ChangedCompileUnits = new Dictionary<ICompileUnit, AggregatedCompileUnitChange>();
            ChangedAttributes = new Dictionary<ICompileUnit, List<IObjectAttributeChange>>();
         }

         #endregion

         #region Properties
         
         internal Dictionary<ICompileUnit, AggregatedCompileUnitChange> ChangedCompileUnits { get; private set; }

         internal Dictionary<ICompileUnit, List<IObjectAttributeChange>> ChangedAttributes
         {
            get; 
            private set;
         }

         #endregion

         #region ICompileUnitChanges Members

         /// <summary>
         /// TryGetValue leaves the list null for an unknown unit, so the caller gets null rather
         /// than an empty sequence. Otherwise the dictionary's own list is returned.
         /// </summary>
         public IEnumerable<IObjectAttributeChange> GetChangedAttributes(ICompileUnit compileUnit)
         {
            List<IObjectAttributeChange> changedAttributes;
            ChangedAttributes.TryGetValue(compileUnit, out changedAttributes);
            return changedAttributes;
         }


         /// <summary>
         /// Lazy iterator over the merged entries. Enumerating it while AggregateTo is still adding
         /// units would make the dictionary throw.
         /// </summary>
         public IEnumerable<ICompileUnitChange> GetChangedCompileUnits()
         {
            foreach (var kvp in ChangedCompileUnits)
            {
               yield return kvp.Value;
            }
         }

         #endregion
      }

      #endregion
   }
}
