/*
 * Extends the safety extension contract with tables that plug DSL behaviour into call wiring. The
 * tables supply call value supplies built from a system call wiring factory, value selector
 * factories keyed by string, array index strategies, per-block container providers and DSL
 * function handlers.
 */
namespace Siemens.Welrator.Safety.Compiler.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
    using Interface;
    using Interface.Compiler.BlockSupply;
    using Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
    using Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
    using ICallValueSupply = global::Siemens.Welrator.Safety.Interface.Compiler.BlockSupply.ICallValueSupply;
    using ICallWiringValuesSupply = global::Siemens.Welrator.Safety.Interface.Compiler.BlockSupply.ICallWiringValuesSupply;
    using ISafetyExtension = global::Siemens.Welrator.Safety.Interface.ISafetyExtension;
    using ValueDbMemberSupply = global::Siemens.Welrator.Safety.Interface.Compiler.BlockSupply.ValueDbMemberSupply;

    internal interface IDslExtension : ISafetyExtension
    {
        IEnumerable<ICallValueSupply> GetCallValueSupplies(ISystemCallWiringFactory systemCallWiringFactory);

        IDictionary<string, Func<ValueDbMemberSupply, global::Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages.ValueSelectorBase>> GetValueSelectionTargetSelectors();

        /// <summary>
        /// Each strategy function takes a compile interface member and two uint values and yields a
        /// uint, keyed by array container strategy constraint.
        /// </summary>
        IDictionary<ArrayContainerStrategyConstraint, Func<Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember, uint, uint, uint>> GetArrayContainerIndexCalculationStrategies();

        /// <summary>
        /// Containers are handed out through a Func per block, so they are produced only when a
        /// caller invokes it.
        /// </summary>
        IDictionary<Block, Func<IEnumerable<WiringStateElementContainer>>> GetForeachSupplyMappingContainers(ICallWiringValuesSupply callWiringValuesSupply);

        /// <summary>
        /// Handlers return nothing; they act on the wiring state element container and WireFunc
        /// passed to them.
        /// </summary>
        IDictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>> GetDslFuncHandlers(IWiringSupply wiringSupply);
    }
}
