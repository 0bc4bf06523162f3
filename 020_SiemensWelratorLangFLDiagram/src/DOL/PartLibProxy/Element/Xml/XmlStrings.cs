/*
 * Holds the fixed strings of an XML format: attribute names, element names and version values.
 * Each group sits in its own nested static class, so a use reads as XmlStrings.Nodes.Parameter or
 * XmlStrings.Attributes.ParameterName. Every member is const, so each use is replaced by the
 * literal when compiled. Changing a value therefore changes it at every use at once.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml
{
    internal static class XmlStrings
    {
        #region Attributes

        /// <summary>
        /// Attribute names. Flags and Command have the same text as members of Nodes, so one word
        /// can name both an element and an attribute. The nested class tells which one a use means,
        /// not the text.
        /// </summary>
        internal static class Attributes
        {
            public const string Version = "Version";
            public const string Name = "Name";
            public const string TypeGuid = "TypeGuid";
            public const string VersionGuid = "VerisonGuid";
            public const string Min = "Min";
            public const string Max = "Max";
            public const string Pos = "Pos";
            public const string Type = "Type";
            public const string Comment = "Comment";
            public const string Flags = "Flags";
            public const string Section = "Section";
            public const string TemplateType = "TemplateType";
            public const string TemplateCardinality = "TemplateCardinality";
            public const string TemplateOperation = "TemplateOperation";
            public const string PinDirection = "PinDirection";
            public const string Cardinality = "Cardinality";
            public const string FragmentType = "FragmentType";
            public const string ParameterName = "ParameterName";
            public const string MethodName = "MethodName";
            public const string GateType = "GateType";
            public const string FamilyType = "FamilyType";
            public const string Command = "Command";
            public const string NegatedCommand = "NegatedCommand";
            public const string InstructionName = "InstructionName";
            public const string InternalGateName = "InternalGateName";
            /// <summary>
            /// xmlns is the attribute name that the XML Namespaces standard reserves for declaring
            /// a default namespace.
            /// </summary>
            public const string XmlNs = "xmlns";
            public const string PinName = "PinName";
            public const string PinNumber = "PinNumber";
            public const string XRefAccessKind = "XRefAccessKind";
        }

        #endregion

        #region Nodes

        /// <summary>
        /// Element names, several of them in plural and singular pairs such as Parameters and
        /// Parameter, Commands and Command, or FLDInternalGates and FLDInternalGate.
        /// </summary>
        internal static class Nodes
        {
            public const string PartElements = "PartElements";
            public const string PartElement = "PartElement";
            public const string FLDInternalFamilies = "FLDInternalFamilies";
            public const string FLDInternalFamily = "FLDInternalFamily";
            public const string GenericInterface = "GenericInterface";
            public const string TemplateVariables = "TemplateVariables";
            public const string TemplateVariable = "TemplateVariable";
            public const string Parameters = "Parameters";
            public const string Parameter = "Parameter";
            public const string PlcArray = "PlcArray";
            public const string Target = "Target";
            public const string CodeGenerations = "CodeGenerations";
            public const string CodeGeneration = "CodeGeneration";
            public const string FLDInternalGates = "FLDInternalGates";
            public const string FLDInternalGate = "FLDInternalGate";
            public const string Commands = "Commands";
            public const string Command = "Command";
            public const string InstructionMapping = "InstructionMapping";
            public const string ParameterMappings = "ParameterMappings";
            public const string GateOnlyParameter = "GateOnlyParameter";
            public const string ParameterMapped = "ParameterMapped";
            public const string Flags = "Flags";
            public const string Languages = "Languages";
            public const string GateClassName = "GateClassName";
            public const string HardcodedLineInPin = "HardcodedLineInPin";
            public const string HardcodedLineOutPin = "HardcodedLineOutPin";
            public const string PlusCompileOutPin = "PlusCompileOutPin";
            public const string PlusCompilePin = "PlusCompilePin";
        }

        #endregion

        #region Values

        /// <summary>
        /// Version strings are written as V plus major.minor. Each one is named after an element in
        /// Nodes. For example, the FLDInternalGate value is V1.3 while FLDInternalGates stays at
        /// V1.0, so the plural and the singular element carry separate versions.
        /// </summary>
        internal static class Values
        {
            public const string Version_FLDInternalGates = "V1.0";
            public const string Version_FLDInternalGate = "V1.3";
            public const string Version_FLDInternalFamilies = "V1.0";
            public const string Version_FLDInternalFamilie = "V1.1";
            public const string Version_PartElement = "V1.0";
        }

        #endregion
    }
}
