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
    }
}
