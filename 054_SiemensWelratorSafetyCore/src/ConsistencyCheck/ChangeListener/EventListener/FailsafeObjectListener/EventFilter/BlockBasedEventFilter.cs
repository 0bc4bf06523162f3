/*
 * Decides whether a change event on a code block or data block is relevant. FilterPredicate admits
 * only events with a valid causing object whose changed object is of the code block or data block
 * type. CheckForMatches resolves the business-logic block and picks a set of property criteria
 * based on the block's change state and on whether its PLC is a plus PLC. The criteria sets are
 * built once per instance. The factory and the unit-filter aspects are used only for the
 * software-unit accessibility check.
 */
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
   internal  class BlockBasedEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
   {
      #region private readonly fields

      /// <summary>
      /// Property names that count as a relevant change for a block on a plus PLC.
      /// </summary>
      private readonly IEventFilterCriteria<string> m_EventFilterCriteriaPlusPlc = new EventFilterCriteria<string>(EventObjectProperty.Name,
         new[] { "Name", "InterfaceModified", "CodeModified", "DBAccessibleFromOPCUA" });

      /// <summary>
      /// An access-rights change on a software unit is not matched by name alone; it leads to the
      /// accessibility check in CheckForMatches.
      /// </summary>
      private readonly IEventFilterCriteria<string> m_EventFilterCriteriaUnitAccessibility =
         new EventFilterCriteria<string>(EventObjectProperty.Name, new[] { "ElementAccess" });

      private readonly IEventFilterCriteria<string> m_EventFilterCriteriaBelongsToUnitChange =
         new EventFilterCriteria<string>(EventObjectProperty.Name, new[] { "BelongsToUnit" });

      /// <summary>
      /// A change of the aggregating-folder relation; it is considered only for OB and FB blocks on
      /// a plus PLC.
      /// </summary>
      private readonly IEventFilterCriteria<RelationId> m_EventFilterCriteriaRelationIdPlusPlc =
         new EventFilterCriteria<RelationId>(EventObjectProperty.RelationId, new[] { FolderElementData.AggregatingFolder });

      /// <summary>
      /// On a classic PLC the block number takes the place of the name in the relevant properties.
      /// </summary>
      private readonly IEventFilterCriteria<string> m_EventFilterCriteriaClassicPlc = new EventFilterCriteria<string>(EventObjectProperty.Name,
         new[] { "Number", "InterfaceModified", "CodeModified" });

      /// <summary>
      /// On a plus PLC a number change counts only when some CPU provider lists the object as
      /// block-number related.
      /// </summary>
      private readonly IEventFilterCriteria<string> m_EventFilterCriteriaPlusPlcExtented = new EventFilterCriteria<string>(EventObjectProperty.Name,
         new[] { "Number" });

      private readonly ISwUnitFilterAspects m_SwUnitFilterAspects;
      private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

      #endregion

      /// <summary>
      /// Neither argument is null-checked here; both are stored as given and used only on the
      /// plus-PLC accessibility path.
      /// </summary>
      public BlockBasedEventFilter(IFailsafeObjectFactory failsafeObjectFactory, ISwUnitFilterAspects swUnitFilterAspects)
      {
         m_FailsafeObjectFactory = failsafeObjectFactory;
         m_SwUnitFilterAspects = swUnitFilterAspects;
      }

      /// <summary>
      /// Returns true only when the causing object is valid and the raw object is a code block or
      /// data block type. For example, an event on any other object type yields false, and a null
      /// context or null arguments throw.
      /// </summary>
      protected override bool FilterPredicate(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
      {
         if (eventFilterContext == null)
         {
            throw new System.ArgumentNullException("eventFilterContext");
         }

         if (eventArgs == null)
         {
            throw new System.ArgumentNullException("eventArgs");
         }

         if (eventArgs.CausingObject.HasValidCausingObject == true)
         {
            TypeId currentObjType = eventArgs.ChangedRawObject.GetObjectType().Id;
            return ((currentObjType == CodeBlockData.TypeId) || (currentObjType == DataBlockData.TypeId));
         }
         return false;
      }

      protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
      {
         if (eventFilterContext == null)
         {
            throw new System.ArgumentNullException("eventFilterContext");
         }

         if (eventArgs == null)
         {
            throw new System.ArgumentNullException("eventArgs");
         }

         // The cast assumes that the raw object already passed the type check for code or data
         // blocks; any other business-logic object throws InvalidCastException.
         IBlock block = (IBlock)IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(eventArgs.ChangedRawObject);

         // Only new or modified blocks are judged by their properties; every other change state
         // falls through to the unconditional true at the end.
         if (block.CurrentChangeState == ChangeState.Modified
             || block.CurrentChangeState == ChangeState.New)
         {
            if (block.PLC.IsPlusPLC)
            {
               //--- SWU access right change
               if (eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(FilterName, FilterRuleType.RequireAll, eventArgs,
                      m_EventFilterCriteriaUnitAccessibility) ||
                   eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(FilterName, FilterRuleType.RequireAll, eventArgs,
                      m_EventFilterCriteriaBelongsToUnitChange)
                  )
               {
                  // An accessibility or unit-membership change returns here, so the plus-PLC name
                  // and relation criteria below are not evaluated for that event. It matches only
                  // when the safety host can no longer reach the block.
                  IOfflineBlockBase offlineCodeBlock =
                     m_FailsafeObjectFactory.Create<IOfflineBlockBase>(eventArgs.ChangedRawObject);

                  return (m_SwUnitFilterAspects.IsObjectAccessibleBySafetyHost(offlineCodeBlock) == false);
               }

               //--- Name and InterfaceModified of PLUS PLC Block
               return eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(FilterName, FilterRuleType.RequireAll, eventArgs,
                         m_EventFilterCriteriaPlusPlc)
                      || IsExtendedPlusAttributeChange(eventFilterContext, eventArgs)
                      || ((block.Kind == BlockKind.OB || block.Kind == BlockKind.FB)
                          && eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(FilterName, FilterRuleType.RequireAll, eventArgs,
                             m_EventFilterCriteriaRelationIdPlusPlc));
            }
            //--- Name and InterfaceModified of classic PLC Block
            return eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(FilterName, FilterRuleType.RequireAll, eventArgs,
               m_EventFilterCriteriaClassicPlc);

         }
         // A block that is neither new nor modified is always reported as a match.
         return true;
      }

      /// <summary>
      /// Casts the context to the overall-signature context, so any other context type throws
      /// InvalidCastException. It returns true if any CPU provider lists the id in its
      /// block-number-related set. An empty provider list gives false.
      /// </summary>
      private bool IsChangeOfExtendedMonitoredObject(IEventFilterContext eventFilterContext, string objectId)
      {
         return ((IFailsafeOverallSignatureEventFilterContext)eventFilterContext).FailsafeOverallSignatureFilterEvtalinbleDataProvider.CpuProvider.Any(
            cpuProvider => cpuProvider.UsesObjectIdBlockNumberRelated(objectId));
      }

      /// <summary>
      /// Short-circuits, so the number criterion is evaluated only for objects that some CPU
      /// monitors as block-number related.
      /// </summary>
      private bool IsExtendedPlusAttributeChange(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
      {
         return IsChangeOfExtendedMonitoredObject(eventFilterContext, eventArgs.CausingObject.Id)
                && eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(GetType().Name, FilterRuleType.RequireAll, eventArgs,
                   m_EventFilterCriteriaPlusPlcExtented);
      }
   }
}
