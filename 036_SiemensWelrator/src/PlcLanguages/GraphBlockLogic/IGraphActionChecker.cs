namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using System;
	using System.Collections.Generic;
	using System.Xml;

	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using System.Xml.Linq;
	using Siemens.Welrator.Lang.CrossReference.DOLExternal;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

#pragma warning disable 1591 // Missing XML comment warning

	/// <summary>
	/// IGraphActionChecker is the corresponding business logic of the C++ GCPLActionChecker interface.
	/// </summary>
	public interface IGraphActionChecker : IBlockSyntaxCheck
	{
		/// <summary>
		/// Analyze a sequence of action tokens while maintaining the last analysis result as its internal state
		/// </summary>
		/// <param name="identification">Container for the context of the check, like "airbag.c.script.expressionAE_9"</param>
		/// <param name="inputText">Input text of the corresponding tokens for syntax highlighting</param>
		/// <param name="tokens">Sequence of action tokens to verify, like {"xr1", "&amp;", "lt$2"}</param>
		/// <param name="tokenTypes">Types of the action tokens to verify, like {Identifier, Operator, Identifier}</param>
		/// <param name="linesBeforeInput">linesBeforeInput</param>
		/// <param name="positionOfCaret">Position of the caret in the gf entry, like "xr1 &amp; |lt$2"</param>
		/// <param name="positionOfPlaceholders">Position of the placeholder for display operands, like{3} </param>
		/// <param name="appendStatementAtNewline">Analyze the statement if an enter key is pressed.</param>
		/// <param name="modifyPersistance">Modify the persistent data.</param>
		/// <returns>Container for the analysis results of the syntax check</returns>
		IGraphActionCheckerOutput CheckGraphAction(IIdentification identification, string inputText, List<string> tokens, List<ActionTokenType> tokenTypes, int linesBeforeInput, int positionOfCaret, int[] positionOfPlaceholders, bool appendStatementAtNewline, bool modifyPersistance);

		/// <summary>
		/// Analyze a sequence of action tokens while maintaining the last analysis result as its internal state
		/// </summary>
		/// <param name="identification">Container for the context of the check, like "airbag.c.script.expressionAE_9"</param>
		/// <param name="xmlReader">action tokens</param>
		/// <param name="allowBlockInterfaceInfoCreation">Allow the BlockInterfaceInfoCreation</param>
		/// <param name="initializeUIdProvider">Initialise the provider</param>
		/// <param name="disableErrorLogging">No traces will be written when called from the bulk dialog</param> 
		/// <returns>Container for the analysis results of the syntax check</returns>
		IGraphActionCheckerOutput CheckGraphAction(IIdentification identification, XmlReader xmlReader, bool allowBlockInterfaceInfoCreation, bool initializeUIdProvider, bool disableErrorLogging);

		/// <summary>
		/// Analyze a sequence of action tokens while maintaining the last analysis result as its internal state
		/// </summary>
		/// <param name="identification">Container for the context of the check, like "airbag.c.script.expressionAE_9"</param>
		/// <param name="xml">Action as xml</param>
		/// <param name="linesBeforeInput">linesBeforeInput</param>
		/// <returns>Container for the analysis results of the syntax check</returns>
		IGraphActionCheckerOutput CheckGraphAction(IIdentification identification, string xml, int linesBeforeInput);

		/// <summary>
		/// Check the graph action.
		/// </summary>
		/// <param name="compileUnit">Compile unit.</param>
		void CheckGraphAction(ICompileUnit compileUnit);

		/// <summary>
		/// Creates new uid for specified compile unit.
		/// </summary>
		/// <param name="compileUnit">Compile unit.</param>
		/// <returns>Created uid.</returns>
		int CreateUId(ICompileUnit compileUnit);

		/// <summary>
		/// Checks if the instruction needs an instance.
		/// </summary>
		/// <param name="ident">Any type of ident.</param>
		/// <returns>True if instance is needed.</returns>
		bool NeedsInstance(IIdent ident);

		/// <summary>
		/// Updates all calls in the given compile unit.
		/// </summary>
		/// <param name="compileUnit">Compile unit.</param>
		/// <param name="modified">True if modified.</param>
		/// <returns>Success. If false check the compile unit error list.</returns>
		bool UpdateAllCalls(ICompileUnit compileUnit, out bool modified);

		/// <summary>
		/// Calls the IGraphActionChecker method with the same name on the given compile unit.
		/// </summary>
		/// <param name="compileUnit">Compile unit.</param>
		/// <param name="uId">The instruction call uid of the action to update.</param>
		/// <param name="xml">The existing call xml for the instruction call. This is updated to the new call xml format.</param>
		/// <returns>Flag whether the update was successful or not.</returns>
		bool UpdateCall(ICompileUnit compileUnit, int uId, ref string xml);
		
		/// <summary>
		/// Gets library parameter infos after expand for a library block.
		/// </summary>
		/// <param name="instruction">The instruction.</param>
		/// <param name="templateParameterTypes">The concrete types of the template parameters.</param>
		/// <param name="templateCardValue">The concrete values of the template cards.</param>
		/// <param name="formalParameterNames">The actual formal parameter names.</param>
		/// <returns> ILibraryParameterInfo objects.</returns>
		ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(IInstruction instruction, List<ISplSwType> templateParameterTypes, List<int> templateCardValue, string[] formalParameterNames);

		/// <summary>
		/// Gets possible builtin template types for an instruction.
		/// </summary>
		/// <param name="keyword">The instruction keyword.</param>
		/// <param name="templateTypesForConvert">The types the template parameters should be converted to.
		/// Position is 0, type is already defined</param>
		/// <param name="templateTypeIndex">The position of the template parameter to get the type for.</param>
		/// <returns>The possible types.</returns>
		TypeClass[] PossibleBuiltInTemplateTypes(string keyword, TypeClass[] templateTypesForConvert, int templateTypeIndex);

		/// <summary>
		/// Determines the cardinality of a template parameter with "determined" or "choose" cardinality
		/// from the other formal parameters of the call.
 		/// </summary>
		/// <param name="instruction">The instruction.</param>
		/// <param name="templateParameter">The template parameter.</param>
		/// <param name="formalParameterNames">The formal parameter names.</param>
		/// <returns>The cardinality. If less than 0 this means there is a conflict.</returns>
		int DetermineCardinalityFromFormalParameters(IInstruction instruction, TemplateParameter templateParameter, string[] formalParameterNames);

		/// <summary>
		/// Gets whether a checker object is occupied. True if yes, else false.
		/// </summary>
		bool IsBusy
		{
			// True while the checker is occupied. The CheckGraphAction overloads keep the last
			// analysis as internal state, so callers should check this before starting another
			// check.
			get;
		}

		/// <summary>
		/// Gets the step name from compile unit.
		/// </summary>
		/// <param name="compileUnit">Compile unit.</param>
		/// <returns>Step name.</returns>
		string GetStepNameFromCompileUnit(ICompileUnit compileUnit);

		/// <summary>
		/// Creates a code block from the given instruction.
		/// </summary>
		/// <param name="instruction">Instruction to create the code block from.</param>
		/// <param name="instructionFormalParameterNames">Actual formal parameter names.</param>
		/// <param name="chosenTemplateOperation">Operation of the created instruction call.</param>
		/// <param name="chosenTemplateParameterTypes">Template parameter types of the created instruction call.</param>
		/// <returns>Code block.</returns>
		ICoreObject CodeBlockFromInstruction(IInstruction instruction, string[] instructionFormalParameterNames, string chosenTemplateOperation, List<ISplSwType> chosenTemplateParameterTypes);

		/// <summary>
		/// Gets the default data type of a specified template parameter with respect to the other template parameter.
		/// </summary>
		/// <param name="instruction">Instruction the template parameter belongs to.</param>
		/// <param name="templateParameterInfo">Template parameter info of the template parameter to get the default type of.</param>
		/// <param name="otherTemplateParameterName">Name of the other template parameter.</param>
		/// <param name="otherTemplateParameterValue">Value of the other template parameter.</param>
		/// <returns>Default SplSw type.</returns>
		ISplSwType GetDefaultTypeOfTemplateParameter(IInstruction instruction, TemplateParameter templateParameterInfo, string otherTemplateParameterName, string otherTemplateParameterValue);

		/// <summary>
		/// Gets the default name of a template operation.
		/// </summary>
		/// <param name="instruction">Instruction the template operation belongs to.</param>
		/// <returns>Name.</returns>
		string GetDefaultNameOfTemplateOperation(IInstruction instruction);

		/// <summary>
		/// Creates the UNDEF operand software type.
		/// </summary>
		/// <returns>Created operand.</returns>
		ISplSwType CreateUndefOperandSoftwareType();

		/// <summary>
		/// Gets a bool value whether the given template parameter is visible in the editor.
		/// </summary>
		/// <param name="templateParameter">Template parameter to check for visibility.</param>
		/// <returns>True if visible.</returns>
		bool IsTemplateParameterVisibleInEditor(TemplateParameter templateParameter);
	}

	/// <summary>
	/// IGraphActionCheckerOutput is the corresponding business logic of the C++ GCPLActionCheckerOutput interface.
	/// </summary>
	public interface IGraphActionCheckerOutput
	{
		/// <summary>
		/// Gets a list of AldeDor containing the highlighting information of the C++ GCPLActionOutputItem::Text of each element of the C++ GCPLActionCheckerOutput::OutputItemList
		/// </summary>
		List<string> Tokens { get; }

		/// <summary>
		/// Gets a list of AldeDor containing the color and font information of the text of each element of the C++ GCPLActionCheckerOutput::OutputItemList
		/// </summary>
		List<ActionTokenType> TokenTypes { get; }

		/// <summary>
		/// Gets a list of ident ids for the C++ GCPLActionOutputItem::Text of each element of the C++ GCPLActionCheckerOutput::OutputItemList
		/// </summary>
		List<int> IdentIds { get; }

		/// <summary>
		/// Gets a queue of list of sets of attributes, which define the properties of the fInputOperand directly before the caret position.
		/// Each such list contains a set of attributes for each possible signed/unsigned, int/real and plc/misc combination.
		/// This queue can be empty which corresponds to the default CPU fields of the attributes.
		/// </summary>
		Queue<ISplSwType[]> AllowedOperandTypes { get; }

		/// <summary>
		/// Gets a queue of dictionary ids.
		/// </summary>
		Queue<int> DictIds { get; }

		/// <summary>
		/// Gets a queue of error messages.
		/// </summary>
		Queue<IMessageCell> ErrorMessages { get; }

		/// <summary>
		/// Gets a queue of error indices.
		/// </summary>
		Queue<int> ErrorIndices { get; }

		/// <summary>
		/// Additional intellisense search kind
		/// </summary>
		SearchKind IntellisenseSearchKind { get; set;}

		/// <summary>
		/// IntellisenseOperandTypes
		/// </summary>
		List<TypeClass> IntellisenseOperandTypes { get; }

		/// <summary>
		/// IntellisenseKeywords
		/// </summary>
		List<string> IntellisenseKeywords { get; }
	}

	/// <summary>
	/// IGraphActionFactory is the corresponding business logic of the C++ GCPLActionFactory interface.
	/// </summary>
	public interface IGraphActionFactory
	{
		/// <summary>
		/// Creates an xml element that represent an explicit type conversion as a statement.
		/// </summary>
		/// <param name="fromType">Type from which to convert to toType.</param>
		/// <param name="toType">Type to convert to.</param>
		/// <param name="fromName">Name in the action that is to left side of the text to convert.</param>
		/// <param name="toName">Name in the action that is to right side of the text to convert.</param>
		/// <param name="comment">Optional, can be empty.</param>
		/// <returns>Created action.</returns>
		XElement CreateExplicitTypeConvert(TypeClass fromType, TypeClass toType, string fromName, string toName, string comment);

		/// <summary>
		/// Creates an xml element that represent an instruction call.
		/// </summary>
		/// <param name="callData">Header information</param>
		CallCreationResult CreateInstructionCall(CallCreationData callData);

		/// <summary>
		/// Creates an xml element that represent an implicit type conversion function or a move call.
		/// </summary>
		/// <param name="builtinCreationData">Information to create the built in function call.</param>
		XElement CreateBuiltInCall(BuiltinCreationData builtinCreationData);

		/// <summary>
		/// Creates an xml element that represent an invaled action without a uid. This is used to keep the original text.
		/// </summary>
		/// <param name="text">Text</param>
		/// <param name="comment">Comment</param>
		XElement CreateInvalidAction(string text, string comment);
	}

	/// <summary>
	/// Exposes action services to I/L/C/F/BRIVOBEX editors.
	/// </summary>
	public interface IGraphActionInfoProvider
	{
		/// <summary>
		/// Checks whether the target type fulfills the "weakest value range" rule relative to the source type,
		/// which says that the target type must always represent values that the source type does not itself,
		/// in order to guarantee explicit conversion safety.
		/// If this check yields true then an explicit type conversion from source type to target type is always safe.
		/// Examples:  "DInt" and LReal are upcast valid, whereas "DInt" and "Int" are upcast invalid.
		/// </summary>
		/// <param name="fromType">Type from which to convert.</param>
		/// <param name="toType">Type to convert to.</param>
		bool IsImplicitConvertible(TypeClass fromType, TypeClass toType);

		/// <summary>
		/// Defines an allowed type conversion that does not use explicit calls in I/F.
		/// </summary>
		/// <param name="fromType">Type from which to convert.</param>
		/// <param name="toType">Type to convert to.</param>
		bool IsExplicitConvertible(TypeClass fromType, TypeClass toType);
	}

	/// <summary>
	/// Action list editor is the interface to the xml and the text registry.
	/// </summary>
	public interface IGraphActionListEditor
	{
		/// <summary>
		/// Gets count of all actions.
		/// </summary>
		int CountActionsWithoutAddNew { get; }

		/// <summary>
		/// Gets action for operand uid.
		/// </summary>
		/// <param name="operandUid">Uid to get the action for.</param>
		/// <returns>Action.</returns>
		XElement GetAction(int operandUid);

		/// <summary>
		/// Returns the first uid of the action.
		/// </summary>
		/// <param name="action">Action to get the first uid for.</param>
		int GetFirstUidOfAction(XElement action);

		/// <summary>
		/// Creates a new action factory.
		/// </summary>
		/// <param name="templateAction">Useage for the hidden add new action.</param>
		/// <returns>Factory object.</returns>
		IGraphActionFactory CreateActionFactory(XElement templateAction);

		/// <summary>
		/// Gets call data like call operand and instance operand of the instruction call.
		/// </summary>
		/// <param name="action">Action xml.</param>
		CallData GetCallData(XElement action);

		/// <summary>
		/// Replace a operand by reference id and uid
		/// </summary>
		/// <param name="action">Action to repair.</param>
		/// <param name="operandIdx">Operand index to correct.</param>
		/// <param name="operandRefId">New reference id.</param>
		/// <param name="operandUId">New uid.</param>
		void ReplaceOperand(XElement action, int operandIdx, int operandRefId, int operandUId);

		/// <summary>
		/// Replace a operand by name.
		/// </summary>
		/// <param name="oldOperandXRef">Referce to repair.</param>
		/// <param name="newOperand">New name.</param>
		void ReplaceOperand(CrossRefLocation oldOperandXRef, string newOperand);

		/// <summary>
		/// Replaces an action with a new one, 
		/// or replaces 1 assignment by multiple ones in order to supports multiple assignments
		/// a:=b:=1;
		/// </summary>
		/// <param name="oldAction">Action to replace</param>
		/// <param name="newActions">New action to replace with</param>
		void ReplaceAction(XElement oldAction, IList<XElement> newActions);

		/// <summary>
		/// Gives a new uid
		/// </summary>
		int GetNewUId();

		/// <summary>
		/// Get list of all builtin calls contained in fbd network
		/// </summary>
		/// <returns>list of actions containing builtins</returns>
		IList<XElement> GetBuiltIns();

		/// <summary>
		/// Gets the builtin data from an action containing a builtin call.
		/// </summary>
		/// <param name="actionWithBuiltIn">Action containing a builtin call.</param>
		/// <returns>Data containing function and template parameters.</returns>
		BuiltinData GetBuiltinData(XElement actionWithBuiltIn);

		/// <summary>
		/// Substitutes all builtin calls contained in compile unit from xcall to the appropriate namedvalue-call of
		/// the plc runtime lib: e.g. "xcall" "dint" "real" becomes "convert_dint_to_real"
		/// NOTE: AC_PREFIX has to be stripped from builtin path before calling GetBuiltins!
		/// </summary>
		void FixAllBuiltIns();

		/// <summary>
		/// Corrects the instructionXmls from the IToolboxUtil so that the templates are known and the implementation is not set 
		/// </summary>
		/// <param name="forceSetImplementation">Overwrite the instruction.</param>
		/// <returns>Returns messages.</returns>
		IList<IGraphActionListEditorMessage> CorrectInstructionXmls(bool forceSetImplementation);

		/// <summary>
		/// In compile unit all complex data types used in operands of builtins are exchanged by their equivalent primitive types
		/// </summary>
		void ReparseConstants();

		/// <summary>
		/// Substitutes all builtin calls contained in current compile unit from xcall to 
		/// the appropriate namedvalue-call of the plc runtime lib.
		/// Creates uid(s) for temporaryBuiltInInstruction(s).
		/// </summary>
		void AddUIdToTemporaryBuiltInInstructions();

		/// <summary>
		/// Creates the persistent instruction for GetBlockName.
		/// </summary>
		void CreatePersistentInstructionForGetBlockName();

		/// <summary>
		/// Adds template la and implementation to every instruction that needs it.
		/// </summary>
		void AddTemplatesAndImplementationToInstruction();

		/// <summary>
		/// Checks the add new statement.
		/// </summary>
		/// <param name="repair">Repair it.</param>
		/// <returns>False if not okay.</returns>
		bool CheckAndRepairAddNewAction(bool repair);

		/// <summary>
		/// Substitutes empty or the defaults according
		/// IECPLT 37465 and 50134 Fl: Builtin without ident part is corrupt -> substitute
		/// </summary>
		/// <param name="repair">Repair it.</param>
		/// <returns>False if calls are missing.</returns>
		bool SubstituteCorruptOperands(bool repair);

		/// <summary>
		/// Substitutes builtins without matching callinfo.
		/// </summary>
		/// <param name="repair">Repair it.</param>
		/// <returns>False if calls are missing.</returns>
		bool SubstituteCorruptCallInfos(bool repair);

		/// <summary>
		/// Check builtins template parameters against newly determined template parameters and optionally repair them.
		/// Optional tracing callbacks.
		/// </summary>
		/// <param name="repair">Repair it.</param>
		/// <param name="logActionWithoutCallInfoCallback">The optional logging continuation to be called for an action without a call info.</param>
		/// <param name="logTemplateParametersDifferFromDeterminedCallback">The optional logging continuation to be called for template parameters that differ from the established ones.</param>
		/// <param name="logDeterminedTemplateParameterDiffersFromExistingCallback">The optional logging continuation to be called for a determined template parameter differing from the established one.</param>
		bool CheckBuiltInTemplateParameters(bool repair, Action logActionWithoutCallInfoCallback, Action<bool> logTemplateParametersDifferFromDeterminedCallback, Action<string, string> logDeterminedTemplateParameterDiffersFromExistingCallback);

		/// <summary>
		/// Checks for inconsistent template parameters.
		/// Template parameters in an instruction are inconsistent when they are exactly the same
		/// and one of the template parameters in the cluster was automatically determined from a formal parameter.
		/// Example: TF1.convert_x_to_y, TF2.convert_x_to_y (with TF1 = SINT, TF2 = USINT, y = USINT)
		/// </summary>
		bool CheckInconsistentTemplateParameters();

		/// <summary>
		/// Save.
		/// </summary>
		/// <param name="forceSave">The force save.</param>
		void Save(bool forceSave = false);
	}

	/// <summary>
	/// Describes correction to do in an instructionXml and error which occured
	/// </summary>
	public interface IGraphActionListEditorMessage
	{
		/// <summary>
		/// Gets uid.
		/// </summary>
		int UId { get; }

		/// <summary>
		/// Gets Message.
		/// </summary>
		MultilingualText Message { get; }

		/// <summary>
		/// Gets help id.
		/// </summary>
		int HelpId { get; }
	}

	/// <summary>
	/// Useful utilis.
	/// </summary>
	public interface IGraphActionXMLUtilities
	{
		/// <summary>
		/// Creates the xml containing the template parameter actions with their added templateparameter informations
		/// depending on string positions and body and body version
		/// </summary>
		/// <param name="operation">Operation of the builtin.</param>
		/// <param name="function">User or system function.</param>
		/// <param name="lhs">lhs of the builtin.</param>
		/// <param name="operand1">Operand of the builtin.</param>
		/// <param name="operand2">Second operand of the builtin.</param>
		/// <param name="compileUnit">Compile unit.</param>
	    string CreateTemplateParameterXMLFromBuiltIn(string operation, string function, IOperand lhs, IOperand operand1, IOperand operand2, ICompileUnit compileUnit);

		/// <summary>
		/// Split into keyword and types (opt.)
		/// </summary>
		/// <param name="keywordWithTypes">Keyword with opt. types appended.</param>
		/// <param name="keyword">Keyword without types.</param>
		/// <param name="templateTypes">Types of template parameters if appended.</param>
		void SplitKeyword(string keywordWithTypes, out string keyword, out TypeClass[] templateTypes);

		/// <summary>
		/// Check the graph action version to ensure compatibility.
		/// </summary>
		/// <param name="rootNode">Root node.</param>
		/// <param name="compileUnit">Compile unit.</param>
		bool CheckVersion(XmlElement rootNode, ICompileUnit compileUnit);

		/// <summary>
		/// Generate xml from tokens for a compile.
		/// </summary>
		/// <param name="xmlWriter">Xml writer.</param>
		/// <param name="compileUnit">Compile unit.</param>
		/// <param name="tokens">Tokens.</param>
		/// <param name="tokenTypes">Token types.</param>
		void GenerateXMLFromTokens(XmlWriter xmlWriter, ICompileUnit compileUnit, List<string> tokens, List<ActionTokenType> tokenTypes);
	}

#pragma warning restore 1591 // Missing XML comment warning
}
