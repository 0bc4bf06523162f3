/*
 * Defines the element and attribute names, the namespace, the version value and a template-value
 * enum of a net format as compile-time constants, grouped into Values, Attributes and Nodes. A
 * flat set of prefixed constants at the top repeats selected nested names by referring to them.
 * Each flat name therefore always carries the same text as its nested source and changes only when
 * that source changes.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings
{
    internal static class XmlStringsV14
    {
        // The names the V14 readers use for the attributes and nodes below.
        public const string AttributeDictId = Attributes.CommentId;
        /// <summary>
        /// Each alias is itself const, so its text is fixed at compile time and inlined into any
        /// code that uses it.
        /// </summary>
        public const string AttributeDictString = Attributes.CommentString;
        public const string AttributeDisableEno = Attributes.DisableENO;
        public const string AttributeDisplayName = Attributes.DisplayName;
        public const string AttributeGate = Attributes.Gate;
        public const string AttributeName = Attributes.Name;
        /// <summary>
        /// AttributeOpenBranch reads from Nodes.Openbranch, so it holds the same text as
        /// NodeOpenBranch.
        /// </summary>
        public const string AttributeOpenBranch = Nodes.Openbranch;
        public const string AttributeParaNum = Attributes.ParaNum;
        public const string AttributePinName = Attributes.PinName;
        public const string AttributeRefId = Attributes.RefId;
        public const string AttributeType = Attributes.Type;
        public const string AttributeUId = Attributes.UId;
        public const string AttributeValid = Attributes.Valid;
        /// <summary>
        /// Not every nested name has a flat alias; nodes such as CRef, LRef, Instance and CodeBlock
        /// must be used through Nodes directly.
        /// </summary>
        public const string NodeAbsoluteReference = Nodes.AbsoluteReference;
        public const string NodeAutomaticTyped = Nodes.AutomaticTyped;
        public const string NodeCConnection = Nodes.CCon;
        public const string NodeEquation = Nodes.Equation;
        public const string NodeNegated = Nodes.Negated;
        public const string NodeOConnection = Nodes.OCon;
        public const string NodeORef = Nodes.ORef;
        public const string NodeOpenBranch = Nodes.Openbranch;
        public const string NodePConnection = Nodes.PCon;
        public const string NodePart = Nodes.Part;
        public const string NodePowerrail = Nodes.Powerrail;
        public const string NodeTemplateValue = Nodes.TemplateValue;
        public const string NodeWire = Nodes.Wire;

        internal static class Values
        {
            /// <summary>
            /// XML namespaces are compared as exact text, so changing any character here means
            /// elements in documents written with the current value no longer match.
            /// </summary>
            public const string XmlNamespace = @"http://www.siemens.com/automation/2015/FunctionLadderDiagram";

            public static readonly Version Version_V14 = new Version(14, 0, 0, 2);
            /// <summary>
            /// undef is the first member and so has value 0, making it the default of any
            /// unassigned field of this enum; Type, Operation and Cardinality follow as 1, 2 and 3.
            /// </summary>
            public enum TemplateValueTypeDef
            {
                undef,
                Type,
                Operation,
                Cardinality
            }
        }   

        internal static class Attributes
        {
            //new attributes for v14:
            public const string DisableENO = "DisableENO"; //IL#1364401
            /// <summary>
            /// Unlike the V11 State constant, this one has no Obsolete attribute, so using it
            /// raises no warning.
            /// </summary>
            public const string State = "State"; //IL#1364401

            public const string CommentId = "DictId";
            public const string CommentString = "DictString";
            public const string Lang = "Lang";								//name of the language
            public const string Routed = "Routed";
            public const string UId = "UId";                                 //identification of connections and parts. In an FlgNet two parts or connection must not have the same UId.
            public const string Gate = "Gate";                              //identification of gates (might be zero see "White spots and UId")
            public const string ParaNum = "ParaNum";
            public const string PinName = "PinName";
            public const string DisplayName = "DisplayName";
            /// <summary>
            /// xmlns is the reserved XML attribute name for declaring the default namespace.
            /// </summary>
            public const string XmlNs = "xmlns";                            //the xml namespace (needed for the custom Schema in the XmlWriter)

            public const string Type = "Type";
            public const string EN = "EN";
            public const string ENO = "ENO"; //told ENO state of a fresh Part created in software
            public const string RefId = "RefId"; //identification of connections and parts
            public const string Start = "Start";
            public const string Valid = "Valid";
            public const string XPos = "XPos";
            public const string YPos = "YPos";
            /// <summary>
            /// Spelled Heigth in C# but writes Height.
            /// </summary>
            public const string Heigth = "Height";
            public const string Width = "Width";


            public const string Name = "Name"; // for operands which are Inputs/Outputs of the FC/FB/GLOBAL SECTION/XF/SFC

            // Pous V15:
            public const string IsAuto = "IsAuto";

            public const string Value = "Value";
            public const string Version = "Version";
        }
        internal static class Nodes
        {
            public const string AbsoluteReference = "AbsoluteReference";
            public const string CCon = "CCon";
            public const string CRef = "CRef";
            public const string LRef = "LRef";
            public const string ORef = "ORef";
            public const string Part = "Part";
            public const string PCon = "PCon";
            public const string Powerrail = "Powerrail";
            public const string Wire = "Wire";

            public const string AutomaticTyped = "AutomaticTyped";
            public const string FlgNet = "FlgNet";
            public const string Labels = "Labels";
            public const string Parts = "Parts";
            public const string Wires = "Wires";
            public const string Negated = "Negated";
            public const string Instance = "Instance";

            public const string CodeBlock = "CodeBlock";
            public const string TemplateValue = "TemplateValue";
            public const string Openbranch = "Openbranch";
            public const string Equation = "Equation";
            public const string OCon = "OCon";

        }
    }
}
