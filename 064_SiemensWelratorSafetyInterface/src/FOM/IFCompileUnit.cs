using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Interface represents a failsafe compile unit of the safety program.
  /// </summary>
  public interface IFCompileUnit : IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
  {
    /// <summary>
    /// Gets the object of this compile unit
    /// </summary>
    IOfflineBlockBase Block { get; }

    /// <summary>
    /// Gets or sets the compile unit's protection mode
    /// </summary>
    ProtectionMode Protection{ get; set; }

    /// <summary>
    /// Gets or sets the compile unit's "IsKnowHowProtected" mode
    /// </summary>
    bool IsKnowHowProtected { get; set; }

    /// <summary>
    /// Gets or sets the compile unit's programming language
    /// </summary>
    ProgrammingLanguage ProgrammingLanguage { get; set; }

    /// <summary>
    /// Gets whether the compile unit has AWL statements.
    /// </summary>
    /// <returns>True if there are AWL statements, otherwise False.</returns>
    /// <remarks>
    /// The method will return the current (in-memory) state of the compile unit, i.e. it will not
    /// account for possible state changes on disk (e.g. if on disk the unit has no statements but in memory
    /// it has, the method will return true, vice versa).
    /// </remarks>
    bool HasAwlStatements { get; }

    /// <summary>
    /// Gets or sets password of the compile unit.
    /// </summary>
    /// <value>The password of the compile unit.</value>
    string Password { get; set; }

    /// <summary>
    /// Rewrites the Xml to the AWL Xml representation
    /// </summary>
    /// <returns>True if the AWL Xml could be generated, otherwise false.
    /// If false is returned an exception will have been throw in error executing the action.</returns>
    bool UpdateAwlXml();

    /// <summary>
    /// Gets all (IBaseStatement) Statements.
    /// </summary>
    IEnumerable<IBaseStatement> Statements { get; }

    /// <summary>
    /// Gets whether the compile unit has debug information persisted.
    /// </summary>
    bool HasDebugInfo { get; }

    /// <summary>
    /// Get or set the optional debug information of the unit.
    /// </summary>
    XmlDocument DebugInformation { get; set; }

    /// <summary>
    /// Get or set the program logic for this unit.
    /// </summary>
    /// <remarks>
    /// The point of this duplicated interface is to serve existing code that uses xml 
    /// represenation as a string.
    /// </remarks>
    string Xml { get; set; }

    /// <summary>
    /// Get a XmlReader for the program logic of this unit.
    /// </summary>
    /// <remarks>
    /// Return value will be null if the unit has no persisted Xml content.
    /// </remarks>
    XmlReader XmlReader { get; }

    /// <summary>
    /// Get or set the program logic XML document of the unit
    /// </summary>
    XmlDocument XmlDocument { get; set; }

    /// <summary>
    /// Gets the reference ID of the unit inside the block.
    /// </summary>
    int RefId { get; }

    /// <summary>
    /// Gets the debug unit information of the unit.
    /// </summary>
    IDebugUnitInformation DebugUnitInformation { get; }

    /// <summary>
    /// Gets the complete source code original of the unit when the unit is known-how protected.
    /// </summary>
    string OuterXml { get; }
    /// <summary>
    /// Read-only here; use SetComment and GetComment to work with the comment for a given culture.
    /// </summary>
    string Comment { get; }

    /// <summary>
    /// Method throws an ArgumentException if a password is not supported by the unit but cannot be decrypted into XML.
    /// </summary>
    void CheckDecryptedXml();

    /// <summary>
    /// The keys are ident numbers, and each key maps to the operand updates for that ident.
    /// </summary>
    bool AdaptIdentsInFlgUnit(Dictionary<int, List<OperandUpdateInfo>> adaptedIdents);
    IAwlStatementCompiler GetAwlCompiler();
    void ConvertTo(ProgrammingLanguage language);

    /// <summary>
    /// Sets the comment of the compile unit 
    /// </summary>
    /// <param name="culture">Language of the comment</param>
    /// <param name="comment">Comment</param>
    void SetComment(CultureInfo culture, string comment);
    /// <summary>
    /// Follows the Try pattern: rootNode is only usable when the call returns true.
    /// </summary>
    bool GetRootNode(out IClassicNode rootNode);

    string GetComment(CultureInfo currentCultureInfo);
  }
}
