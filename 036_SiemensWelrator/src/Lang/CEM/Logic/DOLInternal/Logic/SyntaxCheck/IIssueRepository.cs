using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.SyntaxCheck
{
    /// <summary>
    /// Each value names the kind of syntax issue a check can raise; the trailing comments list the
    /// requirement cases each kind covers.
    /// </summary>
    public enum SyntaxIssueType
    {
        Token,              // F_CAU06_133_19_RW_0.mod - F_CAU06_133_19_RW_5.mod, F_CAU06_120_125_8_0.mod - F_CAU06_120_125_8_4.mod, F_CAU06_120_125_4 - F_CAU06_120_125_7
        Ident,              // F_CAU06_120_125_6, F_CAU06_120_125_6_0, F_CAU06_133_19_RW_0_0 - F_CAU06_133_19_RW_0_2, F_CAU06_133_19_RW_5_0 - F_CAU06_133_19_RW_5_2
        ImplicitConvert,    // F_CAU06_120_125_5, F_CAU06_120_125_5_0.mod - F_CAU06_120_125_5_3.mod, F_CAU06_133_19_RW_5_2, F_CAU06_133_19_RW_5_2.mod
        Type,               // F_CAU06_120_125_9 - F_CAU06_120_125_9_3, F_CAU06_133_19_CT_0 - F_CAU06_133_19_CT_1.mod
        ReadWrite,          // F_CAU06_133_19_RW_0 - F_CAU06_133_19_RW_4.mod, F_CAU06_133_19_RW_5 - F_CAU06_133_19_RW_5.mod, F_CAU06_120_125_7_0.mod - F_CAU06_120_125_7_4.mod
        Intersections,      // F_CAU06_133_19_CT_3 - F_CAU06_133_19_CT_55.mod only WriteNotAllowed, WriteRequired
        FunctionIsNotSet,   // F_CAU09_257.mod
        FunctionDataTypeIsNotSet, // F_CAU09_251.mod
        PinWithoutOperand   // F_CAU09_225_0.mod - F_CAU09_225_2.mod
    }

    /// <summary>
    /// Flags values are powers of two, so one state can carry several severities at once; None is
    /// zero and means no issue.
    /// </summary>
    [Flags]
    public enum SyntaxIssueState
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 4,
    }

    /// <summary>
    /// Kept current through UpdateAndReturnElementsWithChangedIssues; Clear drops all stored
    /// issues.
    /// </summary>
    public interface IIssueRepository
    {
        void Clear();

        /// <summary>
        /// When elementDetail is null the query applies to the model element as a whole rather than
        /// to one detail of it.
        /// </summary>
        bool HasErrors(ICemModelId modelId, ModelElementDetail? elementDetail = null);
        bool HasIssues(ICemModelId modelId, ModelElementDetail? elementDetail = null);

        /// <summary>
        /// The overloads share the same model id and optional detail, so the same element key reads
        /// its issues, its combined state, and its error and issue flags.
        /// </summary>
        IReadOnlyList<SyntaxIssue> GetIssues(ICemModelId modelId, ModelElementDetail? elementDetail = null);
        SyntaxIssueState GetIssueState(ICemModelId modelId, ModelElementDetail? elementDetail = null);

        /// <summary>Updates the internal issue repository based on the <paramref name="checkResults"/>.</summary>
        /// <returns>The model ids of element where the <see cref="SyntaxIssue"/> data has changed.</returns>
        IReadOnlyCollection<ICemModelId> UpdateAndReturnElementsWithChangedIssues(IReadOnlyList<CheckResult> checkResults);
    }
}
