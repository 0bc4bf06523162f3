/*
 * Supplies call values for a block call whose tree uses an OPC UA provider that has an instance.
 * It takes the call's OPC UA data segment and the safety-program path of a member created on the
 * provider's instance data block. It turns that path into an OPC UA symbol and wraps it in an
 * output value selector inside one system-call wiring package. Function calls get no supply from
 * this class.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages.LogicFunctions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodeObjectRepresentation;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodeObjectRepresentation.OrganizationBlocks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodeObjectRepresentation.OrganizationBlocks.Visitor;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Compiler.CallStack;
using Siemens.Welrator.Safety.Interface.Compiler.CodeElements;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Server.Compile.ValueSelector;
using ISystemCallWiringFactory = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory.ISystemCallWiringFactory;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile.BlockSupply
{
	internal class ProviderCallValueSupply : ICallValueSupply
	{
		/// <summary>
		/// Overwritten by each GetCallValueSupplyBundles call from that call's tree and never
		/// reset, so it only reflects the most recent call.
		/// </summary>
		private ServerSupplement serverSupplement;
		private ISystemCallWiringFactory systemCallWiringFactory;

		internal ProviderCallValueSupply(ISystemCallWiringFactory systemCallWiringFactory)
		{
			this.systemCallWiringFactory = systemCallWiringFactory;
		}

		public IEnumerable<ICallValueSupplyBundle> GetCallValueSupplyBundles(ICall qualifiedCall)
		{
			serverSupplement = ((ICodedTreeBase)qualifiedCall.CodedTree).PlainTree.GetServerSupplement();
			// When no used provider has an instance, no bundle is produced and the call receives
			// no extra wiring.
			if (!serverSupplement.UsedFOpcUaProviders.Any((IFOpcUaProvider opts) => opts.HasInstance))
			{
				return Enumerable.Empty<ICallValueSupplyBundle>();
			}
			// Precondition: the call must be an FBlockCall with at least one FOpcUaDataSegment
			// among its input segments. Otherwise the member access or First throws.
			FOpcUaDataSegment segment = ((Block<LogicFunction>)(object)(qualifiedCall as FBlockCall)).InputDbSegments.OfType<FOpcUaDataSegment>().First();
			List<IWiringValuesPackage> list = new List<IWiringValuesPackage>();
			// The called block's interface container's extension constraint is taken as a provider
			// instance. Its provider's instance data block creates a member for a symbol from the
			// compiling symbol table. That member's safety-program path is then resolved through
			// the segment into the OPC UA symbol the selector outputs.
			list.Add(systemCallWiringFactory.NewSystemCallWiringValuesPackage(new ArbitraryOutputValueSelector(segment.GetOpcuaSymbol(((IFInstanceDataBlock)((IFOpcUaProviderInstance)((IFBlock)((IInterfaceMemberContainer<ICoreObject>)qualifiedCall.Block).InterfaceMemberContainer).ExtensionConstraint).Provider).Block.CreateMember(EnProject.Block.Compiling.GetSymbol((IProviderMember)1)).PathOfSafetyProgram))));
			return new ICallValueSupplyBundle[1]
			{
				new CallValueSupplyBundle
				{
					// The single package comes with an empty destination-constraint array and with
					// array inconsistency allowed.
					DestinationConstraints = new IWiringDestinationConstraint[0],
					AllowArrayInconsistency = true,
					WiringValuesPackages = list.ToArray()
				}
			};
		}

		public IEnumerable<CallValueSupplyCollection> GetCallValueSupplyCollections(FuncCall funcCall)
		{
			return Enumerable.Empty<CallValueSupplyCollection>();
		}
	}
}
