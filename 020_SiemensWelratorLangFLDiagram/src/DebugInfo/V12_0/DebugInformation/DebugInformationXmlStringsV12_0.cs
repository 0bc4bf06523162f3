/*
 * Holds the element, attribute and value names used in the version-specific debug information XML,
 * so that reader and writer code such as OperandSoftwareTypeV12_0 refers to the same text. The
 * static constructor builds VersionWrapper once, before the class is first used, from the same
 * three leading numbers that xmlValueVersionString spells out. Changing the text of any constant
 * changes the XML format, so documents written with the old text would no longer be matched by
 * code using the new one.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    internal static class DebugInformationXmlStringsV12_0
    {
        /// <summary>
        /// The private setter means only the static constructor assigns it, so all callers share
        /// one instance.
        /// </summary>
        public static XmlVersionWrapper VersionWrapper { get; private set; }
        static DebugInformationXmlStringsV12_0()
        {
            // These numbers match the first three parts of xmlValueVersionString.
            VersionWrapper = new XmlVersionWrapper(13, 0, 1);
        }
        /// <summary>
        /// Attribute names follow; the C# name and the written text can differ, for example
        /// xmlAttributeLanguage writes "Lang" and xmlAttributeParameterNumber writes "ParamNum",
        /// and only the text appears in the XML.
        /// </summary>
        public const string xmlAttributeActualParameterNumber = "ActualParameterNumber";
        public const string xmlAttributeAddressBit = "AddressBit";
        public const string xmlAttributeAddressByte = "AddressByte";
        public const string xmlAttributeBitSize = "BitSize";
        public const string xmlAttributeBreakPointLocation = "BreakPointLocation";
        public const string xmlAttributeCallParaCount = "CallParaCount";
        public const string xmlAttributeChildKey = "ChildKey";
        public const string xmlAttributeCompilerGenerationNumber = "CompilerGenerationNumber";
        /// <summary>
        /// The same text "CopyIn" is also used as an element name by xmlNodeCopyIn; XML keeps
        /// attribute and element names apart, so they do not clash, and the same holds for CopyOut,
        /// CopyInSAC, CopyOutSAC and LookAt.
        /// </summary>
        public const string xmlAttributeCopyIn = "CopyIn";
        public const string xmlAttributeCopyInRefId = "CopyInRefId";
        public const string xmlAttributeCopyInRefId2 = "CopyInRefId2";
        public const string xmlAttributeCopyInSAC = "CopyInSAC";
        public const string xmlAttributeCopyOut = "CopyOut";
        public const string xmlAttributeCopyOutRefId = "CopyOutRefId";
        public const string xmlAttributeCopyOutSAC = "CopyOutSAC";
        public const string xmlAttributeDebugAction = "DebugAction";
        public const string xmlAttributeFlags = "Flags";
        public const string xmlAttributeFormalParameterNumber = "FormalParameterNumber";
        public const string xmlAttributeFormat = "Format";
        public const string xmlAttributeFormatFlags = "FormatFlags";
        public const string xmlAttributeFormatSize = "FormatSize";
        public const string xmlAttributeFrom = "From";
        public const string xmlAttributeKey = "Key";
        public const string xmlAttributeLanguage = "Lang";
        public const string xmlAttributeLength = "Length";
        public const string xmlAttributeLookAt = "LookAt";
        public const string xmlAttributeMC7Length = "MC7Length";
        public const string xmlAttributeName = "Name";
        public const string xmlAttributeNumber = "Number";
        public const string xmlAttributeOperandIndex = "OperandIndex";
        public const string xmlAttributeOperandType = "OperandType";
        public const string xmlAttributeOperandUId = "OperandUId";
        public const string xmlAttributeOperation = "Operation";
        public const string xmlAttributeParameterNumber = "ParamNum";
        public const string xmlAttributeRange = "Range";
        public const string xmlAttributeRefId = "RefId";
        public const string xmlAttributeRLO = "RLO";
        public const string xmlAttributeSAC = "SAC";
        public const string xmlAttributeStatementCondition = "StatementCondition";
        public const string xmlAttributeStatementIndex = "StatementIndex";
        public const string xmlAttributeStatementUId = "StatementUId";
        public const string xmlAttributeTargetSystem = "TargetSystem";
        public const string xmlAttributeTimeStamp = "TimeStamp";
        public const string xmlAttributeTo = "To";
        public const string xmlAttributeType = "Type";
        public const string xmlAttributeTypeName = "TypeName";
        public const string xmlAttributeUId = "UId";
        public const string xmlAttributeUseLookAtKeys = "UseLookAtKeys";
        public const string xmlAttributeValue = "Value";
        public const string xmlAttributeVersion = "Version";
        public const string xmlAttributeWidth = "Width";

        /// <summary>
        /// Element names follow, matched against XmlReader.Name and passed to WriteStartElement;
        /// OperandSoftwareTypeV12_0 uses xmlNodeOperandSoftwareType this way, and
        /// xmlNodeChildDebugInformation writes the short form "ChildDI".
        /// </summary>
        public const string xmlNodeBreakPointInfo = "BreakPointInfo";
        public const string xmlNodeCallInfo = "CallInfo";
        public const string xmlNodeChild = "Child";
        public const string xmlNodeChildDebugInformation = "ChildDI";
        public const string xmlNodeCopyIn = "CopyIn";
        public const string xmlNodeCopyInOutAddress = "CopyInOutAddress";
        public const string xmlNodeCopyInSAC = "CopyInSAC";
        public const string xmlNodeCopyOut = "CopyOut";
        public const string xmlNodeCopyOutSAC = "CopyOutSAC";
        public const string xmlNodeElementTag = "DIElement";
        public const string xmlNodeFormatInfo = "FormatInfo";
        public const string xmlNodeIdent = "Ident";
        public const string xmlNodeImplicitConvertInfo = "ImplicitConvertInfo";
        public const string xmlNodeLookAt = "LookAt";
        public const string xmlNodeMemoryInfo = "MemoryInfo";
        public const string xmlNodeOperandParam = "OperandParam";
        public const string xmlNodeOperandSoftwareType = "OperandSoftwareType";
        public const string xmlNodeOriginalCallParameterInfo = "OriginalCallParameterInfo";
        public const string xmlNodeParam = "Param";
        public const string xmlNodeRecalcInfo = "RecalcInfo";
        public const string xmlNodeRefAddress = "RefAddress";
        public const string xmlNodeRootTag = "DebugInfo";
        public const string xmlNodeSACInfo = "SACInfo";
        public const string xmlNodeTemplateParameter = "TemplateParameter";

        /// <summary>
        /// These are values that go inside attributes, not names of elements or attributes.
        /// </summary>
        public const string xmlValueCall = "Call";
        public const string xmlValueCallExecute = "CallExecute";
        public const string xmlValueCallFrameClear = "CallFrameClear";
        public const string xmlValueNextStatementAfterCallExecute = "NextStatementAfterCallExecute";
        /// <summary>
        /// Four-part version text whose first three numbers are also given to VersionWrapper; a
        /// version change needs both updated.
        /// </summary>
        public const string xmlValueVersionString = "13.0.1.0";
    }
}
