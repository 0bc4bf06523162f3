using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The behavior of a BL service towards the compile: its properties are registered for
    /// <see cref="ICompileCacheBehavior"/>, and <see cref="StoreData"/> stores what the compile needs.
    /// </summary>
    public abstract class CompileCacheBehavior : BehaviorBase, ICompileCacheBehavior
    {
        protected CompileCacheBehavior(IBehaviorManager behaviorManager)
            : base(behaviorManager)
        {
        }

        protected override Type BehaviorInterfaceType => typeof(ICompileCacheBehavior);

        /// <summary>Stores the compile data of the object; the base behavior holds none of its own.</summary>
        public virtual void StoreData()
        {
        }
    }
}
