/*
 * Plugs the OPC UA data areas into the failsafe compiler's DSL extension points. Most hooks hand
 * back an empty map or sequence, and only the array-container index strategies carry logic. For
 * the OPC input and output data area constraints it returns delegates that turn a struct member
 * and a base offset into a byte index within the array container. The member's position is summed
 * from the sizes of its siblings, walking the parent's children in reverse, and then the offset
 * and an area-specific extra offset are added. The static CalculateOpcArrayIndex performs the same
 * summation for callers elsewhere in the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Hi;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Types.ConstDef;
using Siemens.Welrator.Lang.Types.DOLExternal.LiteralDefinition;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeDefinition;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal.ConstantValue;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages.DataTypes;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages.ValueSetFactory;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.EManager.ValueSetFactory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Datas.PreSupplements;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Supplier;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Compiler.Code;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FEE;
using Siemens.Welrator.Safety.OpcUa.Provider.DataAreaProvider;
using Siemens.Welrator.Safety.OpcUa.Server;

using ArrayContainerStrategyConstraint = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.ArrayContainerStrategyConstraint;
using Block = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;
using DslFunc = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.DslFunc;
using IWiringSupply = Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.IWiringSupply;
using WireFunc = Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.WireFunc;
using WiringStateElementContainer = Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.WiringStateElementContainer;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    internal class BaseDslExtension :
        AbstractDlc,
        IDslExtension,
        ISafetyExtension
    {
        private BaseDslExtension()
        {
        }

        protected override void OnPostAttach()
        {
        }

        /// <summary>
        /// The dictionary stays empty, so this extension contributes no value-selection target
        /// selectors.
        /// </summary>
        public IDictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>> GetValueSelectionTargetSelectors()
        {
            Dictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>> temp = new Dictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>>();

            return temp.AsReadOnly();
        }

        /// <inheritdoc />
        public IDictionary<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>> GetArrayContainerIndexCalculationStrategies()
        {
            // Strategy for OpcDataAreaInput: a member inside the MyDataAreaProvider block gets no
            // extra offset, and every other member gets 21 added on top of its summed position.
            uint GetOpcArrayIndex(ICompileInterfaceMember member, uint offset, uint packGroup)
            {
                uint arrayOffset = 21;

                // Only an IFBlock whose extension names MyDataAreaProvider drops the extra offset;
                // a non-F block or any other F block keeps 21.
                if (member.Block is IFBlock fBlock
                    && fBlock.FBlockExtension.BlockName == FBlockExtensions.BlockName.MyDataAreaProvider)
                {
                    arrayOffset = 0;
                }

                return CalculateGetOpcArrayIndex(member, offset, arrayOffset);
            }

            // Returns the byte position of member among its parent's children, plus offset and
            // arrayOffset. Example: with children [M, W, B], where B is TypeClass.X and W is 16
            // bits wide, the reversed walk visits B, then W, then M, so for M the running sum is 1
            // + 2 = 3. With offset 10 and arrayOffset 21 the result is 34. The member must have a
            // Parent whose Children contain it.
            uint CalculateGetOpcArrayIndex(ICompileInterfaceMember member, uint offset, uint arrayOffset)
            {
                ICompileInterfaceMember parentMember = member.Parent;

                uint internalElementOffset = 0;
                // Because of Reverse, only siblings that come after member in Children are summed,
                // so the last child gets relative index 0.
                foreach (ICompileInterfaceMember subMember in parentMember.Children.Reverse())
                {
                    // Baut den relativen Index auf diesen Container.
                    if (subMember.Equals(member))
                    {
                        return internalElementOffset + offset + arrayOffset;
                    }
                    // A TypeClass.X member always counts as one byte; other types add BitSize / 8
                    // with integer division, so a size below 8 bits adds nothing and 12 bits adds
                    // 1.
                    internalElementOffset += subMember.TypeData.OperandType == TypeClass.X ? 1u : subMember.TypeData.BitSize / 8u;
                }

                // Reached when no child equals member, including when the parent has no children
                // at all.
                throw new InvalidOperationException("The member was not found in structured type."); // Not translatable
            }

            // Strategy for OpcDataAreaOutput: there is no extra offset, so the result is just the
            // in-struct position plus offset.
            uint GetOpcOutputArrayIndex(ICompileInterfaceMember member, uint offset, uint packGroup)
            {
                // Format of the Opc Output data block
                // |Context SID| Opc Input Area ] [ Opc Output Area | | Diagnostic Area
                //                       ^                ^
                //                       |                |
                //                 Offset start     Calculated start of struct

                return CalculateGetOpcArrayIndex(member, offset, 0);
            }

            // Only these two constraints get a strategy; a lookup with any other
            // ArrayContainerStrategyConstraint finds no entry here.
            Dictionary<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>> strategies =
                new Dictionary<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>>
                {
                    { ArrayContainerStrategyConstraint.OpcDataAreaInput,  GetOpcArrayIndex},
                    { ArrayContainerStrategyConstraint.OpcDataAreaOutput,  GetOpcOutputArrayIndex }
                };

            return strategies.AsReadOnly();
        }

        /// <inheritdoc />
        public IDictionary<Block, Func<IEnumerable<WiringStateElementContainer>>> GetForeachSupplyMappingContainers(ICallWiringValuesSupply callWiringValuesSupply)
        {
            // Returns an empty map regardless of callWiringValuesSupply, so no block gets foreach
            // supply mapping containers from here.
            Dictionary<Block, Func<IEnumerable<WiringStateElementContainer>>> supplyMappingContainersMap = new Dictionary<Block, Func<IEnumerable<WiringStateElementContainer>>>();

            return supplyMappingContainersMap.AsReadOnly();
        }

        /// <summary>
        /// Same reverse-walk summation and same exception as the local CalculateGetOpcArrayIndex,
        /// but usable from other classes in the assembly; the worked example there applies
        /// unchanged.
        /// </summary>
        internal static uint CalculateOpcArrayIndex(ICompileInterfaceMember member, uint offset, uint arrayOffset)
        {
            ICompileInterfaceMember parentMember = member.Parent;

            uint internalElementOffset = 0;
            foreach (ICompileInterfaceMember subMember in parentMember.Children.Reverse())
            {
                // Baut den relativen Index auf diesen Container.
                if (subMember.Equals(member))
                {
                    return internalElementOffset + offset + arrayOffset;
                }
                internalElementOffset += subMember.TypeData.OperandType == TypeClass.X ? 1u : subMember.TypeData.BitSize / 8u;
            }

            throw new InvalidOperationException("The member was not found in structured type.");
        }

        /// <inheritdoc />
        public IDictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>> GetDslFuncHandlers(IWiringSupply wiringSupply)
        {
            // Empty map: this extension registers no handler for any DslFunc.
            Dictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>> dslFuncHandlerMap = new Dictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>>();

            return dslFuncHandlerMap.AsReadOnly();
        }

        /// <inheritdoc />
        public IEnumerable<ICallValueSupply> GetCallValueSupplies(ISystemCallWiringFactory systemCallWiringFactory)
        {
            // No call value supplies are added by this extension.
            return Enumerable.Empty<ICallValueSupply>();
        }
    }
}
