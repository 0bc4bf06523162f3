/*
 * Immutable bundle of the five supply objects that the DSL visitor reads while generating the
 * block. The constructor throws ArgumentNullException for any null argument, so each get-only
 * property is non-null once the object exists.
 */
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FobDslSupply : IFobDslSupply
    {
        /// <summary>
        /// Checks run in parameter order, so when several arguments are null the exception names
        /// the first one.
        /// </summary>
        public FobDslSupply(ICallBlockSupply blockSupply, IConditionSupply conditionSupply, ITimeConsumingSupply timeConsumingSupply, IForeachSupply foreachSupply, IWiringSupply wiringSupply)
        {
            if (blockSupply == null)
            {
                throw new ArgumentNullException(nameof(blockSupply));
            }

            if (conditionSupply == null)
            {
                throw new ArgumentNullException(nameof(conditionSupply));
            }

            if (timeConsumingSupply == null)
            {
                throw new ArgumentNullException(nameof(timeConsumingSupply));
            }

            if (foreachSupply == null)
            {
                throw new ArgumentNullException(nameof(foreachSupply));
            }

            if (wiringSupply == null)
            {
                throw new ArgumentNullException(nameof(wiringSupply));
            }

            BlockSupply = blockSupply;
            ConditionSupply = conditionSupply;
            TimeConsumingSupply = timeConsumingSupply;
            ForeachSupply = foreachSupply;
            WiringSupply = wiringSupply;
        }

        public ICallBlockSupply BlockSupply { get; }

        public IConditionSupply ConditionSupply { get; }

        public ITimeConsumingSupply TimeConsumingSupply { get; }

        public IForeachSupply ForeachSupply { get; }

        public IWiringSupply WiringSupply { get; }
    }
}
