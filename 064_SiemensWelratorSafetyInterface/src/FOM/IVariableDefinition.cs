/*
 * Describes one variable of a block interface: its section, name, operand type, comment, array
 * bounds, multi-instance and SFB details, parent compile-interface member and settings.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the definition of a variable in a block interface.
    /// </summary>
    public interface IVariableDefinition
    {
        Section Section { get; }

        string Name { get; }

        TypeClass OperandType { get; }

        IOfflineBlockBase MultiInstanceBlock { get; }

        MultiLanguageString CommentText { get; set; }

        bool HasCommentText { get; }

        bool HasParent { get; }

        ICompileInterfaceMember Parent { get; }

        bool IsMultiInstance { get; }

        bool IsSfbType { get; }

        string SfbType { get; }

        /// <summary>
        /// Section has no setter, so this method is the only member here that changes it.
        /// </summary>
        void ChangeSection(Section section);

        IEnumerable<ArrayBounds> ArrayBounds { get; }

        bool IsArray { get; }

        CreationParameters GetCreationParameters();

        /// <summary>
        /// VariableSettings is a flags enum, so one value can combine several settings.
        /// </summary>
        VariableSettings Settings { get; }
    }
}
