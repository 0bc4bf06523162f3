/*
 * Changes the type of a multi- or parameter instance when the template parameter of a counter or
 * timer instruction changes. TryChangeMultiOrParameterInstanceType reads the instance's interface
 * member and asks TryGetNewTypeName for the new name. That method uses IInstructionTypeHelper to
 * check whether the instruction takes a template parameter at all. For old type names of the form
 * IEC_...COUNTER and IEC_...TIMER, the nested handlers rebuild the name from the parameter; other
 * names fall back to the instruction name joined to the parameter. The member's type name is
 * written only when it differs and the member allows the change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal class TemplateParameterHelper : ITemplateParameterHelper
    {
        private readonly IInstructionTypeHelper m_InstructionTypeHelper;

        private TemplateParameterHelper(IInstructionTypeHelper instructionTypeHelper)
        {
            m_InstructionTypeHelper = instructionTypeHelper;
        }

        internal static ITemplateParameterHelper Create(IInstructionTypeHelper instructionTypeHelper) =>
            new TemplateParameterHelper(instructionTypeHelper);

        /// <summary>
        /// Returns true only when the member's type name was actually replaced. Each of the
        /// following gives false: a null instruction or instance, a null or empty parameter, a null
        /// member, a reference type, an unknown parameter, an instruction without a template
        /// parameter, an unchanged name, or a type name the member does not allow to change.
        /// </summary>
        bool ITemplateParameterHelper.TryChangeMultiOrParameterInstanceType(
            IInstruction instruction, IInterfaceAccess multiOrParameterInstance, string newTemplateParameter)
        {
            if (instruction == null ||
                multiOrParameterInstance == null ||
                newTemplateParameter.IsNullOrEmpty())
            {
                return false;
            }

            IMember member = multiOrParameterInstance.GetMember();
            if (member != null)
            {
                // Members typed as references are never retyped.
                if (member.TypeData.IsReference)
                {
                    return false; // Not possible
                }

                // If the computed name equals the current one, nothing is written and false is
                // returned.
                if (TryGetNewTypeName(newTemplateParameter, instruction, member.TypeName, out var newTypeName)
                    && member.TypeName != newTypeName
                    && member.IsChangeable(MemberProperty.eTypeName))
                {
                    member.TypeName = newTypeName;
                    return true;
                }
            }

            return false;
        }

        private bool TryGetNewTypeName(string newTemplateParameter, IInstruction instruction, string oldTypeName, out string newTypeName)
        {
            // A parameter equal to the name of TypeClass.eUnknown yields no new type name.
            if (newTemplateParameter == TypeClass.eUnknown.ToString())
            {
                return TryGetResult.Failure(out newTypeName);
            }

            string nameOfInstruction = instruction.Name;
            if (m_InstructionTypeHelper.IsInstructionWithTemplateParameter(nameOfInstruction))
            {
                // A fresh handler is built on each call from the member's old type name, and the
                // counter handler is tried before the timer handler.
                var iecCounterHandling = new IecCounterHandling(oldTypeName, m_InstructionTypeHelper);
                if (iecCounterHandling.IsRelevant(nameOfInstruction))
                {
                    return TryGetResult.Success(iecCounterHandling.GetNewTypeName(newTemplateParameter), out newTypeName);
                }

                var iecTimerHandling = new IecTimerHandling(oldTypeName, m_InstructionTypeHelper);
                if (iecTimerHandling.IsRelevant(nameOfInstruction))
                {
                    return TryGetResult.Success(iecTimerHandling.GetNewTypeName(newTemplateParameter), out newTypeName);
                }

                // Fallback when the old type name is not an IEC counter or timer name for this
                // instruction: instruction TON, old type TON_TIME and parameter LTime give
                // TON_LTIME.
                newTypeName = nameOfInstruction + "_" + newTemplateParameter.ToUpper(CultureInfo.InvariantCulture);
                return true;
            }

            return TryGetResult.Failure(out newTypeName);
        }

        /// <summary>
        /// Base for the counter and timer handlers. Each handler supplies the suffix of its IEC
        /// type names, the instructions it serves, and the suffix that accepted template parameters
        /// end with.
        /// </summary>
        internal abstract class AbstractIecTypesHandling
        {
            private const string c_IecConstant = "IEC_";

            private readonly string m_OldTypeName;

            protected abstract string GetIdentifierAccordingToInstruction();
            protected abstract IList<string> GetListOfRelevantInstructions();
            protected abstract string GetRepeatingPartOfTemplateParameter();

            protected AbstractIecTypesHandling(string oldTypeName)
            {
                m_OldTypeName = oldTypeName;
            }

            /// <summary>
            /// The old name must start with IEC_, end with the handler's identifier, and the
            /// instruction must be in the handler's list. For CTU with IEC_COUNTER, cutting IEC_
            /// leaves COUNTER, cutting COUNTER leaves an empty rest, and the check passes.
            /// </summary>
            public bool IsRelevant(string instructionName)
            {
                if (TryCutFromStart(c_IecConstant, m_OldTypeName, out string oldTypeNameSnippetWithoutIecConstant)
                    && TryCutFromEnd(GetIdentifierAccordingToInstruction(), oldTypeNameSnippetWithoutIecConstant, out _)
                    && IsRelevantForTheInstruction(instructionName))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Upper-cases the parameter, drops the repeating suffix and wraps what is left. For a
            /// counter, Dint becomes DINT, then D, then IEC_DCOUNTER, and Int gives IEC_COUNTER. A
            /// parameter without the suffix, such as Real for a counter, gives an empty string,
            /// which TryGetNewTypeName still passes on as a success.
            /// </summary>
            public string GetNewTypeName(string newTemplateParameter)
            {
                string newTypeNameEndingWithRepeatingPartOfTemplateParameter =
                    newTemplateParameter.ToUpperInvariant();
                if (TryCutFromEnd(GetRepeatingPartOfTemplateParameter(),
                    newTypeNameEndingWithRepeatingPartOfTemplateParameter,
                    out string newTypeNamePart))
                {
                    return c_IecConstant + newTypeNamePart + GetIdentifierAccordingToInstruction();
                }
                return string.Empty;
            }

            /// <summary>
            /// Fails on a null or empty source or target, or when the source does not end with the
            /// target; a target equal to the whole source succeeds with an empty result.
            /// </summary>
            private bool TryCutFromEnd(string targetString, string sourceString, out string resultString)
            {
                if (!sourceString.IsNullOrEmpty() &&
                    !targetString.IsNullOrEmpty() &&
                    targetString.Length <= sourceString.Length &&
                    sourceString.EndsWith(targetString))
                {
                    resultString = sourceString.Remove(sourceString.Length - targetString.Length, targetString.Length);
                    return true;
                }

                resultString = null;
                return false;
            }

            /// <summary>
            /// Start-side counterpart of TryCutFromEnd, with the same failure cases; IEC_TIMER cut
            /// by IEC_ leaves TIMER.
            /// </summary>
            private bool TryCutFromStart(string targetString, string sourceString, out string resultString)
            {
                if (!sourceString.IsNullOrEmpty() &&
                    !targetString.IsNullOrEmpty() &&
                    targetString.Length <= sourceString.Length &&
                    sourceString.StartsWith(targetString))
                {
                    resultString = sourceString.Remove(0, targetString.Length);
                    return true;
                }

                resultString = null;
                return false;
            }

            private bool IsRelevantForTheInstruction(string instructionName)
            {
                IList<string> relevantInstructions = GetListOfRelevantInstructions();
                return relevantInstructions.Contains(instructionName);
            }
        }

        internal class IecCounterHandling : AbstractIecTypesHandling
        {
            private readonly IInstructionTypeHelper m_InstructionTypeHelper;

            public IecCounterHandling(string oldTypeName, IInstructionTypeHelper instructionTypeHelper)
                : base(oldTypeName)
            {
                m_InstructionTypeHelper = instructionTypeHelper;
            }

            /// <summary>
            /// With "INT" as the repeating part, every accepted counter parameter must end in INT
            /// after upper-casing.
            /// </summary>
            protected override string GetIdentifierAccordingToInstruction() => "COUNTER";
            protected override IList<string> GetListOfRelevantInstructions() => m_InstructionTypeHelper.GetCounterInstructionNames();
            protected override string GetRepeatingPartOfTemplateParameter() => "INT";
        }

        internal class IecTimerHandling : AbstractIecTypesHandling
        {
            private readonly IInstructionTypeHelper m_InstructionTypeHelper;

            public IecTimerHandling(string oldTypeName, IInstructionTypeHelper instructionTypeHelper)
                : base(oldTypeName)
            {
                m_InstructionTypeHelper = instructionTypeHelper;
            }

            /// <summary>
            /// Timer example: parameter LTime becomes LTIME, loses TIME, and gives IEC_LTIMER.
            /// </summary>
            protected override string GetIdentifierAccordingToInstruction() => "TIMER";
            protected override IList<string> GetListOfRelevantInstructions() => m_InstructionTypeHelper.GetTimerInstructionNames();
            protected override string GetRepeatingPartOfTemplateParameter() => "TIME";
        }
    }
}
