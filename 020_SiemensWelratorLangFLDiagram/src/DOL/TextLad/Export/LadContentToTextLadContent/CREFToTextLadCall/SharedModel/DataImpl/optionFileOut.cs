/*
 * Defines the data objects of a block-call export step: builders that are filled through exchange
 * interfaces and then read through data and output interfaces, plus small immutable records that
 * the builders collect. InstructionPartUserBlockCallConverter is the central builder. Its scalar
 * Add methods overwrite one property each, and its list Add methods ask a factory for a record and
 * append it. Purge then drops its lists and instance reference. ReferenceUserBlockConverter is a
 * smaller builder with only two settable values, and the remaining classes are constructor-only
 * records whose values never change after creation.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.SharedModel.DataImpl
{
	/// <summary>
	/// Immutable pair of a validity flag and an equation string; both are stored exactly as passed,
	/// with no checks, so a null or empty equation is kept unchanged.
	/// </summary>
	internal class EquationData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IEquationData
	{
		public bool Valid { get; }

		public string EquationOfPart { get; }

		public EquationData(bool valid, string equationOfPart)
		{
			Valid = valid;
			EquationOfPart = equationOfPart;
		}
	}

	/// <summary>
	/// One object acts as both writer and reader: producers fill it through the explicitly
	/// implemented Add methods, which are reachable only through an exchange-interface reference,
	/// and consumers read the public properties through the data or output interfaces. Every Add
	/// method shown returns true. Scalar adders replace the earlier value on a repeat call, while
	/// list adders append without any duplicate check, so call order is kept in the lists.
	/// </summary>
	internal class InstructionPartUserBlockCallConverter : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IInstructionPartUserBlockCallData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IPartUserBlockCallData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IPartUserBlockCallBaseData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IPurgeDataTextLad, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory.IFldElement<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IInstructionPartUserBlockCallData>, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.IInstructionCallPartUserBlockCallOutputData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.IPartUserBlockCallBaseOutputData
	{
		// Set once in the constructor and never replaced; only the five list-building Add methods
		// use it, so the scalar setters work regardless of what it holds.
		private readonly global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IUserBlockCallConverterFactory m_UserBlockCallConverterFactory;

		// The scalar properties below can be written only by the matching Add methods. Until their
		// adder is called they hold the type default (0, false or null), and Purge leaves them as
		// they are.
		public int UId { get; private set; }

		public string Gate { get; private set; }

		public bool DisableEno { get; private set; }

		public int CommentId { get; private set; }

		// The five lists start empty in the constructor, so reading them before any Add gives an
		// empty list, not null; after Purge they are null.
		public global::System.Collections.Generic.IList<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateCardinalityData> TemplateCardinalities { get; private set; }

		public global::System.Collections.Generic.IList<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateOperationData> TemplateOperations { get; private set; }

		public global::System.Collections.Generic.IList<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateTypeData> TemplateTypes { get; private set; }

		public global::System.Collections.Generic.IList<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IEquationData> Equations { get; private set; }

		public global::System.Collections.Generic.IList<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.INegationData> Negations { get; private set; }

		public int InstructionIdentRefId { get; private set; }

		public bool IsEnPinDisplayed { get; private set; }

		public bool IsEnoPinDisplayed { get; private set; }

		// Null until AddInstanceReference is called, and null again after Purge.
		public global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeCallTypeReferenceUserBlockConverter InstanceReference { get; private set; }

		// Exchange and Access both return this, so the writer view and the reader view are the
		// same instance; anything written through Exchange is visible at once through Access.
		global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory.IFldElement<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IInstructionPartUserBlockCallData>.Exchange => this;

		global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IInstructionPartUserBlockCallData global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory.IFldElement<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IInstructionPartUserBlockCallData>.Access => this;

		public InstructionPartUserBlockCallConverter(global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IUserBlockCallConverterFactory userBlockCallConverterFactory)
		{
			// The lists are created here so that the list adders can append without null checks;
			// this is the only place they are created, so Purge cannot be undone on this instance.
			TemplateCardinalities = new global::System.Collections.Generic.List<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateCardinalityData>();
			TemplateOperations = new global::System.Collections.Generic.List<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateOperationData>();
			TemplateTypes = new global::System.Collections.Generic.List<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateTypeData>();
			Equations = new global::System.Collections.Generic.List<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IEquationData>();
			Negations = new global::System.Collections.Generic.List<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.INegationData>();
			// Stored after the lists are created; the order has no effect because nothing in the
			// constructor calls the factory.
			m_UserBlockCallConverterFactory = userBlockCallConverterFactory;
		}

		// Overwrites any earlier UId; a second call with a different value replaces the first.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddUid(int uid)
		{
			UId = uid;
			return true;
		}

		// The gate string is stored as given, including null.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddGate(string gate)
		{
			Gate = gate;
			return true;
		}

		// Stores only the DisableEno value; it is independent of the En and Eno display flags set
		// by AddEn and AddEno.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddDisableEno(bool disableEno)
		{
			DisableEno = disableEno;
			return true;
		}

		// Stores only the comment's integer id, not any comment text; a later call replaces it.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddComment(int commentId)
		{
			CommentId = commentId;
			return true;
		}

		// Delegates creation of the entry to the factory and appends the result. Two calls with
		// the same variable name give two entries, in call order. It must run before Purge,
		// because Purge sets the list to null.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddTemplateCardinality(string variableName, int cardinality)
		{
			global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateCardinalityData templateCardinality = m_UserBlockCallConverterFactory.CreateTemplateCardinality(variableName, cardinality);
			TemplateCardinalities.Add(templateCardinality);
			return true;
		}

		// Same pattern as AddTemplateCardinality: the factory builds the entry from the name and
		// operation string, and it is appended in call order.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddTemplateOperation(string variableName, string operation)
		{
			global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateOperationData templateOperation = m_UserBlockCallConverterFactory.CreateTemplateOperation(variableName, operation);
			TemplateOperations.Add(templateOperation);
			return true;
		}

		// The type argument and the isAuto flag go unchanged to the factory, and the entry the
		// factory builds is appended to TemplateTypes.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddTemplateType(string variableName, global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType ost, bool isAuto)
		{
			global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateTypeData templateType = m_UserBlockCallConverterFactory.CreateTemplateType(variableName, ost, isAuto);
			TemplateTypes.Add(templateType);
			return true;
		}

		// The validity flag and equation text are passed unchanged to the factory; invalid
		// equations are appended too, so readers must check Valid themselves.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddEquation(bool valid, string equation)
		{
			global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IEquationData e = m_UserBlockCallConverterFactory.CreateEquation(valid, equation);
			Equations.Add(e);
			return true;
		}

		// Records a negation by pin name only; several negations, even for the same pin, are kept
		// as separate entries.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangePartUserBlockCallConverter.AddNegationForConnection(string pinName)
		{
			global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.INegationData negation = m_UserBlockCallConverterFactory.CreateNegation(pinName);
			Negations.Add(negation);
			return true;
		}

		// Replaces any earlier reference id; the default is 0 until this is called.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter.AddInstructionIdentRefId(int refId)
		{
			InstructionIdentRefId = refId;
			return true;
		}

		// Only records whether the En pin is shown; nothing else in the object depends on it.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter.AddEn(bool isEnPinDisplayed)
		{
			IsEnPinDisplayed = isEnPinDisplayed;
			return true;
		}

		// Only records whether the Eno pin is shown, separate from DisableEno.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter.AddEno(bool isEnoPinDisplayed)
		{
			IsEnoPinDisplayed = isEnoPinDisplayed;
			return true;
		}

		// Each call creates a fresh CallTypeReferenceUserBlockConverter, so an earlier reference
		// and everything written into it is dropped. The new object is returned for the caller to
		// fill, and the same object is then seen through InstanceReference.
		global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeCallTypeReferenceUserBlockConverter global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeInstructionPartUserBlockCallConverter.AddInstanceReference()
		{
			// Unlike the list adders, this does not use the factory; the concrete converter type
			// is created directly.
			InstanceReference = new global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.CallTypeReferenceUserBlockConverter();
			return InstanceReference;
		}

		// Releases the collected lists and the instance reference while keeping UId, Gate, the
		// flags and the ids. After this, any list adder would append to a null list, so all list
		// Add calls have to come first; AddInstanceReference still works and sets a new reference.
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IPurgeDataTextLad.Purge()
		{
			// The six assignments do not depend on one another, so their order does not matter.
			Equations = null;
			InstanceReference = null;
			Negations = null;
			TemplateCardinalities = null;
			TemplateOperations = null;
			TemplateTypes = null;
			return true;
		}
	}

	/// <summary>
	/// Immutable record holding one pin name for a negation; the name is stored exactly as passed.
	/// </summary>
	internal class NegationData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.INegationData
	{
		public string PinName { get; }

		public NegationData(string pinName)
		{
			PinName = pinName;
		}
	}

	/// <summary>
	/// Immutable connection record. The constructor takes commentId, pinName, uId and the flag in
	/// that order, which differs from the order the properties are declared in, so positional calls
	/// must follow the constructor's order.
	/// </summary>
	internal class PartConnectionData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IPartConnectionData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IConnectionBaseData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.IPartConnectionOutputData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.IConnectionBaseOutputData
	{
		public string PinName { get; }

		public int UId { get; }

		public int CommentId { get; }

		public bool IsCallPartParameterConnectionData { get; }

		/// <summary>
		/// No argument is checked; a null pin name or a zero id is stored as is.
		/// </summary>
		public PartConnectionData(int commentId, string pinName, int uId, bool isCallPartParameterConnectionData)
		{
			CommentId = commentId;
			PinName = pinName;
			UId = uId;
			IsCallPartParameterConnectionData = isCallPartParameterConnectionData;
		}
	}

	/// <summary>
	/// Connection record carrying only an id, with no pin name or comment, unlike
	/// PartConnectionData.
	/// </summary>
	internal class ReferenceConnectionData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IConnectionBaseData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.IConnectionBaseOutputData
	{
		public int UId { get; }

		public ReferenceConnectionData(int uId)
		{
			UId = uId;
		}
	}

	/// <summary>
	/// Builder with no explicit constructor, so UId is 0 and TextLadOperand is null until their
	/// adders run. Exchange and Access both return this, the same single-instance pattern used by
	/// InstructionPartUserBlockCallConverter.
	/// </summary>
	internal class ReferenceUserBlockConverter : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IReferenceUserBlockData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeReferenceUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory.IFldElement<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeReferenceUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IReferenceUserBlockData>, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.IReferenceUserBlockCallOutputData
	{
		public int UId { get; private set; }

		public string TextLadOperand { get; private set; }

		global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeReferenceUserBlockCallConverter global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory.IFldElement<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeReferenceUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IReferenceUserBlockData>.Exchange => this;

		global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IReferenceUserBlockData global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory.IFldElement<global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeReferenceUserBlockCallConverter, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IReferenceUserBlockData>.Access => this;

		/// <summary>
		/// Replaces any earlier id and always returns true.
		/// </summary>
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeReferenceUserBlockCallConverter.AddUid(int uid)
		{
			UId = uid;
			return true;
		}

		/// <summary>
		/// Stores the operand string unchanged, and a later call replaces it.
		/// </summary>
		bool global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeReferenceUserBlockCallConverter.AddTextLadOperand(string textLadOperand)
		{
			TextLadOperand = textLadOperand;
			return true;
		}
	}

	/// <summary>
	/// Immutable pairing of a template variable name with an integer cardinality; the value is not
	/// range-checked, so zero or negative numbers are kept.
	/// </summary>
	internal class TemplateCardinalityData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateCardinalityData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateBaseData
	{
		public string VariableName { get; }

		public int Cardinality { get; }

		public TemplateCardinalityData(string variableName, int cardinality)
		{
			VariableName = variableName;
			Cardinality = cardinality;
		}
	}

	/// <summary>
	/// Immutable pairing of a template variable name with an operation string; neither value is
	/// checked.
	/// </summary>
	internal class TemplateOperationData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateOperationData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateBaseData
	{
		public string VariableName { get; }

		public string Operation { get; }

		public TemplateOperationData(string variableName, string operation)
		{
			VariableName = variableName;
			Operation = operation;
		}
	}

	/// <summary>
	/// Immutable record of a template variable name, its type object and the isAuto flag, all
	/// stored as passed.
	/// </summary>
	internal class TemplateTypeData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateTypeData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITemplateBaseData
	{
		public string VariableName { get; }

		public global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType SplSwType { get; }

		public bool IsAuto { get; }

		public TemplateTypeData(string variableName, global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType splSwType, bool isAuto)
		{
			VariableName = variableName;
			SplSwType = splSwType;
			IsAuto = isAuto;
		}
	}

	/// <summary>
	/// Immutable call-part connection that is identified either by a parameter kind or by a
	/// parameter name. The two constructors keep the pair consistent: a name-based instance always
	/// has Kind set to ParameterKind.Name.
	/// </summary>
	internal class TextLadCallPartConnectionData : global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.ITextLadCallPartConnectionData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface.IConnectionBaseData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.ITextLadCallPartConnectionOutputData, global::Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface.IConnectionBaseOutputData
	{
		public int UId { get; }

		public ParameterDirection Direction { get; }

		public ParameterKind Kind { get; }

		public string Name { get; }

		/// <summary>
		/// Kind-based form: Name is set to string.Empty rather than left null, so readers can
		/// compare Name without a null check.
		/// </summary>
		public TextLadCallPartConnectionData(ParameterKind kind, ParameterDirection direction, int uId)
		{
			UId = uId;
			Direction = direction;
			Kind = kind;
			Name = string.Empty;
		}

		/// <summary>
		/// Name-based form: Kind is forced to ParameterKind.Name, so the name is the only thing
		/// that identifies the parameter.
		/// </summary>
		public TextLadCallPartConnectionData(string name, ParameterDirection direction, int uId)
		{
			UId = uId;
			Direction = direction;
			Kind = ParameterKind.Name;
			Name = name;
		}
	}
}
