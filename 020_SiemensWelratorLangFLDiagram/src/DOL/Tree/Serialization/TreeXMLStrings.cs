using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Serialization
{
	/// <summary>
	/// string constants used to serialize trees.
	/// </summary>
	internal static class TreeXMLStrings
	{
		/// <summary>
		/// These names and values are written to and read from saved tree files, so changing any
		/// string breaks loading of files already saved.
		/// </summary>
		internal static class Values
		{
			/// <summary>
			/// Written where no identifier applies; readers must treat this value as "no id" rather
			/// than as a real element.
			/// </summary>
			public const string Id0 = "0"; // no valid identifier (see IL# 122170)
			public const string True = "true";
			/// <summary>
			/// Files whose Version attribute is at least this value may contain the elements
			/// grouped below as V11 additions.
			/// </summary>
			public static readonly Version Version_V11 = new Version(11, 0, 3, 1);
        }

		internal static class Attributes
		{
			/// <summary>
			/// Lower-case here, unlike the capitalised "Lang" of the net formats, so each format
			/// must be read with its own constant.
			/// </summary>
			public const string Lang = "lang";		//name of the language
			public const string Routed = "Routed";
			
			public const string UId = "UId";		//identification of connections and parts
			public const string Gate = "Gate";		//identification of connections and parts
			public const string Card = "Card";		//identification of connections and parts

			public const string Src = "Src";
			public const string SrcType = "SrcType";
			public const string SCIdx = "SCIdx";
			public const string Dest = "Dest";
			public const string DestType = "DestType";
			public const string Type = "Type";
			/// <summary>
			/// The constant name and the written string differ; the file holds "DictId", not
			/// "CommentId".
			/// </summary>
			public const string CommentId = "DictId";
			public const string CommentString = "DictString";
			public const string Layer = "Layer";
			/// <summary>
			/// Kept only so older files that still carry this attribute can be recognised; new
			/// output must not write it.
			/// </summary>
			[Obsolete("The state of an operand must not be stored in the net xml anymore (undo/redo issues).")]
			public const string State = "State";
			public const string EN = "EN";
			public const string ENO = "ENO"; //ENO state of a fresh Part created in software
			/// <summary>
			/// Differs from EN only in case, and XML attribute names are case-sensitive, so En and
			/// EN are separate attributes.
			/// </summary>
			public const string En = "En"; //ENO state read from XML file (IL# 1364401) 
			public const string Eno = "Eno"; //ENO state read from XML file (IL# 1364401) 
			/// <summary>
			/// OperandId and GateId share the string "RefId", so one attribute serves both and the
			/// element it sits on decides the meaning.
			/// </summary>
			public const string OperandId = "RefId";
			public const string CallType = "CallType";
			public const string GateId = "RefId";
			public const string PinName = "PinName";
			public const string ParaNum = "ParaNum";
			public const string PartKey = "PartKey";
			public const string DisplayString = "DisplayString";
			public const string DisplayName = "DisplayName";
			public const string DevAid = "DevAid";
			public const string XPos = "XPos";
			public const string YPos = "YPos";
			public const string ZOrder = "ZOrder";
			/// <summary>
			/// The constant name is misspelt but the written string is "Height"; rename only the
			/// constant, never the value.
			/// </summary>
			public const string Heigth = "Height";
			public const string Width = "Width";
			public const string WireKey = "WireKey";
			public const string Start = "Start";
			public const string Valid = "Valid";
			public const string Ident = "Ident";
			public const string IdentType = "IdentType";
			public const string InsType = "InsType";
			public const string Index = "Index";
			public const string Value = "Value";
			public const string Visible = "Visible";
			/// <summary>
			/// The written name is "Mandatory", not "Required".
			/// </summary>
			public const string Required = "Mandatory";
			public const string Collapsed = "Collapsed";
			public const string Equation = "Equation";
			public const string EquationValid = "EquationValid";
			public const string Version = "Version";	// Version of the FLD representation
			public const string Conversion = "Conversion";
			public const string Content = "Content";
			public const string Name = "Name"; // for operands which are Inputs/Outputs of the FC/FB/GLOBAL SECTION/XF/SFC
			public const string Negated = "Negated";
			public const string NodeId = "NodeId";
			public const string IntValue = "IntValue";
			public const string StringValue = "StringValue";
		}

		internal static class Nodes
		{
			public const string DebugTree = "DebugTree";	//for debug info
			/// <summary>
			/// Root element of a tree document; a loader expecting FlgNet will not accept it.
			/// </summary>
			public const string Tree = "Tree";		// *ready (used as root node)

			public const string Labels = "Labels";	// *ready
			public const string Parts = "Parts";	// *ready
			public const string Wires = "Wires";	// *ready

			public const string ORef = "ORef"; //for style - part
			public const string Part = "Part";		// ready

			public const string CRef = "CRef";	//for type - part
			public const string LRef = "LRef";	//for label - part
			public const string Neg = "Neg";	//for negated part 
			/// <summary>
			/// Neg and Negated are separate element names, and both may appear in files.
			/// </summary>
			public const string Negated = "Negated";	//for negated part

			public const string Node = "Node";		//for the debug information
			public const string Root = "Root";		//for the debug information
			public const string Roots = "Roots";	//for the debug information
			public const string Sons = "Sons";		//for the debug information
			public const string Invisible = "Invisible";	// for invisible parts

			public const string UnresolvedWires = "UnresolvedWires";
			public const string UnresolvedWire = "UnresolvedWire";

			public const string Wire = "Wire";		// ready

			public const string ViewInfo = "ViewInfo";	// *ready (used during coloring)
			public const string Powerrail = "Powerrail"; // *ready (used during coloring)
			public const string PCon = "PCon";			// *ready
			public const string OCon = "OCon";			// *ready
			public const string CCon = "CCon";			// *ready

			public const string Bullet = "Bullet";		// for bullets
			public const string Bails = "Bails";
			public const string Bail = "Bail";
			public const string Corner = "Corner";

			public const string Openbranch = "Openbranch";	// *ready
			
			// >= V11:
			public const string FLGAdditionalData = "FLGAdditionalData";
			public const string Comment = "Comment";
			public const string TypeCheckType = "TypeCheckType";
			public const string Connector = "Connector";
			public const string CollapsibleBox = "CollapsibleBox";
			public const string Template = "Template";
			public const string Equation = "Equation";
            public const string Operations = "Operations";
			public const string Operation = "Operation";
        }
    }
}
