using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.DataTaF;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    /// <summary>
    /// This interface is a marker interface and aggregates all services needed for frame construction.
    /// This allows dsl implementations to access multiple services without exposing them directly.
    /// </summary>
    internal interface IFobDslSupply
    {
        /// <summary>
        /// Gets the block supply.
        /// </summary>
        /// <value>
        /// The block supply.
        /// </value>
        ICallBlockSupply BlockSupply { get; }

        /// <summary>
        /// Gets the condition supply.
        /// </summary>
        /// <value>
        /// The condition supply.
        /// </value>
        IConditionSupply ConditionSupply { get; }

        /// <summary>
        /// Gets the time consuming supply.
        /// </summary>
        /// <value>
        /// The time consuming supply.
        /// </value>
        ITimeConsumingSupply TimeConsumingSupply { get; }

        /// <summary>
        /// Gets the foreach supply.
        /// </summary>
        IForeachSupply ForeachSupply { get; }

        /// <summary>
        /// Gets the wiring supply.
        /// </summary>
        /// <value>
        /// The wiring supply.
        /// </value>
        IWiringSupply WiringSupply { get; }
    }
}
