using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{
	/// <summary>
	/// string constants used to serialize trees.
	/// </summary>
	internal static class DebugInfoTreeXMLStrings
	{
		/// <summary>
		/// Values shared with TreeXMLStrings; they must stay equal so debug trees and normal trees
		/// read the same way.
		/// </summary>
		internal static class Values
		{
			/// <summary>
			/// Written where no identifier applies; readers treat it as "no id".
			/// </summary>
			public const string Id0 = "0"; // no valid identifier (see IL# 122170)
			public const string True = "true";
            public static readonly Version Version_V11 = new Version(11, 0, 3, 1);
        }

		internal static class Attributes
		{
			/// <summary>
			/// Lower-case "lang", as in TreeXMLStrings.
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
			public const string CommentId = "DictId";
			public const string CommentString = "DictString";
			public const string Layer = "Layer";
			/// <summary>
			/// Kept only so older files with this attribute can be recognised; it must not be
			/// written.
			/// </summary>
			[Obsolete("The state of an operand must not be stored in the net xml anymore (undo/redo issues).")]
			public const string State = "State";
			public const string EN = "EN";
			public const string ENO = "ENO"; //ENO state of a fresh Part created in software
			public const string En = "En"; //ENO state read from XML file (IL# 1364401) 
			public const string Eno = "Eno"; //ENO state read from XML file (IL# 1364401) 
			/// <summary>
			/// OperandId and GateId both map to "RefId".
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
			/// The constant name is misspelt but the written string is "Height".
			/// </summary>
			public const string Heigth = "Height";
			public const string Width = "Width";
			public const string WireKey = "WireKey";
			public const string Start = "Start";
			public const string Valid = "Valid";
			public const string IdentType = "IdentType";
			public const string InsType = "InsType";
			public const string Index = "Index";
			public const string Value = "Value";
			public const string Visible = "Visible";
			public const string Required = "Mandatory";
			public const string Collapsed = "Collapsed";
			public const string Equation = "Equation";
			public const string EquationValid = "EquationValid";
			public const string Version = "Version";	// Version of the FLD representation
			public const string Conversion = "Conversion";
			public const string Content = "Content";
			// Additionally saved only for debug purposes - old XML files don't have them
			public const string KnownFldUIds = "KnownFldUIds";
			/// <summary>
			/// Older files lack these attributes, so reading must tolerate their absence and use a
			/// default.
			/// </summary>
			public const string KnownAwlUIds = "KnownAwlUIds";
			public const string PartDIValidForKop = "PartDIValidForKop";
			public const string WireDIValidForKop = "WireDIValidForKop";
			public const string IsOrDependent = "IsOrDependent";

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
			/// Debug-tree element names with no counterpart in TreeXMLStrings.
			/// </summary>
			public const string DIOne = "DIOne";
			public const string DITwo = "DITwo";
			public const string DI = "DI";
			/// <summary>
			/// Root element of a debug tree.
			/// </summary>
			public const string Tree = "Tree";		// root node

			public const string Labels = "Labels";
			public const string Parts = "Parts";
			public const string Wires = "Wires";

			public const string ORef = "ORef"; //for style - part
			public const string Part = "Part";

			public const string CRef = "CRef";	//for type - part
			public const string LRef = "LRef";	//for label - part
			public const string Neg = "Neg";	//for negated part 
			public const string Negated = "Negated";	//for negated part

			public const string Node = "Node";		//for the debug information
			public const string Root = "Root";		//for the debug information
			public const string Roots = "Roots";	//for the debug information
			public const string Sons = "Sons";		//for the debug information
			/// <summary>
			/// In this format Ident is an element; in TreeXMLStrings it is an attribute.
			/// </summary>
			public const string Ident = "Ident";	//for the debug information
			public const string Invisible = "Invisible";	// for invisible parts

			public const string UnresolvedWires = "UnresolvedWires";
			public const string UnresolvedWire = "UnresolvedWire";

			public const string Wire = "Wire";

			public const string ViewInfo = "ViewInfo";	// (used during coloring)
			public const string Powerrail = "Powerrail"; // (used during coloring)
			public const string PCon = "PCon";
			public const string OCon = "OCon";
			public const string CCon = "CCon";

			public const string Bullet = "Bullet";		// for bullets
			public const string Bails = "Bails";
			public const string Bail = "Bail";
			public const string Corner = "Corner";

			public const string Openbranch = "Openbranch";

			public const string FLGAdditionalData = "FLGAdditionalData";
			public const string Comment = "Comment";

			public const string TypeCheckType = "TypeCheckType";
			public const string Connector = "Connector";

			public const string CollapsibleBox = "CollapsibleBox";
            
            // >= V11:
			public const string Template = "Template";
			/// <summary>
			/// Template, Equation and the operation elements are present only in files of version
			/// V11 or later.
			/// </summary>
			public const string Equation = "Equation";
			public const string Operations = "Operations";
			public const string Operation = "Operation";
			
		}
    }
}
