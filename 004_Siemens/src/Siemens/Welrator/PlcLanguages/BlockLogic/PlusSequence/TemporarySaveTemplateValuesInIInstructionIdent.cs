using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    /// <summary>
    /// Writes the template values of a statement-list call (data types, cardinalities, operations and the
    /// compiler) into the usage of its instruction at the call's location for as long as the object lives;
    /// Dispose writes back the values and the compiler the usage had before. Without a usage at that location
    /// nothing is written.
    /// </summary>
    internal sealed class TemporarySaveTemplateValuesInIInstructionIdent : IDisposable
    {
        private readonly IInstruction m_Instruction;
        private readonly int m_NetId;
        private readonly int m_UId;
        private readonly IList<TemplateValue> m_SavedTemplateValues;
        private readonly string m_SavedCompiler;

        public TemporarySaveTemplateValuesInIInstructionIdent(IInstruction instruction, int netId, int uId, ICompileUnit compileUnit,
            IDictionary<string, ISplSwType> templateType, IDictionary<string, int> templateCardinality,
            IDictionary<string, string> templateOperation, string templateCompiler)
            : this(instruction, netId, uId, (type, name) =>
            {
                switch (type)
                {
                    case TemplateType.Type:
                        return templateType != null && templateType.TryGetValue(name, out var swType) ? swType?.Name : null;
                    case TemplateType.Cardinality:
                        return templateCardinality != null && templateCardinality.TryGetValue(name, out var cardinality) ? cardinality.ToString() : null;
                    case TemplateType.Operation:
                        return templateOperation != null && templateOperation.TryGetValue(name, out var operation) ? operation : null;
                    default:
                        return null;
                }
            }, templateCompiler)
        {
        }

        /// <summary>
        /// A LAD/FBD part: each template value is the one its part attributes hold by kind and name.
        /// </summary>
        public TemporarySaveTemplateValuesInIInstructionIdent(IInstruction instruction, int netId, int uId, ICompileUnit compileUnit,
            IFLDPartAttributes partAttributes, string templateCompiler)
            : this(instruction, netId, uId, partAttributes.GetTemplateValue, templateCompiler)
        {
        }

        private TemporarySaveTemplateValuesInIInstructionIdent(IInstruction instruction, int netId, int uId,
            Func<TemplateType, string, string> getTemplateValue, string templateCompiler)
        {
            IInstructionUsage usage = instruction?.GetInstructionUsageForLocation(netId, uId);
            if (usage == null)
            {
                return;
            }
            m_Instruction = instruction;
            m_NetId = netId;
            m_UId = uId;
            m_SavedTemplateValues = usage.TemplateValueHandler.GetTemplateValues();
            m_SavedCompiler = usage.PrivateCompilerSelector.GetPrivateCompilerSelector();

            IList<TemplateValue> templateValues = instruction.BuildTemplateValueList(getTemplateValue);
            instruction.SetTemplateValueCompilerSelectorAndImplementation(netId, uId, templateValues, templateCompiler);
        }

        public void Dispose()
        {
            if (m_Instruction != null)
            {
                m_Instruction.SetTemplateValueCompilerSelectorAndImplementation(m_NetId, m_UId, m_SavedTemplateValues, m_SavedCompiler, sortTemplateValueList: false);
            }
        }
    }
}
