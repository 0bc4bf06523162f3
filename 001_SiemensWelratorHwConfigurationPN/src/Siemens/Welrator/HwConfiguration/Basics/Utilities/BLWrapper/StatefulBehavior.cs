namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The behavior of a BL service that keeps state between evaluations of its properties (e.g. cached values
    /// it refreshes when the properties they come from change).
    /// </summary>
    public abstract class StatefulBehavior : BehaviorBase, IStatefulBehavior
    {
        protected StatefulBehavior(IBehaviorManager behaviorManager)
            : base(behaviorManager)
        {
        }

        /// <summary>Has every stateful BL property of the service work its state out anew (the values it kept are no longer valid).</summary>
        protected void ClearStates()
        {
            foreach (IStatefulBLProperty property in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<IStatefulBLProperty>(BLService.RegisteredProperties)))
            {
                property.RefreshState(null);
            }
        }
    }
}
