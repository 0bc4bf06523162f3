/*
 * Builds safety tree nodes from classic ladder and function diagram nodes by looking up a builder
 * delegate for each gate type. The constructor registers these delegates. CreateFNode checks the
 * node's input, stores it in instance fields, runs the matching delegate, and returns the node
 * that the delegate wrote into m_CreatedFNode. Because the inputs travel through shared fields,
 * one CreateFNode call must finish before another starts on the same instance. TryCreateKhpFNode
 * builds nodes for know-how protected blocks directly, without the delegate table. Dispose clears
 * the fields and disposes the last cover cache received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Openness.AddIn.Common.WrappersSortOf.CodeBlockGraphService;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories
{
	internal class KopFupNodeFactory : AbstractFactory, IKopFupNodeFactory, IDisposable
	{
		/// <summary>
		/// Maps each supported gate type to the delegate that constructs its node. AddGates uses
		/// Dictionary.Add, so if two node classes list the same gate type, the constructor throws
		/// ArgumentException.
		/// </summary>
		private readonly Dictionary<GateType, Action> m_Builders = new Dictionary<GateType, Action>();

		/// <summary>
		/// HasRepresentation returns false for these gate types, so CreateFNode throws for them
		/// instead of building a node.
		/// </summary>
		private readonly HashSet<GateType> m_NodesWithoutRepresentation = new HashSet<GateType>
		{
			GateType.pcclPart,
			GateType.pcclContact
		};

		/// <summary>
		/// These fields hold the inputs of the current CreateFNode call, because the parameterless
		/// builder delegates can only read them from here. m_CreatedFNode receives each delegate's
		/// result.
		/// </summary>
		private IClassicNode m_TempClassicNode;

		private IFNode m_CreatedFNode;

		private IFNet m_FNet;

		private int m_PathNumber;

		/// <summary>
		/// This is the cover cache from the latest CreateFNode call. It is passed to every
		/// used-module resolver and is disposed by Dispose.
		/// </summary>
		private ICoverCache m_CoverCache;

		public KopFupNodeFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
			AddDefaultGates();
			AddContactGates();
			AddPureCallGates();
			AddGenericInterfaceCallGates();
			AddTabGates();
			AddTabOperandGates();
			AddNumericGates();
		}

		protected override void RegisterServices()
		{
			// The know-how factory is registered as an existing instance, while the other two are
			// registered by implementation type.
			Register<IFailsafeKnowHowFactory>(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeKnowHowFactory);
			Register<Siemens.Welrator.Safety.Interface.Common.IBlCommonFactory, Siemens.Welrator.Safety.Interface.Common.BlCommonFactory>();
			Register<IKopFupBlFactory, KopFupBlFactory>();
		}

		private Siemens.Welrator.Safety.Interface.Common.IBlCommonFactory BlCommonFactory => Resolve<Siemens.Welrator.Safety.Interface.Common.IBlCommonFactory>();

		public IFNode CreateFNode(IClassicNode classicNode, IFNet fNet, int pathNumber, ICoverCache coverCache)
		{
			if (classicNode == null)
			{
				throw new ArgumentNullException("classicNode");
			}
			if (fNet == null)
			{
				throw new ArgumentNullException("fNet");
			}
			// The cover cache is stored before the representation check, so it is kept even when
			// that check throws.
			m_CoverCache = coverCache;
			CheckForRepresentation(classicNode);
			m_FNet = fNet;
			m_TempClassicNode = classicNode;
			m_PathNumber = pathNumber;
			// The result comes back through m_CreatedFNode, which the selected builder overwrites.
			CreateFNodeInternal();
			return m_CreatedFNode;
		}

		/// <summary>
		/// Throws unless the net's parent block is user know-how protected and locked. Otherwise it
		/// tries three cases in turn: a called instance of a library block, any other called
		/// instance, and an instruction whose derived blocks include a plain function. Each node it
		/// creates gets path number 0. If no case applies, fNode stays null and the method returns
		/// false.
		/// </summary>
		public bool TryCreateKhpFNode(IFNet fNet, IFBlockReference blockReference, CrossRefLocation identXRefLocation, out IFNode fNode)
		{
			if (!fNet.ParentBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
			{
				throw new InvalidOperationException("Khp nets can only be created for user knowhow protected f-blocks.");
			}
			fNode = null;
			if (blockReference.Ident is ICalledInstanceInfo)
			{
				ICalledInstanceInfo calledInstance = (ICalledInstanceInfo)blockReference.Ident;
				if (calledInstance.IsAnyKindContaining(IdentKind.FLibraryFBlock))
				{
					IFBlock calledFBlock = calledInstance.CalledCodeBlock;
					fNode = new KhpFLibraryCallNode(fNet, calledInstance, identXRefLocation, FNodeType.KhpLibraryDataBlock, 0, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), calledFBlock, GetLibraryKnowHowPlus(), KopFupBlFactory);
				}
				else
				{
					fNode = new KhpFUserCallNode(fNet, calledInstance, identXRefLocation, FNodeType.KhpUserDataBlock, 0, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), KopFupBlFactory);
				}
			}
			else if (blockReference is IFInstructionReference)
			{
				IFInstructionReference instructionReference = (IFInstructionReference)blockReference;
				if (instructionReference.DerivedFBlocks.Any((IFBlock t) => t.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Function && t.FBlockExtension is IFPlainBlock))
				{
					// Any requires at least one plain function, but Single picks the single plain
					// block among all derived blocks, so it throws if two derived blocks are plain
					// blocks.
					IFFunction calledFunction = instructionReference.DerivedFBlocks.Select((IFBlock t) => t.FBlockExtension).OfType<IFPlainBlock>().Single()
						.GetFBlock<IFFunction>();
					fNode = new KhpFLibraryFunctionCallNode(fNet, calledFunction, instructionReference.Ident, identXRefLocation, FNodeType.KhpLibraryDataBlock, 0, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), GetLibraryKnowHowPlus(), KopFupBlFactory);
				}
			}
			return fNode != null;
		}

		public bool HasRepresentation(IClassicNode classicNode)
		{
			// A call with an ident has a representation only when the ident is a generic interface
			// block or an error handling data block, or has a UDT. Any other gate type has one
			// unless it is listed in m_NodesWithoutRepresentation. For example, pcclContact
			// returns false.
			if (classicNode.GateType == GateType.pccCall && classicNode.Ident != null)
			{
				IIdentWrapper identWrapper = BlCommonFactory.CreateFailsafeIdent(classicNode.Ident);
				return identWrapper.IsAnyKindContaining(IdentKind.FGenericInterfaceBlock, IdentKind.ErrorHandingDataBlock) || identWrapper.HasUdt;
			}
			return !m_NodesWithoutRepresentation.Contains(classicNode.GateType);
		}

		private void CheckForRepresentation(IClassicNode classicNode)
		{
			if (!HasRepresentation(classicNode))
			{
				throw new InvalidOperationException("The classic node with gatetype: " + classicNode.GateType.ToString() + " has no representation");
			}
		}

		private void CreateFNodeInternal()
		{
			GateType gateType = m_TempClassicNode.GateType;
			if (!m_Builders.ContainsKey(gateType))
			{
				// When no node has been created yet, the exception carries -1 and a null block.
				// Otherwise the context comes from the node left by the previous call.
				int compileUnitNumber = -1;
				IFBlock currentFBlock = null;
				if (m_CreatedFNode != null && m_CreatedFNode.ParentBlock != null)
				{
					currentFBlock = m_CreatedFNode.ParentBlock.FBlock;
					if (m_FNet != null)
					{
						compileUnitNumber = m_FNet.CompileUnitRefId;
					}
				}
				throw new FailsafeException("Unknown gatetype = " + gateType.ToString(), currentFBlock, compileUnitNumber);
			}
			// The delegate writes m_CreatedFNode instead of returning a value.
			m_Builders[gateType]();
		}

		private void AddDefaultGates()
		{
			AddGates(delegate
			{
				m_CreatedFNode = new FDefaultGateNode(m_TempClassicNode, m_FNet, m_PathNumber, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), KopFupBlFactory);
			}, FDefaultGateNode.SupportedGateTypes);
		}

		private void AddGenericInterfaceCallGates()
		{
			AddGates(delegate
			{
				m_CreatedFNode = new FLibraryCallNode(m_TempClassicNode, m_FNet, m_PathNumber, CreateConnections(), BlCommonFactory, KopFupBlFactory.CreateLibBlockSelectionStrategies(), CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), GetLibraryKnowHowPlus(), KopFupBlFactory);
			}, FLibraryCallNode.SupportedGateTypes);
		}

		private ILibraryKnowHowPlus GetLibraryKnowHowPlus()
		{
			return Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;
		}

		private IKopFupBlFactory KopFupBlFactory => Resolve<IKopFupBlFactory>();

		private void AddPureCallGates()
		{
			AddGates(delegate
			{
				m_CreatedFNode = new FUserCallNode(m_TempClassicNode, m_FNet, m_PathNumber, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), KopFupBlFactory);
			}, FUserCallNode.SupportedGateTypes);
		}

		private void AddContactGates()
		{
			AddGates(delegate
			{
				m_CreatedFNode = new FContactNode(m_TempClassicNode, m_FNet, m_PathNumber, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), KopFupBlFactory);
			}, FContactNode.SupportedGateTypes);
		}

		private void AddTabOperandGates()
		{
			AddGates(delegate
			{
				m_CreatedFNode = new FTabOperandNode(m_TempClassicNode, m_FNet, m_PathNumber, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), KopFupBlFactory);
			}, FTabOperandNode.SupportedGateTypes);
		}

		private void AddTabGates()
		{
			AddGates(delegate
			{
				m_CreatedFNode = new FTabNode(m_TempClassicNode, m_FNet, m_PathNumber, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), KopFupBlFactory);
			}, FTabNode.SupportedGateTypes);
		}

		private void AddNumericGates()
		{
			AddGates(delegate
			{
				m_CreatedFNode = new FNumericEnableNode(m_TempClassicNode, m_FNet, m_PathNumber, CreateConnections(), BlCommonFactory, CreateUsedFModulesResolver(), CreateUsedFCommunicationResolver(), KopFupBlFactory);
			}, FNumericEnableNode.SupportedGateTypes);
		}

		/// <summary>
		/// Every listed gate type is mapped to the same delegate instance.
		/// </summary>
		private void AddGates(Action action, IEnumerable<GateType> gateTypes)
		{
			foreach (GateType item in gateTypes)
			{
				m_Builders.Add(item, action);
			}
		}

		/// <summary>
		/// A new connections object is made for each node, so no two nodes built here share
		/// connections.
		/// </summary>
		private IFNodeConnectionsEditable CreateConnections()
		{
			return new FNodeConnectionsEditable();
		}

		private IUsedFModulesResolver CreateUsedFModulesResolver()
		{
			// In TryCreateKhpFNode this uses whatever cover cache the last CreateFNode call left
			// behind, which is null if CreateFNode has never run.
			return KopFupBlFactory.CreateUsedFModuleResolver(m_CoverCache);
		}

		private IUsedFCommunicationResolver CreateUsedFCommunicationResolver()
		{
			return KopFupBlFactory.CreateUsedFCommunicationResolver();
		}

		public void Dispose()
		{
			// Dropping these references releases the last net and nodes handled by the factory.
			m_TempClassicNode = null;
			m_CreatedFNode = null;
			m_FNet = null;
			// The cover cache is disposed here because the factory kept it after the last call.
			if (m_CoverCache != null)
			{
				((IDisposable)m_CoverCache).Dispose();
			}
			m_CoverCache = null;
		}
	}
}
