using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using System.Collections;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// One row of a watch table. UId identifies the row, so GetVarLine(uid) and GetVarLineByUid can
  /// find it, and it is the key used for per-line monitor results. A deleted row must call
  /// RemoveVarLineReferences, otherwise the online data containers keep it in memory. A row that is
  /// reused after deletion must call RememberOldVarLineData so that old GUI data is dropped.
  /// </summary>
  public interface IVarLine
  {
    /// <summary>
    /// Gets the table.
    /// </summary>
    IVarTable Table { get; }

    /// <summary>
    /// Gets a uid for the Line
    /// </summary>
    int UId { get; }

    /// <summary>
    /// Gets or sets the ref id.
    /// </summary>
    int RefId { get; set; }

    /// <summary>
    /// Gets the VarLine address.
    /// </summary>
    IVarAddress Address { get; }

    /// <summary>
    /// Gets the value of the variable.
    /// </summary>
    /// <param name="iJob">The job.</param>
    /// <returns>
    /// The value of the variable (otherwise <c>null</c>)
    /// </returns>
    IVarValue GetValue(VatJob iJob);

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="IVarLine"/> is mute.
    /// </summary>
    /// <value>
    ///   <c>true</c> if mute; otherwise, <c>false</c>.
    /// </value>
    bool Mute { get; set; }

    /// <summary>
    /// Gets or sets the comment.
    /// </summary>
    /// <value>The comment.</value>
    string Comment { get; set; }

    /// <summary>
    /// Gets the line number.
    /// </summary>
    int LineNum { get; }

    /// <summary>
    /// Gets or sets the default format.
    /// </summary>
    Format DefaultFormat { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is in any running job.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is in job; otherwise, <c>false</c>.
    /// </value>
    bool IsInJob { get; }

    /// <summary>
    /// Gets or sets the referenced line.
    /// </summary>
    /// <value>
    /// The referenced line.
    /// </value>
    IVarLine ReferencedLine { get; set; }

    /// <summary>
    /// Gets the line view.
    /// </summary>
    /// <value>
    /// The line view.
    /// </value>
    IVarLineView LineView { get; }

    /// <summary>
    /// Gets the supported formats of the line.
    /// </summary>
    IList GetSupportedFormats();

    /// <summary>
    /// Sets the default format string.
    /// </summary>
    /// <param name="value">A string presentation of a format</param>
    void SetDefaultFormatString(MultiLanguageString value);

    /// <summary>
    /// Gets the current format string.
    /// </summary>
    /// <returns>Gives the current format string</returns>
    MultiLanguageString GetCurrentFormatString();

    /// <summary>
    /// Gets the monitor value.
    /// </summary>
    IVarValue MonitorValue { get; }

    /// <summary>
    /// Gets the modify value.
    /// </summary>
    IVarValue ModifyValue { get; }

    /// <summary>
    /// Gets the force value.
    /// </summary>
    IVarValue ForceValue { get; }

    /// <summary>
    /// Whether the line says what the line of the force status table it refers to says.
    /// </summary>
    bool LinesEqualsItsReferencedLine();

    /// <summary>
    /// Gets a value indicating whether this instance is deleted or disposed.
    /// </summary>
    bool IsDeletedOrDisposed { get; }

    /// <summary>
    /// Address as string (Abc.Def...)
    /// </summary>
    /// <value>The operand address.</value>
    string OperandAddress { get; }

    /// <summary>
    /// Removes Varline References in OnlineDataContainers . When Varline is deleted the references need to be deleted as well otherwise the memory is not freed.
    /// </summary>
    void RemoveVarLineReferences();

    /// <summary>
    /// While deleting lines e.g. with the multiple row editor, 
    /// lines may be reused - in this case old GUI information must be removed. 
    /// </summary>
    void RememberOldVarLineData();

    /// <summary>
    /// Tries to link this line to the force status table.
    /// </summary>
    void TryToLinkToForceStatusTable();
  }
}
