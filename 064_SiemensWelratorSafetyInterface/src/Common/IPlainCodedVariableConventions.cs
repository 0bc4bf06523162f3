/*
 * Declares the naming and typing rules that pair plain variables with coded ones. These cover name
 * conversion in both directions with array flags, coded correction names, VKE variable names per
 * operand type and node, coded operand types and sections, and implicit conversion checks. It also
 * covers searches of compile interface members for the coded or plain partner of a given member.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.Implementation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.CrossReference;
using Siemens.Welrator.Safety.Interface.Neutral;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.Common
{
    internal interface IPlainCodedVariableConventions
    {
        /// <summary>
        /// Both flags are optional and default to false, so a one-argument call treats the name as
        /// a non-array.
        /// </summary>
        string GetPlainVariableName(string codedVariableName, bool isArray = false, bool useCodedVariableNameAsDefault = false);
        string GetCodedVariableName(string plainVariableName, bool isArray = false);
        string GetCodedCorrectionVariableName(string plainVariableName);
        string GetCodedCorrectionVariableNameFromCodedName(string codedVariableName);
        string GetVkeVariableName(TypeClass operandType, IFNode fNode, string vkeAppendix);
        bool PlainOperandTypeDefined(TypeClass plainOperandType);
        TypeClass GetCodedOperandType(TypeClass plainOperandType);
        ICompileInterfaceMember GetPrefixedCodedCompileInterfaceMember(IEnumerable<ICompileInterfaceMember> compileInterfaceMembers, string codedMemberNameWithoutPrefix);
        Section SectionForVke { get; }
        Section GetCodedSection(TypeClass operandType, Section section, ICompileInterface codedInterface);
        bool IsCodedVariable(string variable);
        bool IsImplicitConvertAllowed(TypeClass srcType, TypeClass destType);
        /// <summary>
        /// Both Try methods search the given members and report a match through the out parameter,
        /// with the bool telling whether one was found.
        /// </summary>
        bool TryGetCodedDataMember(IEnumerable<ICompileInterfaceMember> searchMembers,
	        ICompileInterfaceMember plainMemberToSearch, out ICompileInterfaceMember foundCodedMember);
        bool TryGetPlainDataMemberWithHungarianNotation(IEnumerable<ICompileInterfaceMember> searchMembers,
	        ICompileInterfaceMember codedMemberToSearch, out ICompileInterfaceMember foundPlainMember);
    }
}
