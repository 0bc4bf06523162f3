using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings
{
    /// <summary>
    /// Names for the legacy V12 net format; the values must match saved V12 files exactly.
    /// </summary>
    internal static class XmlStringsV12
    {
        internal static class Values
        {
            /// <summary>
            /// Version value that marks a document as the V12 format.
            /// </summary>
            public static readonly Version Version_V12 = new Version(12, 0, 0, 0);
        }

        internal static class Attributes
        {
            public const string Lang = "Lang";								//name of the language
            public const string Routed = "Routed";
            public const string UId = "UId";                                 //identification of connections and parts. In an FlgNet two parts or connection must not have the same UId.
            public const string Gate = "Gate";                              //identification of gates (might be zero see "White spots and UId")
            /// <summary>
            /// Still declared so files that carry Card can be parsed.
            /// </summary>
            public const string Card = "Card";                              //identification of connections and parts  (no longer used in any section of FLD)
            public const string SrcType = "SrcType";
            public const string DestType = "DestType";
            public const string Type = "Type";

            public const string Layer = "Layer";
            public const string EN = "EN";
            public const string ENO = "ENO"; //told ENO state of a fresh Part created in software

            //V 16
            public const string DisableENO = "DisableENO";

            public const string DisplayString = "DisplayString";
            public const string RefId = "RefId"; //identification of connections and parts
            public const string PinName = "PinName";
            public const string ParaNum = "ParaNum";
            public const string DisplayName = "DisplayName";
            public const string XPos = "XPos";
            public const string YPos = "YPos";
            public const string ZOrder = "ZOrder";
            /// <summary>
            /// The constant name is misspelt but the written string is "Height".
            /// </summary>
            public const string Heigth = "Height";
            public const string Width = "Width";
            public const string Start = "Start";
            /// <summary>
            /// Not marked obsolete in this format, unlike V11 and the tree formats.
            /// </summary>
            public const string State = "State";
            public const string Valid = "Valid";
            public const string Index = "Index";
            public const string Value = "Value";
            public const string Required = "Mandatory";
            public const string Collapsed = "Collapsed";
            public const string Equation = "Equation";
            /// <summary>
            /// This is the net format version; tree versions are counted separately and the two
            /// must not be compared.
            /// </summary>
            public const string Version = "Version";	// Version of the FLD representation (Versions of Trees are another)
            public const string Name = "Name"; // for operands which are Inputs/Outputs of the FC/FB/GLOBAL SECTION/XF/SFC

            public const string CommentId = "DictId";
            public const string CommentString = "DictString";
            public const string CallType = "CallType";

            public const string IsAuto = "IsAuto";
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
            public const string Negated = "Negated";	//for negated part
            public const string Invisible = "Invisible";

            public const string Wire = "Wire";

            public const string ViewInfo = "ViewInfo";
            public const string Powerrail = "Powerrail";
            public const string PCon = "PCon";
            public const string OCon = "OCon";
            public const string CCon = "CCon";

            public const string Operations = "Operations";
            /// <summary>
            /// In V12, Cardinality, DataType and Conversion are elements, whereas in V11 Card and
            /// Conversion are attributes.
            /// </summary>
            public const string Cardinality = "Cardinality";
            public const string Operation = "Operation";
            public const string DataType = "DataType";

            public const string Conversion = "Conversion";
            public const string FLGAdditionalData = "FLGAdditionalData";
            public const string Comment = "Comment";

            public const string Connector = "Connector";

            public const string CollapsibleBox = "CollapsibleBox";

            public const string Equation = "Equation";

            public const string Openbranch = "Openbranch";
        }
    }
}
