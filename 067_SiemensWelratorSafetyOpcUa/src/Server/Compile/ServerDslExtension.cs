/*
 * Extends the safety compiler's wiring language for OPC UA providers. It maps the "OpcUaProvider"
 * selection key to a shared value selector and expands foreach wiring over F_OPC_UA_PROVIDER_ into
 * one callable per used provider instance. For each provider DSL function, it looks up the
 * provider's configured mapping string in the failsafe program and inserts wiring. Plain handlers
 * wire the found data member directly; coded handlers wire from the matching "_C" member of the
 * linked coded block; the output handler reverses the direction. It also contributes
 * ProviderCallValueSupply as the call value supply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Server.Compile.BlockSupply;
using Siemens.Welrator.Safety.OpcUa.Server.Compile.ValueSelector;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
	internal class ServerDslExtension : AbstractDlc, IDslExtension, ISafetyExtension
	{
		/// <summary>
		/// Created once on attach and reused for every selection. Each successful lookup re-bases
		/// it, so its state is that of the last SetBase call.
		/// </summary>
		private ProviderValueSelector ProviderValueSelector { get; set; }

		private ServerDslExtension()
		{
		}

		protected override void OnPostAttach()
		{
			ProviderValueSelector = new ProviderValueSelector();
		}

		public IDictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>> GetValueSelectionTargetSelectors()
		{
			return new Dictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>> { { "OpcUaProvider", GetProviderValueSelector } };
		}

		private ValueSelectorBase GetProviderValueSelector(ValueDbMemberSupply value)
		{
			// If the data block's extension is not a provider instance with a provider, the
			// selector is returned without SetBase and keeps whatever base an earlier lookup set.
			if (((IOfflineBlockBase)value.DataBlock).BlockExtension is IFOpcUaProviderInstance providerInstance && providerInstance.HasProvider)
			{
				ProviderValueSelector.SetBase(providerInstance.Provider);
			}

			return ProviderValueSelector;
		}

		public IDictionary<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>> GetArrayContainerIndexCalculationStrategies()
		{
			// No index calculation strategies are contributed; the dictionary returned is empty
			// and read-only.
			return new Dictionary<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>>().AsReadOnly();
		}

		public IDictionary<Block, Func<IEnumerable<WiringStateElementContainer>>> GetForeachSupplyMappingContainers(ICallWiringValuesSupply callWiringValuesSupply)
		{
			// The container is built inside a lambda, so the provider callables are gathered only
			// when the caller invokes it, not when the dictionary is created.
			return new Dictionary<Block, Func<IEnumerable<WiringStateElementContainer>>>
			{
				{
					Block.F_OPC_UA_PROVIDER_,
					() => WiringStateElementContainerFactory.Create(Block.F_OPC_UA_PROVIDER_, GetCallInfos(callWiringValuesSupply))
				}
			};
		}

		public IEnumerable<ICallable> GetCallInfos(ICallWiringValuesSupply callWiringValuesSupply)
		{
			Collection<ICallable> collection = new Collection<ICallable>();
			// Providers without an instance are skipped, since the callable is looked up from the
			// instance's FBlock; the result keeps the order of UsedFOpcUaProviders.
			foreach (IFOpcUaProvider item in callWiringValuesSupply.PlainTree.GetServerSupplement().UsedFOpcUaProviders.Where((IFOpcUaProvider provider) => provider.HasInstance))
			{
				ICallable callableFor = callWiringValuesSupply.CodedTree.GetCallableFor((IFInstanceDataBlock)item.Instance.FBlock);
				collection.Add(callableFor);
			}

			return collection;
		}

		/// <summary>
		/// Each handler first resolves the provider from the wiring state, which also initialises
		/// wiringSupply for that state, and then reads one mapping string. When that mapping is
		/// absent the handler does nothing. A present mapping that cannot be wired throws in the
		/// safety data handler and in the coded handlers. The other plain handlers ignore TryWire's
		/// false result.
		/// </summary>
		public IDictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>> GetDslFuncHandlers(IWiringSupply wiringSupply)
		{
			return new Dictionary<DslFunc, Action<WiringStateElementContainer, WireFunc>>
			{
				{
					DslFunc.FromOpcUaProviderSafetyDataMapping,
					delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider2 = GetProvider(wiringSupply, wiringState);
						// Safety data is the only plain mapping whose failure to resolve is turned
						// into an exception.
						if (provider2.ObjectMapping.TryGetSafetyData(out var mappingString2) && !TryWire(provider2, wiringSupply, wireFunc, mappingString2))
						{
							throw new InvalidOperationException("Cannot find data member for safety data mapping string " + mappingString2 + ".");
						}
					}
				},
				{
					DslFunc.FromOpcUaProviderInputSignalsMapping,
					delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						// An unresolved input-signal mapping is silently left unwired here, unlike
						// the coded variant, which throws.
						if (provider.ObjectMapping.TryGetInputSignals(out var mappingString))
						{
							TryWire(provider, wiringSupply, wireFunc, mappingString);
						}
					}
				},
				{ DslFunc.FromOpcUaProviderInputSignalsMappingCoded, delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						if (provider.ObjectMapping.TryGetInputSignals(out var mappingString))
						{
							TryWireInput(provider, wiringSupply, wireFunc, mappingString);
						}
					} },
				{ DslFunc.FromOpcUaProviderIDMapping, delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						if (provider.ObjectMapping.TryGetSafetyProviderIdMapping(out var mappingString))
						{
							TryWire(provider, wiringSupply, wireFunc, mappingString);
						}
					} },
				{ DslFunc.FromOpcUaProviderIDMappingCoded, delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						if (provider.ObjectMapping.TryGetSafetyProviderIdMapping(out var mappingString))
						{
							TryWireInput(provider, wiringSupply, wireFunc, mappingString);
						}
					} },
				{ DslFunc.FromOpcUaProviderBaseIDMapping, delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						if (provider.ObjectMapping.TryGetSafetyBaseIdMapping(out var mappingString))
						{
							TryWire(provider, wiringSupply, wireFunc, mappingString);
						}
					} },
				{ DslFunc.FromOpcUaProviderNonSafetyDataMapping, delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						if (provider.ObjectMapping.TryGetNonSafetyData(out var mappingString))
						{
							TryWire(provider, wiringSupply, wireFunc, mappingString);
						}
					} },
				{ DslFunc.ToOpcUaProviderOutputSignalsMapping, delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						if (provider.ObjectMapping.TryGetOutputSignals(out var mappingString))
						{
							// Output signals flow from the handler's parameter into the program
							// member, so TryWireOutput swaps source and destination.
							TryWireOutput(provider, wiringSupply, wireFunc, mappingString);
						}
					} },
				{ DslFunc.FromOpcUaProviderSafetyDataMappingCoded, delegate(WiringStateElementContainer wiringState, WireFunc wireFunc)
					{
						IFOpcUaProvider provider = GetProvider(wiringSupply, wiringState);
						if (provider.ObjectMapping.TryGetSafetyData(out var mappingString))
						{
							TryWireInput(provider, wiringSupply, wireFunc, mappingString);
						}
					} }
			};
		}

		private IFOpcUaProvider GetProvider(IWiringSupply wiringSupply, WiringStateElementContainer wiringState)
		{
			// Init is called with the state before the provider is read. Every handler calls
			// GetProvider before any other wiringSupply use.
			wiringSupply.Init(wiringState);
			// Precondition: the call's data block is an IFBlock carrying a provider-instance
			// extension.
			return ((IFBlock)wiringState.CallInfo.DataBlock).GetFBlockExtension<IFOpcUaProviderInstance>().Provider;
		}

		/// <summary>
		/// Wires the found program member as the source into the handler's input parameter. It
		/// returns false and inserts nothing when the mapping string names no data member.
		/// </summary>
		private bool TryWire(IFOpcUaProvider provider, IWiringSupply wiringSupply, WireFunc wireFunc, string mappingString)
		{
			ICompileInterfaceMember compileInterfaceMember = wiringSupply.GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter);
			if (provider.FCpu.FailsafeProgram.TryFindDataMember(mappingString, out var member))
			{
				wiringSupply.InsertWiring(wireFunc, compileInterfaceMember, wiringSupply.InterfaceMapper.GetCompileInterfaceMember(member), false);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Coded variant that does not wire the plain member itself. It wires from the matching
		/// member of the coded block linked to that member's block, and each failed step throws
		/// instead of returning.
		/// </summary>
		private void TryWireInput(IFOpcUaProvider provider, IWiringSupply wiringSupply, WireFunc wireFunc, string mappingString)
		{
			// A mapping string that matches no data member is reported as an error.
			if (!provider.FCpu.FailsafeProgram.TryFindDataMember(mappingString, out var member))
			{
				throw new InvalidOperationException("Cannot find data member for mapping string " + mappingString + ".");
			}

			((IPlainCodedLinkLogic)new PlainCodedLinkLogic(base.FailsafeObjectFactory)).TryGetLinkedCodedBlock((IFBlock)(object)((IInterfaceMember)member).Block, out var block);
			// Success of the link is judged only by the out value, not by TryGetLinkedCodedBlock's
			// return value.
			if (block == null)
			{
				throw new NotSupportedException("The linked coded block is not available. The safety data member is not used in the user program.");
			}

			wireFunc.IsGlobalWiringWithDirectRepresentationInGlobalAccesses = true;
			// The member's path is mapped into the coded block's interface by GetOutputDataMember.
			IFDataMember outputDataMember = GetOutputDataMember(member, ((IOfflineBlockBase)block).BlockInterface);
			if (outputDataMember == null)
			{
				throw new InvalidOperationException("Cannot find output data member for safety data mapping string " + mappingString + ".");
			}

			ICompileInterfaceMember compileInterfaceMember = wiringSupply.InterfaceMapper.GetCompileInterfaceMember(outputDataMember);
			ICompileInterfaceMember compileInterfaceMember2 = wiringSupply.GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter);
			// For a structured member, each child is wired into the destination parameter's child
			// of the same name. Otherwise the whole member is wired in one step.
			if (compileInterfaceMember.Children.Any())
			{
				foreach (ICompileInterfaceMember child in compileInterfaceMember.Children)
				{
					wiringSupply.InsertWiring(wireFunc, ((IContainedMembersBase<ICompileInterfaceMember>)(object)compileInterfaceMember2).GetChildByName(((IInterfaceMember)child).Name), child, false);
				}

				return;
			}

			wiringSupply.InsertWiring(wireFunc, compileInterfaceMember2, compileInterfaceMember, false);
		}

		/// <summary>
		/// Reverse of TryWire: the program member is the destination and the handler parameter the
		/// source. An unknown mapping is ignored and nothing is reported.
		/// </summary>
		private void TryWireOutput(IFOpcUaProvider provider, IWiringSupply wiringSupply, WireFunc wireFunc, string mappingString)
		{
			ICompileInterfaceMember compileInterfaceMember = wiringSupply.GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter);
			if (provider.FCpu.FailsafeProgram.TryFindDataMember(mappingString, out var member))
			{
				wiringSupply.InsertWiring(wireFunc, wiringSupply.InterfaceMapper.GetCompileInterfaceMember(member), compileInterfaceMember, false);
			}
		}

		/// <summary>
		/// Climbs from the member to its root by pushing parents, then descends the coded block
		/// interface from the root down, appending "_C" to each name. Example: plain member Ack
		/// under root Sig is looked up as Sig_C, then Ack_C inside it. The result is null when the
		/// final node is not an IFDataMember.
		/// </summary>
		private static IFDataMember GetOutputDataMember(IFDataMember plainSafetyData, IContainedMembersBase<IFDataMember> blockInterface)
		{
			Stack<IFDataMember> stack = new Stack<IFDataMember>();
			stack.Push(plainSafetyData);
			while (stack.Peek().HasParent)
			{
				stack.Push(stack.Peek().Parent);
			}

			while (stack.Count > 0)
			{
				blockInterface = blockInterface.GetChildByName(stack.Pop().Name + "_C");
			}

			return blockInterface as IFDataMember;
		}

		/// <summary>
		/// Iterator: a new ProviderCallValueSupply is created each time the sequence is enumerated,
		/// always exactly one.
		/// </summary>
		public IEnumerable<ICallValueSupply> GetCallValueSupplies(ISystemCallWiringFactory systemCallWiringFactory)
		{
			yield return new ProviderCallValueSupply(systemCallWiringFactory);
		}
	}
}
