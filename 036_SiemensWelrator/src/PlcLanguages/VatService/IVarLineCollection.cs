using Siemens.Automation.ObjectFrame;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// The ordered rows of one watch table. Insert and delete raise VarLineInsertedEvent and
  /// VarLineDeletedEvent with the affected index, and DeleteAll raises CollectionClearedEvent.
  /// Delete methods return a bool result. The indexer takes a position, while GetVarLine takes a
  /// UId, and the two are not the same value.
  /// </summary>
  public interface IVarLineCollection : IEnumerable
  {
    /// <summary>
    /// Gets the VarTable, this collection belongs to
    /// </summary>
    IVarTable Table { get; }

    /// <summary>
    /// Gets the current size of the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// indexer for VarLines
    /// </summary>
    IVarLine this[int index] { get; }

    /// <summary>
    /// Gets the parent.
    /// </summary>
    IVatParent Parent { get; }

    /// <summary>
    /// Clears the collection
    /// </summary>
    bool DeleteAll();

    /// <summary>
    /// Delete the given varline
    /// </summary>
    bool DeleteVarLine(IVarLine varLine);

    /// <summary>
    /// Deletes a range of varlines
    /// </summary>
    bool DeleteRange(IList<IVarLine> varLines);

    /// <summary>
    /// Appends an empty line at the end of the entries
    /// </summary>
    IVarLine AppendEmptyVarLine();

    /// <summary>
    /// Inserts a new empty varline at index
    /// </summary>
    IVarLine InsertNewVarLineAt(int index);

    /// <summary>
    /// Inserts a new empty varline at index
    /// </summary>
    IVarLine InsertNewVarLineAt(int index, bool isCommentLine);

    /// <summary>
    /// Same as list.IndexOf
    /// </summary>
    int IndexOf(IVarLine varLine);

    /// <summary>
    /// Gets a varline by uid
    /// </summary>
    IVarLine GetVarLine(int uid);

    /// <summary>
    /// Notify when a varline is deleted
    /// </summary>
    event CollectionChangedEvent VarLineDeletedEvent;

    /// <summary>
    /// Notify when a varline is inserted
    /// </summary>
    event CollectionChangedEvent VarLineInsertedEvent;

    /// <summary>
    /// Notify when the collection is cleared
    /// </summary>
    event CollectionClearedEvent CollectionClearedEvent;
  }
}
