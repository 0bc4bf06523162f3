namespace Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Automation.Basics;
using System.Collections.Generic;

/// <summary>
/// The compare results of the CompileUnit.
/// </summary>
public interface IBaseComparison
{
	/// <summary>
	/// Gets or sets additional parameters.
	/// </summary>
	NameObjectCollection Options { get; set; }

	/// <summary>
	/// An identifier for identifying the unit in the rootComparison-structure.
	/// </summary>
	object UniqueIdentifier { get; }

	/// <summary>
	/// Signals if the unit is part of a list - e. g. a LAD/FBD network.
	/// </summary>
	bool IsChild { get; }

	/// <summary>
	/// The reporter of the conflict in the SubTree
	/// </summary>
	IReportable SubConflictReporter { get; }

	/// <summary>
	/// Flag indicating a conflict somewhere below this node in the structure.
	/// </summary>
	bool HasSubConflict { get; }

	/// <summary>
	/// Flag indicating a minor conflict that could be rescued somehow.
	/// </summary>
	bool IsMinorConflict { get; }

	/// <summary>
	/// The reporter of the conflict on this level
	/// </summary>
	IReportable ConflictReporter { get; }

	/// <summary>
	/// Children of this compare object
	/// </summary>
	List<IBaseComparison> Children { get; }

	/// <summary>
	/// Flag indicating the presence of a conflict in the Children List
	/// </summary>
	bool HasChildrenConflict { get; }

	/// <summary>
	/// Results list for the elements in the Children-List
	/// </summary>
    List<ResultEntry> ChildrenResults { get; }

	/// <returns>True if all equal, else alse</returns>
	/// <exception cref="BaseComparisonImplementationException"></exception>
	bool Equivalent(IBaseComparison evaluateTo, bool classicOnline);

    /// <summary>
    ///  Adds the given child to the Children list.
    /// The given child is being connected to this object (e.g. this object becomes it's parent).
    /// </summary>
    bool AddChild(IBaseComparison comparison);
}
