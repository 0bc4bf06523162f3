/*
 * Adds client-side OPC UA safety consumer support to the safety compiler through its extension
 * hooks. It provides value selectors keyed by target name, lazily built foreach-supply containers
 * for consumer request and response blocks, DSL function handlers that wire members between a
 * consumer's request instance and response instance, and one call value supply. The two selectors
 * are created once in OnPostAttach and then reused. Each lookup re-bases the shared instance, so
 * lookups need attachment first, and a selector already handed out changes on the next lookup.
 * Every wiring handler calls wiringSupply.Init with the current state before it inserts any
 * wiring.
 */
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Compiler.Interfaces;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
	/// <summary>
	/// The only constructor is private and takes no arguments, so code outside the class cannot
	/// create an instance with new.
	/// </summary>
	internal class ClientDslExtension : AbstractDlc, IDslExtension, ISafetyExtension
	{
		/// <summary>
		/// Null until OnPostAttach runs. After that, the same object is returned by every response
		/// lookup, and it is re-based in place rather than replaced.
		/// </summary>
		private ConsumerResponseValueSelector ConsumerResponseValueSelector { get; set; }
		private ConsumerRequestValueSelector ConsumerRequestValueSelector { get; set; }

		private ClientDslExtension()
		{
		}

		/// <summary>
		/// The selectors are created here and not in the constructor. Before this runs, both lookup
		/// functions return null, and a lookup that finds a consumer throws a
		/// NullReferenceException when it calls SetBase.
		/// </summary>
		protected override void OnPostAttach()
		{
			ConsumerResponseValueSelector = new ConsumerResponseValueSelector();
			ConsumerRequestValueSelector = new ConsumerRequestValueSelector();
		}

		/// <summary>
		/// Builds a new dictionary on each call. Its values are method-group delegates bound to
		/// this instance, so they read the selector properties at the moment they are invoked, not
		/// when the dictionary is built.
		/// </summary>
		public IDictionary<string, System.Func<ValueDbMemberSupply, ValueSelectorBase>> GetValueSelectionTargetSelectors()
		{
			return new Dictionary<string, System.Func<ValueDbMemberSupply, ValueSelectorBase>>()
				{
					 { "OpcUaConsumerResponse", this.GetConsumerResponseValueSelector },
					 { "OpcUaConsumerRequest", this.GetConsumerRequestValueSelector },
				};
		}

		/// <summary>
		/// If the data block's extension is not a response instance, or it has no consumer, SetBase
		/// is skipped. The selector comes back still holding whatever base the previous call gave
		/// it. Unlike the request lookup, this one also passes the runtime group.
		/// </summary>
		private ValueSelectorBase GetConsumerResponseValueSelector(ValueDbMemberSupply value)
		{
			IFOpcConsumerResponseInstance responseExt = value.DataBlock.BlockExtension as IFOpcConsumerResponseInstance;
			if (responseExt != null && responseExt.HasConsumer)
			{
				this.ConsumerResponseValueSelector.SetBase(responseExt.Consumer, value.Runtimegroup);
			}
			return this.ConsumerResponseValueSelector;
		}

		/// <summary>
		/// Works the same way as the response lookup, but SetBase receives only the consumer.
		/// </summary>
		private ValueSelectorBase GetConsumerRequestValueSelector(ValueDbMemberSupply value)
		{
			IFOpcConsumerRequestInstance requestExt = value.DataBlock.BlockExtension as IFOpcConsumerRequestInstance;
			if (requestExt != null && requestExt.HasConsumer)
			{
				this.ConsumerRequestValueSelector.SetBase(requestExt.Consumer);
			}
			return this.ConsumerRequestValueSelector;
		}

		/// <summary>
		/// This extension adds no array index strategies, so the returned dictionary is always
		/// empty.
		/// </summary>
		public IDictionary<ArrayContainerStrategyConstraint, System.Func<ICompileInterfaceMember, uint, uint, uint>> GetArrayContainerIndexCalculationStrategies()
		{
			return new Dictionary<ArrayContainerStrategyConstraint, System.Func<ICompileInterfaceMember, uint, uint, uint>>();
		}

		/// <summary>
		/// The factory functions are deferred. The consumer list is read from the plain tree only
		/// when a function is invoked, and it is read again on every invocation.
		/// </summary>
		public IDictionary<Block, System.Func<IEnumerable<WiringStateElementContainer>>> GetForeachSupplyMappingContainers(ICallWiringValuesSupply callWiringValuesSupply)
		{
			return new Dictionary<Block, System.Func<IEnumerable<WiringStateElementContainer>>>()
				{
					{ 
						Block.ConsumerRequestIn, 
						() => WiringStateElementContainerFactory.Create(Block.ConsumerRequestIn, GetRequestCallInfos(callWiringValuesSupply))
					},
					{
						Block.ConsumerResponseIn,
						() => WiringStateElementContainerFactory.Create(Block.ConsumerResponseIn, GetResponseCallInfos(callWiringValuesSupply))
					}
				};
		}

		/// <summary>
		/// Gives one callable for each used consumer that has a request instance, in the order of
		/// UsedFOpcUaConsumers, and skips consumers without one. The result is empty if no consumer
		/// qualifies. The cast throws InvalidCastException if a request FBlock is not an
		/// IFInstanceDataBlock.
		/// </summary>
		private IEnumerable<ICallable> GetRequestCallInfos(ICallWiringValuesSupply callWiringValuesSupply)
		{
			Collection<ICallable> resultSet = new Collection<ICallable>();
			foreach (IFOpcUaConsumer opcUaConsumer in this.GetUsedConsumers(callWiringValuesSupply).Where(p => p.HasRequestInstance))
			{
				ICallable callInfo = callWiringValuesSupply.CodedTree.GetCallableFor((IFInstanceDataBlock)opcUaConsumer.RequestInstance.FBlock);
				resultSet.Add(callInfo);
			}

			return resultSet;
		}

		/// <summary>
		/// Mirrors GetRequestCallInfos, but filters on HasResponseInstance and resolves the
		/// callable of each response FBlock.
		/// </summary>
		private IEnumerable<ICallable> GetResponseCallInfos(ICallWiringValuesSupply callWiringValuesSupply)
		{
			Collection<ICallable> resultSet = new Collection<ICallable>();
			foreach (IFOpcUaConsumer opcUaConsumer in this.GetUsedConsumers(callWiringValuesSupply).Where(p => p.HasResponseInstance))
			{
				ICallable callInfo = callWiringValuesSupply.CodedTree.GetCallableFor((IFInstanceDataBlock)opcUaConsumer.ResponseInstance.FBlock);
				resultSet.Add(callInfo);
			}

			return resultSet;
		}

		/// <summary>
		/// Calls GetClientSupplement on every use; the result is not cached.
		/// </summary>
		private IEnumerable<IFOpcUaConsumer> GetUsedConsumers(ICallWiringValuesSupply callWiringValuesSupply)
		{
			return callWiringValuesSupply.PlainTree.GetClientSupplement().UsedFOpcUaConsumers;
		}

		/// <summary>
		/// Holds three handlers. Each one takes the consumer from the extension of the data block
		/// currently being wired, finds the interface members by name and inserts the wirings one
		/// by one.
		/// </summary>
		public IDictionary<DslFunc, System.Action<WiringStateElementContainer, WireFunc>> GetDslFuncHandlers(IWiringSupply wiringSupply)
		{
			return new Dictionary<DslFunc, System.Action<WiringStateElementContainer, WireFunc>>()
				{
					{ DslFunc.OPC_CONSUMER_REQ_WIRE, (wiringState, wireFunc) =>
						{	
							// Init must come before the inserts so that they apply to this wiring
							// state.
							wiringSupply.Init(wiringState);
							IFOpcUaConsumer cdm = wiringState.CallInfo.DataBlock.GetFBlockExtension<IFOpcConsumerRequestInstance>().Consumer;
						
							// SingleOrDefault gives null when the name is absent, and then every
							// insert that uses this member as its source is skipped. It throws
							// InvalidOperationException when the name occurs more than once.
							IFDataMember requestMember = cdm.RequestInstance.Block.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals("F_OPC_UA_CONSUMER_REQUEST"));
							IFDataMember responseMember = cdm.ResponseInstance.Block.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals("F_OPC_UA_CONSUMER_RESPONSE"));

							// Here values flow from the response struct into the request struct.
							// Plain members pass isCoded false, and the coded _C counterparts
							// further down pass true.
							this.InsertValueWiring(wiringSupply, responseMember, requestMember, wireFunc, "bNEXT_REQUEST", "bNEXT_REQUEST", false);
							this.InsertValueWiring(wiringSupply, responseMember, requestMember, wireFunc, "bFSV_ACTIVATED", "bFSV_ACTIVATED", false);
							this.InsertValueWiring(wiringSupply, responseMember, requestMember, wireFunc, "bOPERATOR_ACK_REQUESTED", "bOPERATOR_ACK_REQUESTED", false);
							this.InsertValueWiring(wiringSupply, responseMember, requestMember, wireFunc, "bCOMMUNICATION_ERROR", "bCOMMUNICATION_ERROR", false);
							this.InsertValueWiring(wiringSupply, responseMember, requestMember, wireFunc, "bMNR_RE_SYNC_ERR_IGN", "bMNR_RE_SYNC_ERR_IGN", false);

							this.InsertValueWiring(wiringSupply, responseMember, requestMember, wireFunc, "dnMNR_RE_SYNC_ERR_IGN_C", "dnMNR_RE_SYNC_ERR_IGN_C", true);
							this.InsertValueWiring(wiringSupply, responseMember, requestMember, wireFunc, "dnNEXT_REQUEST_C", "dnNEXT_REQUEST_C", true);

							// The sources are top-level members of the response block's own
							// interface. writeFromFProgramPossible is true only for the coded _C
							// entries. For example, SAFETY_PROVIDER_ID_C is wired to
							// lnSAFETY_PROVIDER_ID_SAPI_C with both flags true.
							this.InsertCodvarToValueWiring(wiringSupply, cdm.ResponseInstance.Block, requestMember, wireFunc, "SAFETY_PROVIDER_ID", "dnPROVIDER_ID_SAPI", false, false);
							this.InsertCodvarToValueWiring(wiringSupply, cdm.ResponseInstance.Block, requestMember, wireFunc, "SAFETY_PROVIDER_ID_C", "lnSAFETY_PROVIDER_ID_SAPI_C", true, true);

							this.InsertCodvarToValueWiring(wiringSupply, cdm.ResponseInstance.Block, requestMember, wireFunc, "SAFETY_CONSUMER_ID", "dnCONSUMER_ID_SAPI", false, false);
							this.InsertCodvarToValueWiring(wiringSupply, cdm.ResponseInstance.Block, requestMember, wireFunc, "SAFETY_CONSUMER_ID_C", "lnSAFETY_CONSUMER_ID_SAPI_C", true, true);

							this.InsertCodvarToValueWiring(wiringSupply, cdm.ResponseInstance.Block, requestMember, wireFunc, "ENABLE", "bENABLE", false, false);
							this.InsertCodvarToValueWiring(wiringSupply, cdm.ResponseInstance.Block, requestMember, wireFunc, "ENABLE_C", "dnENABLE_C", true, true);
						
							// In this list, SAFETY_BASE_ID is the only codvar wired without a
							// coded _C partner.
							this.InsertCodvarToValueWiring(wiringSupply, cdm.ResponseInstance.Block, requestMember, wireFunc, "SAFETY_BASE_ID", "guidSAFETY_BASE_ID_SAPI", false, false);
						}
					},
					{ DslFunc.OPC_CONSUMER_REQ_DIAG_WIRE, (wiringState, wireFunc) =>
						{	
							wiringSupply.Init(wiringState);
							// This handler resolves the consumer through the response-instance
							// extension, so it applies to calls of the response block. The
							// extension is used directly, with no null check.
							IFOpcUaConsumer cdm = wiringState.CallInfo.DataBlock.GetFBlockExtension<IFOpcConsumerResponseInstance>().Consumer;

							IFDataMember requestMember = cdm.RequestInstance.Block.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals("F_OPC_UA_CONSUMER_REQUEST"));
							IFDataMember responseMember = cdm.ResponseInstance.Block.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals("F_OPC_UA_CONSUMER_RESPONSE"));

							// The direction is the reverse of OPC_CONSUMER_REQ_WIRE: request
							// struct to response struct. byDIAG to byDIAG_REQUEST is the only pair
							// here whose two names differ.
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "bREQUESTED", "bREQUESTED", false);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "bRESET_WATCHDOG", "bRESET_WATCHDOG", false);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "udnMNR", "udnMNR", false);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "udnPREV_MNR", "udnPREV_MNR", false);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "udnSAFETY_CONSUMER_ID", "udnSAFETY_CONSUMER_ID", false);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "udnSAFETY_PROVIDER_ID", "udnSAFETY_PROVIDER_ID", false);

							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "audnSAFETY_BASE_ID", "audnSAFETY_BASE_ID", false);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "byDIAG", "byDIAG_REQUEST", false);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "bRESET_INTERVAL_TIMER", "bRESET_INTERVAL_TIMER", false);

							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "dnREQUESTED_C", "dnREQUESTED_C", true);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "dnRESET_WATCHDOG_C", "dnRESET_WATCHDOG_C", true);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "lnMNR_C", "lnMNR_C", true);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "lnPREV_MNR_C", "lnPREV_MNR_C", true);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "lnSAFETY_CONSUMER_ID_C", "lnSAFETY_CONSUMER_ID_C", true);

							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "lnSAFETY_PROVIDER_ID_C", "lnSAFETY_PROVIDER_ID_C", true);
							this.InsertValueWiring(wiringSupply, requestMember, responseMember, wireFunc, "dnRESET_INTERVAL_TIMER_C", "dnRESET_INTERVAL_TIMER_C", true);
						}
					},
					{ DslFunc.OPC_CONSUMER_RESP_WIRE, (wiringState, wireFunc) =>
						{	
							wiringSupply.Init(wiringState);
							// Only the request struct is looked up by name. The targets are
							// top-level members of the response block's interface, found in
							// InsertValueToCodvarWiring.
							IFOpcUaConsumer cdm = wiringState.CallInfo.DataBlock.GetFBlockExtension<IFOpcConsumerRequestInstance>().Consumer;
	
							IFDataMember requestMember = cdm.RequestInstance.Block.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals("F_OPC_UA_CONSUMER_REQUEST"));

							// bREQUESTED feeds METHOD_CALL_REQ and REQUEST_SPDU feeds the member
							// of the same name. Both wirings are uncoded.
							this.InsertValueToCodvarWiring(wiringSupply, requestMember, cdm.ResponseInstance.Block, wireFunc, "bREQUESTED", "METHOD_CALL_REQ", false);
							this.InsertValueToCodvarWiring(wiringSupply, requestMember, cdm.ResponseInstance.Block, wireFunc, "REQUEST_SPDU", "REQUEST_SPDU", false);
						}
					},
				};
		}

		/// <summary>
		/// Looks up the named child of each struct member. Both flags are written to the shared
		/// WireFunc before the null check, so they change even when no wiring is inserted. Every
		/// call sets both flags because the same object carries over from the previous insert.
		/// InsertWiring receives the target before the source.
		/// </summary>
		private void InsertValueWiring(IWiringSupply wiringSupply, IFDataMember sourceInstance, IFDataMember targetInstance, WireFunc wireFunc, string sourceMemberName, string targetMemberName, bool isCoded)
		{
			IFDataMember targetMember = targetInstance?.Children.SingleOrDefault(t => t.Name.Equals(targetMemberName));
			IFDataMember sourceMember = sourceInstance?.Children.SingleOrDefault(t => t.Name.Equals(sourceMemberName));

			wireFunc.IsCoded = isCoded;
			wireFunc.WriteFromFProgramPossible = false;

			if (sourceMember != null)
			{
				wiringSupply.InsertWiring(
					wireFunc, 
					wiringSupply.InterfaceMapper.GetCompileInterfaceMember(targetMember), 
					wiringSupply.InterfaceMapper.GetCompileInterfaceMember(sourceMember), 
					false);
			}
		}

		/// <summary>
		/// The target is looked up on the block interface without a null-conditional, so a null
		/// targetInstance throws instead of skipping the wiring.
		/// </summary>
		private void InsertValueToCodvarWiring(IWiringSupply wiringSupply, IFDataMember sourceInstance, IOfflineBlockBase targetInstance, WireFunc wireFunc, string sourceMemberName, string targetMemberName, bool isCoded)
		{
			IFDataMember targetMember = targetInstance.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals(targetMemberName));
			IFDataMember sourceMember = sourceInstance?.Children.SingleOrDefault(t => t.Name.Equals(sourceMemberName));

			wireFunc.IsCoded = isCoded;
			wireFunc.WriteFromFProgramPossible = false;

			if (sourceMember != null)
			{
				wiringSupply.InsertWiring(
					wireFunc,
					wiringSupply.InterfaceMapper.GetCompileInterfaceMember(targetMember),
					wiringSupply.InterfaceMapper.GetCompileInterfaceMember(sourceMember),
					false);
			}
		}

		/// <summary>
		/// A dotted name such as "A.B" resolves the child B of the top-level member A. Only the
		/// first two segments are used, so for "X.Y.Z" the Z is ignored. The dotted branch
		/// dereferences sourceInstance without a null-conditional, unlike the undotted branch.
		/// </summary>
		private void InsertCodvarToValueWiring(IWiringSupply wiringSupply, IOfflineBlockBase sourceInstance, IFDataMember targetInstance, WireFunc wireFunc, string sourceMemberName, string targetMemberName, bool isCoded, bool writeFromFProgramPossible)
		{
			IFDataMember targetMember = targetInstance?.Children.SingleOrDefault(t => t.Name.Equals(targetMemberName));
			string[] sourceMemberElements = sourceMemberName.Split('.');
			IFDataMember sourceMember = sourceMemberElements.Length > 1 ?
				sourceInstance.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals(sourceMemberElements[0]))?.Children.SingleOrDefault(t => t.Name.Equals(sourceMemberElements[1])) :
				sourceInstance?.BlockInterface.Children.SingleOrDefault(t => t.Name.Equals(sourceMemberElements[0]));

			wireFunc.IsCoded = isCoded;
			wireFunc.WriteFromFProgramPossible = writeFromFProgramPossible;

			if (sourceMember != null)
			{
				wiringSupply.InsertWiring(
					wireFunc,
					wiringSupply.InterfaceMapper.GetCompileInterfaceMember(targetMember),
					wiringSupply.InterfaceMapper.GetCompileInterfaceMember(sourceMember),
					false);
			}
		}

		/// <summary>
		/// An iterator: the single supply is created only when the sequence is enumerated, and each
		/// enumeration creates a new instance.
		/// </summary>
		public IEnumerable<ICallValueSupply> GetCallValueSupplies(ISystemCallWiringFactory systemCallWiringFactory)
		{
			yield return new ConsumerCallValueSupply(systemCallWiringFactory);
		}
	}
}
