/*
 * Defines the FLG net XML element and attribute names as string constants. V12 holds the base
 * spelling of each name; the outer Nodes and Attributes classes mostly alias those constants and
 * add names that V12 lacks. Because the aliases are const references, editing a V12 value also
 * changes its outer alias. No logic runs here: the classes only hold text.
 */
namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    /// <summary>
    /// The class itself is public, but every nested class is internal, so only code in this
    /// assembly can use these names.
    /// </summary>
    public static class XmlStrings
    {
        /// <summary>
        /// Base table of names. Outer entries such as Attributes.Lang are defined as
        /// V12.Attributes.Lang, so a change here moves both; entries without an alias stay
        /// reachable only through V12.
        /// </summary>
        internal static class V12
        {
            /// <summary>
            /// Element names. Cardinality and DataType have no entry in the outer Nodes class, so
            /// code must go through V12.Nodes to name those two elements.
            /// </summary>
            internal static class Nodes
            {
                public const string FlgNet                  = "FlgNet";
                public const string Labels                  = "Labels";
                public const string Parts                   = "Parts";
                public const string Wires                   = "Wires";
                public const string ORef                    = "ORef";
                public const string Part                    = "Part";
                public const string CRef                    = "CRef";
                public const string LRef                    = "LRef";
                public const string Negated                 = "Negated";
                public const string Invisible               = "Invisible";
                public const string Wire                    = "Wire";
                public const string ViewInfo                = "ViewInfo";
                public const string Powerrail               = "Powerrail";
                public const string PCon                    = "PCon";
                public const string OCon                    = "OCon";                              
                public const string CCon                    = "CCon";
                /// <summary>
                /// Same text as V12.Attributes.Equation, so "Equation" is both an element and an
                /// attribute name; the outer Nodes.Equation and Attributes.Equation keep that
                /// pairing because both alias these.
                /// </summary>
                public const string Equation                = "Equation";
                public const string Operations              = "Operations";
                public const string Operation               = "Operation";
                public const string Cardinality             = "Cardinality";
                public const string DataType                = "DataType";
                /// <summary>
                /// Outer Attributes.Conversion takes its value from here rather than from
                /// V12.Attributes, which has no Conversion entry.
                /// </summary>
                public const string Conversion              = "Conversion";
                public const string FLGAdditionalData       = "FLGAdditionalData";
                public const string Comment                 = "Comment";
                public const string Connector               = "Connector";
                public const string CollapsibleBox          = "CollapsibleBox";
                public const string Openbranch              = "Openbranch";
            }
            /// <summary>
            /// Attribute names. DisableENO and IsAuto have no outer alias, and RefId reaches the
            /// outer class only under the names OperandId and GateId. Several identifiers differ
            /// from their text, as the entries below show.
            /// </summary>
            internal static class Attributes
            {
                public const string Lang                    = "Lang";
                public const string Routed                  = "Routed";
                public const string UId                     = "UId";
                public const string Gate                    = "Gate";
                public const string Card                    = "Card";
                public const string SrcType                 = "SrcType";
                public const string DestType                = "DestType";
                public const string Type                    = "Type";
                public const string Layer                   = "Layer";
                public const string EN                      = "EN";
                public const string ENO                     = "ENO";
                public const string DisableENO              = "DisableENO";
                public const string RefId                   = "RefId";
                public const string PinName                 = "PinName";
                public const string ParaNum                 = "ParaNum";
                public const string DisplayName             = "DisplayName";
                public const string XPos                    = "XPos";
                public const string YPos                    = "YPos";
                public const string ZOrder                  = "ZOrder";
                /// <summary>
                /// The identifier is spelled Heigth while its value is "Height"; callers must use
                /// the identifier as spelled to get that attribute.
                /// </summary>
                public const string Heigth                  = "Height";
                public const string Width                   = "Width";
                public const string Start                   = "Start";
                public const string Valid                   = "Valid";
                public const string Index                   = "Index";
                public const string Value                   = "Value";
                /// <summary>
                /// The identifier Required maps to the text "Mandatory", so this constant never
                /// produces an attribute called Required.
                /// </summary>
                public const string Required                = "Mandatory";
                public const string Collapsed               = "Collapsed";
                // In the v13 equation can stay valid while in invalid state
                public const string Equation                = "Equation";
                public const string Version                 = "Version";
                public const string Name                    = "Name";
                /// <summary>
                /// CommentId writes "DictId" and CommentString writes "DictString"; the outer
                /// CommentId and CommentString aliases carry these same values.
                /// </summary>
                public const string CommentId               = "DictId";
                public const string CommentString           = "DictString";
                public const string CallType                = "CallType";
                public const string IsAuto                  = "IsAuto";
            }
        }

		/// <summary>
		/// Current element names. Most entries alias V12.Nodes; Neg, Bullet, Corner, TypeCheckType
		/// and Template are defined only here, each with text equal to its identifier.
		/// </summary>
		internal static class Nodes
        {
            public const string FlgNet                  = V12.Nodes.FlgNet;
            public const string Labels                  = V12.Nodes.Labels;
            public const string Parts                   = V12.Nodes.Parts;
            public const string Wires                   = V12.Nodes.Wires;
            public const string ORef                    = V12.Nodes.ORef;
            public const string Part                    = V12.Nodes.Part;
            public const string CRef                    = V12.Nodes.CRef;
            public const string LRef                    = V12.Nodes.LRef;
            /// <summary>
            /// Distinct from Negated below: "Neg" and "Negated" are separate element names, and XML
            /// name matching is exact.
            /// </summary>
            public const string Neg                     = "Neg";
            public const string Negated                 = V12.Nodes.Negated;
            public const string Invisible               = V12.Nodes.Invisible;
            public const string Wire                    = V12.Nodes.Wire;
            public const string ViewInfo                = V12.Nodes.ViewInfo;
            public const string Powerrail               = V12.Nodes.Powerrail;
            public const string PCon                    = V12.Nodes.PCon;
            public const string OCon                    = V12.Nodes.OCon;                              
            public const string CCon                    = V12.Nodes.CCon;
            public const string Bullet                  = "Bullet";
            public const string Corner                  = "Corner";
            public const string Openbranch              = V12.Nodes.Openbranch;
            public const string FLGAdditionalData       = V12.Nodes.FLGAdditionalData;
            public const string Comment                 = V12.Nodes.Comment;
            public const string TypeCheckType           = "TypeCheckType";
            public const string Connector               = V12.Nodes.Connector;
            public const string CollapsibleBox          = V12.Nodes.CollapsibleBox;
            public const string Template                = "Template";
            // Provided for the Convert element:
            public const string Equation                = V12.Nodes.Equation;
            public const string Operations              = V12.Nodes.Operations;
            public const string Operation               = V12.Nodes.Operation;
        }

        /// <summary>
        /// Current attribute names. Besides V12 aliases it adds State, En, Eno, DisplayString,
        /// DevAid, EquationValid, Content, IntValue and StringValue, each with text equal to its
        /// identifier.
        /// </summary>
        internal static class Attributes
        {
            public const string Lang                    = V12.Attributes.Lang;
            public const string Routed                  = V12.Attributes.Routed;
            public const string UId                     = V12.Attributes.UId;
            public const string Gate                    = V12.Attributes.Gate;
            public const string Card                    = V12.Attributes.Card;
            public const string SrcType                 = V12.Attributes.SrcType;
            public const string DestType                = V12.Attributes.DestType;
            public const string Type                    = V12.Attributes.Type;
            public const string CommentId               = V12.Attributes.CommentId;
            public const string CommentString           = V12.Attributes.CommentString;
            public const string Layer                   = V12.Attributes.Layer;
            /// <summary>
            /// The Obsolete attribute here carries only a message, so any use of State compiles
            /// with a warning rather than an error.
            /// </summary>
            [System.Obsolete("The state of an operand must not be stored in the net xml anymore (undo/redo issues).")]
            public const string State                   = "State";
            public const string EN                      = V12.Attributes.EN;
            public const string ENO                     = V12.Attributes.ENO;
            /// <summary>
            /// XML names are case-sensitive, so "En" and "Eno" are attributes distinct from "EN"
            /// and "ENO" above; swapping one pair for the other changes which attribute is written
            /// or matched.
            /// </summary>
            public const string En                      = "En";
            public const string Eno                     = "Eno";
            /// <summary>
            /// OperandId and GateId both resolve through V12.Attributes.RefId to "RefId", so the
            /// two identifiers name the same attribute text and cannot be told apart in the XML by
            /// name.
            /// </summary>
            public const string OperandId               = V12.Attributes.RefId;
            public const string CallType                = V12.Attributes.CallType;
            public const string GateId                  = V12.Attributes.RefId;
            public const string PinName                 = V12.Attributes.PinName;
            public const string ParaNum                 = V12.Attributes.ParaNum;
            public const string DisplayString           = "DisplayString";
            public const string DisplayName             = V12.Attributes.DisplayName;
            public const string DevAid                  = "DevAid";
            public const string XPos                    = V12.Attributes.XPos;
            public const string YPos                    = V12.Attributes.YPos;
            public const string ZOrder                  = V12.Attributes.ZOrder;
            /// <summary>
            /// Resolves through V12.Attributes.Heigth to "Height", keeping the identifier spelling
            /// of the base table.
            /// </summary>
            public const string Heigth                  = V12.Attributes.Heigth;
            public const string Width                   = V12.Attributes.Width;
            public const string Start                   = V12.Attributes.Start;
            public const string Valid                   = V12.Attributes.Valid;
            public const string Index                   = V12.Attributes.Index;
            public const string Value                   = V12.Attributes.Value;
            public const string Required                = V12.Attributes.Required;
            public const string Collapsed               = V12.Attributes.Collapsed;
            // In the v13 equation can stay valid while in invalid state
            public const string Equation                = V12.Attributes.Equation;
            /// <summary>
            /// Separate attribute "EquationValid", distinct from both "Valid" and the "Equation"
            /// attribute; it has no V12 counterpart.
            /// </summary>
            public const string EquationValid           = "EquationValid";
            public const string Version                 = V12.Attributes.Version;
            /// <summary>
            /// The value comes from V12.Nodes.Conversion, so the text "Conversion" names an element
            /// in V12 and an attribute here.
            /// </summary>
            public const string Conversion              = V12.Nodes.Conversion;
            public const string Content                 = "Content";
            public const string Name                    = V12.Attributes.Name;
            public const string IntValue                = "IntValue";
            public const string StringValue             = "StringValue";
        }
    }
}
