using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.SyntaxCheck
{
    /// <summary>
    /// Provides a repository to save and manage check issue.
    /// </summary>
    public interface IIssueRepository
    {
        /// <summary>
        /// Indicates that there is an error for the given model element/detail combination.
        /// </summary>
        /// <param name="modelId">The model id of the element to check issues for.</param>
        /// <param name="elementDetail">The element detail to check issues for.</param>
        bool HasErrors(ICemModelId modelId, ModelElementDetail? elementDetail = null);

        /// <summary>
        /// Indicates that there is an error or warning for the given model element/detail combination.
        /// </summary>
        /// <param name="modelId">The model id of the element to check issues for.</param>
        /// <param name="elementDetail">The element detail to check issues for.</param>
        bool HasIssues(ICemModelId modelId, ModelElementDetail? elementDetail = null);

        /// <summary>
        /// Returns all issues for the given model element/detail combination.
        /// </summary>
        /// <param name="modelId">The model id of the element to check issues for.</param>
        /// <param name="elementDetail">The element detail to check issues for.</param>
        IReadOnlyList<SyntaxIssue> GetIssues(ICemModelId modelId, ModelElementDetail? elementDetail = null);

        /// <summary>
        /// Returns the overall state of issues for the given model element/detail combination.
        /// </summary>
        /// <param name="modelId">The model id of the element to check issues for.</param>
        /// <param name="elementDetail">The element detail to check issues for.</param>
        SyntaxIssueState GetIssueState(ICemModelId modelId, ModelElementDetail? elementDetail = null);

        /// <summary>
        /// Updates the issue state and returns all updated elements.
        /// </summary>
        IReadOnlyCollection<ICemModelId> UpdateAndReturnElementsWithChangedIssues(IReadOnlyList<CheckResult> checkResults);

        /// <summary>
        /// Clears the Repository
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// Represents the state of a single issue in the issue repository.
    /// </summary>
    [Flags]
    public enum SyntaxIssueState
    {
        /// <summary>
        /// No issue.
        /// </summary>
        None = 0,
        /// <summary>
        /// Info issue.
        /// </summary>
        Info = 1,
        /// <summary>
        /// Warning issue. 
        /// </summary>
        Warning = 2,
        /// <summary>
        /// Error issue.
        /// </summary>
        Error = 4
    }

    /// <summary>
    /// Describes the type of a single issue added to the issue repository.
    /// </summary>
    public enum SyntaxIssueType
    {
        /// <summary>
        /// Issues caused by tokens.
        /// </summary>
        Token,
        /// <summary>
        /// Issues caused by idents.
        /// </summary>
        Ident,
        /// <summary>
        /// Issues caused by implicit conversions.
        /// </summary>
        ImplicitConvert,
        /// <summary>
        /// Issues caused by datatypes.
        /// </summary>
        Type,
        /// <summary>
        /// Issues caused by operand access types.
        /// </summary>
        ReadWrite,
        /// <summary>
        /// Issues caused by intersections.
        /// </summary>
        Intersections,
        /// <summary>
        /// Issues caused by a causeOrEffectFunction with empty function.
        /// </summary>
        FunctionIsNotSet,
        /// <summary>
        /// Issues caused by a causeOrEffectFunction with empty function datatype .
        /// </summary>
        FunctionDataTypeIsNotSet,
        /// <summary>
        /// Issues caused by a pin without operand.
        /// </summary>
        PinWithoutOperand

    }
}
