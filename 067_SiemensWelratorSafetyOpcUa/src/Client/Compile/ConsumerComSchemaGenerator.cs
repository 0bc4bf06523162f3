/*
 * Generates the code block through which one consumer calls its safety provider method.
 * CreateBlock makes a new block with one empty compile unit, and UpdateCodeBlock reuses the
 * consumer's existing com block. WriteCodeBlock then declares three interface variables in an edit
 * session and writes source text that calls an OPC_UA_MethodCall instance. That call is wired to
 * the configuration data block, the safety provider list and the consumer response instance, each
 * looked up from the client model or the consumer. Where a name cannot be found, bracketed
 * placeholder text is used. GenerateInterface must run before GenerateCode, because the generated
 * text uses the names of the members it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.DataHandler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.BusinessLogic;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.OpcUa.BusinessLogic.Services;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
	/// <summary>
	/// Builds the BRIVOBEX communication block of one consumer. CreateBlock or UpdateCodeBlock must run
	/// before WriteCodeBlock, because both set m_Block.
	/// </summary>
	internal class ConsumerComSchemaGenerator : IConsumerComSchemaGenerator
	{
		private IConsumerNameGenerator m_ConsumerNameGenerator;
		private IFOpcUaConsumer m_Consumer;
		private IBlockGenerationService m_BlockGenerationService;
		private ICodeGenerator m_CodeGenerator;
		/// <summary>
		/// Shared between calls: it is set by CreateBlock or UpdateCodeBlock, and WriteCodeBlock
		/// edits its interface and casts it to ICodeBlockBase to write the code.
		/// </summary>
		private IOfflineBlockBase m_Block;
		/// <summary>
		/// These three members are filled by GenerateInterface, and GenerateCode reads only their
		/// Name to reference them as #name in the generated text.
		/// </summary>
		private ICompileInterfaceMember m_IsPreVariable;
		private ICompileInterfaceMember m_MethodResultLastVariable;
		private ICompileInterfaceMember m_MethodCallInstanceVariable;
		private IOpcUaService m_OpcUaService;
		private IClientModel m_ClientModel;

		/// <param name="consumer"> Consumer Instance </param>
		/// <param name="consumerNameGenerator"> name generator </param>
		/// <param name="blockGenerationService"> block generation service </param>
		/// <param name="codeGenerator"> code generator </param>
		public ConsumerComSchemaGenerator(IOpcUaService opcUaService, IConsumerNameGenerator consumerNameGenerator, IFOpcUaConsumer consumer,
			IBlockGenerationService blockGenerationService, ICodeGenerator codeGenerator, IClientModel clientModel)
		{
			m_OpcUaService = opcUaService;
			m_ConsumerNameGenerator = consumerNameGenerator;
			m_Consumer = consumer;
			m_BlockGenerationService = blockGenerationService;
			m_CodeGenerator = codeGenerator;
			m_ClientModel = clientModel;
		}

		/// <summary>
		/// Evaluated on each access, and null when no OPC UA service was passed in.
		/// </summary>
		private IServiceFactory ServiceFactory => m_OpcUaService?.ServiceFactory;

		/// <inheritdoc/>
		public IOfflineBlockBase CreateBlock()
		{
			// With ConsumerNameGenerator this is the consumer name plus "_COM", so a consumer
			// named Pump gets a block named Pump_COM.
			string name = m_ConsumerNameGenerator.GetComBlockName(m_Consumer);

			BlockCreationInformation creationInfo = new BlockCreationInformation(m_Consumer.FCpu.ProgamBlockFolder.SafetyOpcDataBlocksFolder,
				BlockClass.Sequence, -1, ProgrammingLanguage.BRIVOBEX, name, null, null, null);

			// Create new standard block
			m_Block = m_BlockGenerationService.CreateStandardBlock(creationInfo);

			m_Block.HasFailsafeIntent = true;

			// Insert empty compile unit
			m_Block.InsertCompileUnitAt(0, ProgrammingLanguage.BRIVOBEX);

			// The returned block is the one held in m_Block, so a following WriteCodeBlock writes
			// into it.
			return m_Block;
		}

		/// <inheritdoc/>
		public void WriteCodeBlock()
		{
			// The finally block calls EndEdit even if GenerateInterface throws. Code generation
			// below runs only when the interface step completed.
			try
			{
				using (var editSession = m_Block.CompileInterface.CreateEditSession())
				{
					GenerateInterface(editSession);
				}
			}
			finally
			{
				m_Block.CompileInterface.EndEdit();
			}

			// Each lookup falls back to placeholder text, and the handle index falls back to "0".
			// A consumer with missing links still gets code, which then needs manual completion.
			string configDBName = GetConfigDBName();
			string safetyProviderListName = GetSafetyProviderListName();
			string methodHandleIndex = GetMethodHandleIndex();
			string consumerInstanceName = GetConsumerResponseInstanceName();

			GenerateCode(configDBName, safetyProviderListName, methodHandleIndex, consumerInstanceName);
		}

		public void UpdateCodeBlock()
		{
			// A consumer without a com block is left unchanged, because no block is created on
			// this path.
			if (m_Consumer.HasComBlock)
			{
				m_Block = m_Consumer.ComBlock;
				WriteCodeBlock();
			}
		}

		private void GenerateInterface(ICompileInterfaceEditSession editSession)
		{
			VariableSettings variableSettings = VariableSettings.ExportFromOcGraphic | VariableSettings.AllowInternalAttributes | VariableSettings.ReadOnly_GraphicOnly;
			// GetOrCreate is used because a block rewritten through UpdateCodeBlock can already
			// hold these members from an earlier run.
			m_IsPreVariable = editSession.GetOrCreate(VariableDefinition.Create("IsPre", TypeClass.BOOL, Section.Input, variableSettings));
			m_MethodResultLastVariable = editSession.GetOrCreate(VariableDefinition.Create("MethodResultLast", TypeClass.UDINT, Section.Static, variableSettings));
			m_MethodCallInstanceVariable = editSession.GetOrCreate(VariableDefinition.Create("OPC_UA_MethodCall_Instance", "OPC_UA_MethodCall", Section.Static, variableSettings));
		}

		private void GenerateCode(string configDBName, string safetyProviderListName, string methodHandleIndex, string consumerInstanceName)
		{
			// Generate code of the consumer part
			var consumerStatement = new System.Text.StringBuilder();
			consumerStatement.AppendLine("");
			consumerStatement.AppendLine("// ---------------------------------------------------------------------------------------------------------------------");
			consumerStatement.AppendLine("// This code has been autogenerated. Be aware that this code might be overwritten by the system.");
			consumerStatement.AppendLine("// ---------------------------------------------------------------------------------------------------------------------");
			consumerStatement.AppendLine("");
			// If the config DB is CfgDB, the list is List1 and the index is 2, the handle line
			// becomes MethodHdl := "CfgDB".SafetyProviderLists."List1".MethodHdls[2].
			consumerStatement.AppendLine("#" + m_MethodCallInstanceVariable.Name + "(");
			consumerStatement.AppendLine("    ConnectionHdl := \"" + configDBName + "\".Connection.ConnectionHdl,");
			consumerStatement.AppendLine("    MethodHdl := \"" + configDBName + "\".SafetyProviderLists.\"" + safetyProviderListName + "\".MethodHdls[" + methodHandleIndex + "],");
			consumerStatement.AppendLine("    Timeout := \"" + configDBName + "\".Connection.ConnectInfo.SessionTimeout,");
			// The method call is requested only when IsPre is false and the response instance's
			// METHOD_CALL_REQ is true.
			consumerStatement.AppendLine("    REQ := NOT #" + m_IsPreVariable.Name + " AND \"" + consumerInstanceName + "\".METHOD_CALL_REQ,");
			consumerStatement.AppendLine("    InputArguments := \"" + consumerInstanceName + "\".REQUEST_SPDU,");
			consumerStatement.AppendLine("    Done => \"" + consumerInstanceName + "\".METHOD_CALL_DONE,");
			consumerStatement.AppendLine("    Busy => \"" + consumerInstanceName + "\".METHOD_CALL_BUSY,");
			consumerStatement.AppendLine("    Error => \"" + consumerInstanceName + "\".METHOD_CALL_ERROR,");
			consumerStatement.AppendLine("    MethodResult := \"" + consumerInstanceName + "\".METHOD_RESULT,");
			consumerStatement.AppendLine("    OutputArguments := \"" + consumerInstanceName + "\".RESPONSE_SPDU");
			consumerStatement.AppendLine(");");
			consumerStatement.AppendLine();

			// Assign result to output for constant read after the call.
			consumerStatement.AppendLine("IF \"" + consumerInstanceName + "\".METHOD_RESULT <> 0 THEN");
			consumerStatement.AppendLine("    #" + m_MethodResultLastVariable.Name + " := \"" + consumerInstanceName + "\".METHOD_RESULT;");
			consumerStatement.AppendLine("END_IF;");
			consumerStatement.AppendLine("");

			m_CodeGenerator.WriteStandardBlock((ICodeBlockBase)m_Block, consumerStatement.ToString());
		}

		private string GetConfigDBName()
		{
			string configDataBlockName;
			// The name of the actual configuration data block is tried first, then the stored
			// configuration block name, then the placeholder. If m_Consumer is null, a null client
			// interface is passed on.
			if (m_ClientModel.TryClientInterfaceToConfigurationDataBlock(m_Consumer?.ClientInterface, out IOfflineBlockBase configInstanceDataBlock))
			{
				return configInstanceDataBlock.Name;
			}
			else if (m_ClientModel.TryGetClientInterfaceConfigDataBlockName(m_Consumer?.ClientInterface, out configDataBlockName))
			{
				return configDataBlockName;
			}
			return "(Enter the name of the configuration data block)";
		}

		private string GetSafetyProviderListName()
		{
			// Falls back to the placeholder when the consumer is not IConsumerData, has no list,
			// or the list has no name.
			return (m_Consumer as IConsumerData)?.List?.GetName() ?? "(Enter the name of the safety provider list)";
		}

		private string GetConsumerResponseInstanceName()
		{
			return m_Consumer.ResponseInstance?.Name ?? "(Enter the name of the consumer instance data block)";
		}

		private string GetMethodHandleIndex()
		{
			// Returns the zero-based position of the consumer's origin node in its safety provider
			// list, or "0" when the consumer has no list.
			var node = (m_Consumer as IConsumerData).List;
			if (node == null)
			{
				return "0";
			}
			var originNodeIdText = (m_Consumer as IConsumerData).OriginNodeId;

			// Each list node is paired with its position. The origin namespace URI in the node id
			// text is replaced by "ns=" plus GlobalNSIndex before comparing with the origin id
			// text. For example, with GlobalNSIndex 3, a URI-qualified id becomes an ns=3 id.
			var idx = GetListNodes(node)
				.Select((d, i) => (Node: d, Index: i))
				.FirstOrDefault(n => n.Node.NodeId?.ToString().Replace((m_Consumer as IConsumerData).OriginNamespaceUri, $"ns={originNodeIdText.GlobalNSIndex}") == originNodeIdText.ToString());

			// FirstOrDefault on a value tuple yields (null, 0) when nothing matches, so no match
			// gives "0", the same text as a match on the first node.
			if (idx.Node == null && idx.Index == 0)
			{
				return "0";
			}
			else
			{
				return idx.Index.ToString();
			}
		}

		private IEnumerable<ListDataNode> GetListNodes(ICoreObject list)
		{
			IInterfaceListHandler listHandler = GetListHandler(list);
			// A missing list handler gives an empty sequence, so GetMethodHandleIndex then finds
			// no match and returns "0".
			return listHandler?.GetListNodes().Cast<ListDataNode>() ?? Enumerable.Empty<ListDataNode>();
		}

		private IInterfaceListHandler GetListHandler(ICoreObject list)
		{
			// The handler is looked up by the string form of the list object's Id.
			return this.ServiceFactory.GetService<IClientInterfaceListHandlerService>()
				?.GetClientInterfaceListHandler(list.Id.ToString());
		}
	}
}
