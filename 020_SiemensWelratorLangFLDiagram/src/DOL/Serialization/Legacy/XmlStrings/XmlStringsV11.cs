/*
 * Holds the XML element and attribute names of a net format, and its version value, as
 * compile-time constants grouped into Values, Attributes and Nodes. Several C# names differ from
 * the text they stand for, and some names share one text. Code that reads or writes the format
 * must therefore be matched by the string value, not by the constant's name.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings
{
    internal static class XmlStringsV11
    {
        internal static class Values
        {
            public static readonly Version Version_V11 = new Version(11, 0, 3, 1);
        }

        internal static class Attributes
        {
            public const string DisableENO = "DisableENO"; //IL#1364401
            /// <summary>
            /// Still usable, but any reference to it raises obsolete warning CS0618 at compile
            /// time; the text it writes is unchanged.
            /// </summary>
            [Obsolete("The state of an operand must not be stored in the net xml anymore (undo/redo issues).")]
            public const string State = "State"; //IL#1364401
            public const string Lang = "Lang";								//name of the language
            public const string Routed = "Routed";
            public const string UId = "UId";								//identification of connections and parts
            public const string Gate = "Gate";								//identification of connections and parts
            public const string Card = "Card";								//identification of connections and parts
            public const string SrcType = "SrcType";
            public const string DestType = "DestType";
            public const string Type = "Type";
            /// <summary>
            /// CommentId and CommentString write DictId and DictString, not their own names.
            /// </summary>
            public const string CommentId = "DictId";
            public const string CommentString = "DictString";

            public const string Layer = "Layer";
            public const string EN = "EN";
            public const string ENO = "ENO"; //ENO state of a fresh Part created in software
            /// <summary>
            /// En and Eno differ from EN and ENO only by letter case; XML names are case sensitive,
            /// so these are four distinct attributes.
            /// </summary>
            public const string En = "En"; //ENO state read from XML file (IL# 1364401) 
            public const string Eno = "Eno"; //ENO state read from XML file (IL# 1364401) 
            /// <summary>
            /// OperandId, GateId and RefId all hold the same text, so they are one attribute name
            /// in the XML; changing one value alone would split them apart.
            /// </summary>
            public const string OperandId = "RefId"; //identification of connections and parts
            public const string CallType = "CallType";
            public const string GateId = "RefId"; //identification of connections and parts
            public const string PinName = "PinName";
            public const string ParaNum = "ParaNum";
            public const string DisplayString = "DisplayString";
            public const string DisplayName = "DisplayName";
            public const string DevAid = "DevAid";
            public const string XPos = "XPos";
            public const string YPos = "YPos";
            public const string ZOrder = "ZOrder";
            /// <summary>
            /// The constant is spelled Heigth but writes Height.
            /// </summary>
            public const string Heigth = "Height";
            public const string Width = "Width";
            public const string Start = "Start";
            public const string Valid = "Valid";
            public const string Index = "Index";
            public const string Value = "Value";
            /// <summary>
            /// Required maps to the text Mandatory.
            /// </summary>
            public const string Required = "Mandatory";
            public const string RefId = "RefId";
            public const string Collapsed = "Collapsed";
            /// <summary>
            /// Equation is also defined under Nodes with the same text, once as an attribute name
            /// and once as an element name.
            /// </summary>
            public const string Equation = "Equation";
            public const string EquationValid = "EquationValid";
            public const string Version = "Version";	// Version of the FLD representation
            public const string Conversion = "Conversion";
            public const string Content = "Content";

            public const string Name = "Name"; // for operands which are Inputs/Outputs of the FC/FB/GLOBAL SECTION/XF/SFC

            public const string IntValue = "IntValue";
            public const string StringValue = "StringValue";
        }

        internal static class Nodes
        {
            public const string FlgNet = "FlgNet";					// (used as root node)
            public const string Labels = "Labels";
            public const string Parts = "Parts";
            public const string Wires = "Wires";

            public const string ORef = "ORef"; //for style - part
            public const string Part = "Part";

            public const string CRef = "CRef";	//for type - part
            public const string LRef = "LRef";	//for label - part
            public const string Neg = "Neg";	//for negated part 
            public const string Negated = "Negated";	//for negated part
            public const string Invisible = "Invisible";

            public const string Wire = "Wire";

            public const string ViewInfo = "ViewInfo";
            public const string Powerrail = "Powerrail";
            public const string PCon = "PCon";
            public const string OCon = "OCon";
            public const string CCon = "CCon";

            /// <summary>
            /// String here is the same type as string; the alias choice has no effect on the value.
            /// </summary>
            public const String Bullet = "Bullet";		// for bullets
            public const String Corner = "Corner";

            public const string Openbranch = "Openbranch";
            public const string FLGAdditionalData = "FLGAdditionalData";
            public const string Comment = "Comment";

            public const string TypeCheckType = "TypeCheckType";
            public const string Connector = "Connector";

            public const string CollapsibleBox = "CollapsibleBox";

            public const string Template = "Template";
            public const string Equation = "Equation";

#pragma warning disable 618
            public const string Operations = "Operations";
            public const string Operation = "Operation";
#pragma warning restore
        }
    }
}
