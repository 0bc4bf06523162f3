using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Collections;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// The address part of a watch table line: the operand, its symbol, and its force and modify
  /// state. Set it through SetIdent or SetAddressString. SetIdentWithoutParsing sets no line or
  /// components and is only for validity checks. Call OperandValidation before starting any
  /// monitor, modify or force job. DeleteIdent releases the operand's references to the table
  /// entry.
  /// </summary>
  public interface IVarAddress
  {
    /// <summary>
    /// Gets the Line.
    /// </summary>
    IVarLine Line { get; }

    /// <summary>
    /// Gets the tag.
    /// </summary>
    object Tag { get; }

    /// <summary>
    /// Gets the device.
    /// </summary>
    string Device { get; }

    /// <summary>
    /// Gets the address.
    /// </summary>
    string Address { get; }

    /// <summary>
    /// Gets the operand.
    /// </summary>
    ISimaticStorage Operand { get; }

    /// <summary>
    /// Gets the symbol.
    /// </summary>
    string Symbol { get; }

    /// <summary>
    /// Gets the old symbol.
    /// </summary>
    string OldSymbol { get; }

    /// <summary>
    /// Gets the forced.
    /// </summary>
    bool IsForced { get; }

    /// <summary>
    /// Gets the force mark.
    /// </summary>
    Marks MaxForceMark { get; }

    /// <summary>
    /// Gets the modified.
    /// </summary>
    bool IsModified { get; }

    /// <summary>
    /// Gets the modify mark.
    /// </summary>
    Marks MaxModifyMark { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="IVarAddress"/> is valid.
    /// </summary>
    /// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
    bool IsValid { get; set; }

    /// <summary>
    /// Gets a value indicating if the Operand allows symbolic Access
    /// </summary>
    /// <value>
    /// <c>true</c> if [symbolic access]; otherwise, <c>false</c>. The
    /// symbolic access will then be explicitely used in all Jobs.
    /// </value>
    bool IsSymbolicAccessOnly { get; }

    /// <summary>
    /// Gets a value indicating whether this instance can be used to online jobs.
    /// This is only false if a DB is used, whose Online version was deleted.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance can use in online jobs; otherwise, <c>false</c>.
    /// </value>
    bool CanUseInOnlineJobs { get; }

    /// <summary>
    /// Gets or sets the debug data address.
    /// </summary>
    /// <value>
    /// The debug data address.
    /// </value>
    IDebugDataAddress DebugDataAddress { get; set; }

    /// <summary>
    /// Gets the name of the data block.
    /// </summary>
    /// <value>
    /// The name of the data block.
    /// </value>
    string DataBlockName { get; }

    /// <summary>
    /// Sets the tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    void SetTag(object tag);

    /// <summary>
    /// Sets the ident.
    /// </summary>
    /// <param name="ident">The ident.</param>
    void SetIdent(IIdent ident);

    /// <summary>
    /// Sets the address string.
    /// </summary>
    /// <param name="str">The STR.</param>
    void SetAddressString(string str);

    /// <summary>
    /// Sets the tag string.
    /// </summary>
    /// <param name="str">The STR.</param>
    void SetTagString(string str);
    /// <summary>
    /// Validates an Ident explicitly just to see for Internal Purposes whether an Ident is valid or not.
    /// The Line and all Components are not set, because the Ident has not a context to relate, only there for testing purposes!!!!
    /// </summary>
    /// <param name="ident">The ident.</param>
    void SetIdentWithoutParsing(IIdent ident);

    /// <summary>
    /// the user may type in a M address for an operand which requires Periphery Access
    /// Convert it in such a case into a PimAccess Ident
    /// </summary>
    /// <param name="ident">The ident.</param>
    /// <param name="str">The STR.</param>
    /// <returns>ident, if not converted, new periphery access ident if conversion took place</returns>
    IIdent RecreateAsPeripheryAccessIfNeeded(IIdent ident, ref string str);

    /// <summary>
    /// Gets the default format.
    /// </summary>
    /// <returns>default format ok (otherwise, Format.Null)</returns>
    Format GetDefaultFormat();

    /// <summary>
    /// Gets the device.
    /// </summary>
    /// <returns>device</returns>
    IVatDevice GetDevice();

    /// <summary>
    /// Gets the supported formats
    /// </summary>
    IList SupportedFormats { get; }

    /// <summary>
    /// Gets the ident.
    /// </summary>
    /// <value>The ident.</value>
    IIdent Ident { get; }

    /// <summary>
    /// Removes IDs from the Data blocks.
    /// </summary>
    void RemoveDataBlockReference();

    /// <summary>
    /// Adds Id to the Data blocks.
    /// </summary>
    void AddDataBlockReference();

    /// <summary>
    /// Creates the debug data address.
    /// </summary>
    void CreateDebugDataAddress();

    /// <summary>
    /// validation for VAT address before to allow go to execute stage Jobs: Monitor/Modify/Force
    /// </summary>
    /// <returns>true if validation passed.</returns>
    bool OperandValidation();

    /// <summary>
    /// Updates the tag reference for update BL.
    /// </summary>
    void UpdateTagReferenceUpdateBL();

    /// <summary>
    /// Updates the tag reference.
    /// </summary>
    void UpdateTagReferenceWrite();

    /// <summary>
    /// Update Default Format
    /// </summary>
    void UpdateDefaultFormat();

    /// <summary>
    /// Deletes the ident, so that the operand no longer references the table entry and its core data are no longer used.
    /// </summary>
    void DeleteIdent();
      CrossRefLocation? XRefLocation { get; set; }
  }
}
