using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	/// <summary>
	/// defines the base type of an FLGraphicEditor gate (compatible with FLDiagram-Library
	/// </summary>
	[PublicUse]
	public enum BaseType
	{
		/// <summary>just marking here that for the developer himself a gate type evaluation miss  - no application use</summary>
		Undefined,
		
		/// <summary>operand gate</summary>
   		Operand,
   		
		/// <summary>branch wire</summary>
   		BranchWire,
   		
		/// <summary>or wire</summary>
   		OrWire,
   		
		/// <summary>connect</summary>
   		Connect,
   		
		/// <summary>negated connect</summary>
   		NegConnect,
   		
		/// <summary>coil</summary>
   		Coil,
   		
		/// <summary> LADContact </summary>
   		LADContact,
   		
		/// <summary>LADNegContact</summary>
   		LADNegContact,
   		
		/// <summary>Compare</summary>
   		Compare,
   		
		/// <summary>LADNegation</summary>
   		LADNegation,
   		
		/// <summary>Trigger</summary>
   		Trigger,
   		
		/// <summary>Label</summary>
   		Label,
   		
		/// <summary>StateBit</summary>
   		StateBit,
   		
		/// <summary>NegStateBit</summary>
   		NegStateBit,
   		
		/// <summary>Calculate</summary>
		Calculate,
		
		/// <summary>Function</summary>
		Function,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Call = 17,
		EnoCoil = 18,
		GenericNetworkLabelControl = 19,
		// The kinds the safety editors' connection rules and syntax checks (055) tell apart (values of their own).
		Gate = 20,
		FBBox = 21,
		BT_JUMP = 22,
		BT_LABEL = 23,
		BT_JUMPLABEL = 24,
   		
   	};
}
