/*
 * Negative-match filter for block-interface change events that leaves safety-specific decisions to
 * subclasses. CheckForMatches first looks for added interface members. It then applies two
 * attribute criteria through the context's evaluator. Subclasses decide whether the changed object
 * is safety-relevant and, if the constructor flag asks for it, whether that object is used in the
 * F-program.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
  public abstract class BlockInterfaceEventFilterBase<TFObject> : EventFilter<IFailsafeBlockInterfaceChangedEventArgs> where TFObject : class, IFObject
  {
    /// <summary>
    /// When false, the used-in-F-program check is skipped and any safety-relevant object counts as
    /// relevant.
    /// </summary>
    private readonly bool m_CheckUsedInFProgram;

    protected BlockInterfaceEventFilterBase(bool checkUsedInFProgram)
      : base(EventFilter.FilterRuleType.NegativeMatch)
    {
      m_CheckUsedInFProgram = checkUsedInFProgram;
    }

    /// <summary>
    /// Listed attribute names that the evaluator is given for every object.
    /// </summary>
    private readonly IEventFilterCriteria<string> m_AttributesNotRelevant = new EventFilterCriteria<string>(EventObjectProperty.AttributeName, "SnapshotValue", "EditingLanguage");
    /// <summary>
    /// The "Comment" entry is only consulted when the changed object is not a relevant F-object.
    /// </summary>
    private readonly IEventFilterCriteria<string> m_AttributesNotRelevantOnNonSafetyObjects = new EventFilterCriteria<string>(EventObjectProperty.AttributeName, "Comment");

    protected sealed override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
    {
      if (eventFilterContext == null)
      {
        throw new ArgumentNullException("eventFilterContext");
      }

      if (eventArgs == null)
      {
        throw new ArgumentNullException("eventArgs");
      }

      // Any Add operation returns true without calling the evaluator. Otherwise the first criteria
      // call must return true. After that, either the object is a relevant F-object or the second
      // criteria call returns true. Because of short-circuiting, the "Comment" criteria are never
      // evaluated for relevant F-objects.
      return
          eventArgs.BlockInterfaceChangedObject.BlockInterfaceChangeInformations.Any(t => t.OperationOfChange == ChangeOperation.Add)
          ||
          (
            eventFilterContext.CriteriaBasedBlockInterfaceEventFilterEvaluator.ApplyFilter(FilterName, this.FilterRuleType, eventArgs, m_AttributesNotRelevant)
            &&
            (
              CheckIsRelevantFObject(eventFilterContext, eventArgs)
              ||
              eventFilterContext.CriteriaBasedBlockInterfaceEventFilterEvaluator.ApplyFilter(FilterName, this.FilterRuleType, eventArgs, m_AttributesNotRelevantOnNonSafetyObjects)
            )
          )
          ;
    }

    private bool CheckIsRelevantFObject(IEventFilterContext eventFilterContext, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
    {
      // The abstract checks run only when TryCreate succeeds, in this order, each skipped once an
      // earlier one returns false.
      return eventFilterContext.FailsafeObjectFactory.TryCreate(eventArgs.ChangedRawObject, out TFObject fObject) && IsSafetyRelevantObject(fObject) && IsRelevantUsedInFProgram(fObject);
    }

    private bool IsRelevantUsedInFProgram(TFObject fObject)
    {
      return !m_CheckUsedInFProgram || RelevantFObjectIsUsedInFProgram(fObject);
    }

    protected abstract bool IsSafetyRelevantObject(TFObject fObject);
    protected abstract bool RelevantFObjectIsUsedInFProgram(TFObject fObject);
  }
}
