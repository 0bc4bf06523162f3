using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System.Collections.Generic;
using System.Drawing;
using ConversionType = Siemens.Welrator.PlcLanguages.FLGraphicEditor.ConversionType;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  /// <summary>
  /// Request and result of one operand check; the setters are written by the check.
  /// </summary>
  internal interface IFlgCheckOperand
  {
    /// <summary>
    /// The operand of the editor which shall be checked
    /// </summary>
    IFLGOperand Operand { get; }

    /// <summary>
    /// defines which check reason leaded to the request
    /// </summary>
    FlgSyntaxCheckReason Reason { get; }

    /// <summary>
    /// Defines which kind of check the operand needs
    /// </summary>
    TypeCheckType TypeCheckType { get; }

    /// <summary>
    /// The text which should be checked
    /// </summary>
    string Text { get; }

    /// <summary>
    /// Current reference id
    /// </summary>
    int RefId { set; get; }

    /// <summary>
    /// True if the text is a valid operand
    /// </summary>
    bool Valid { set; get; }

    /// <summary>
    /// the possible conversion needed to connect the elements 
    /// </summary>
    ConversionType Conversion { set; get; }

    /// <summary>
    /// True if valid yet but something is suspect
    /// </summary>
    bool Warning { get; set; }

    /// <summary>
    /// True if a symbol was successfully created
    /// </summary>
    bool NewSymbol { set; get; }

    /// <summary>
    /// Name of the ident that could not be found.
    /// </summary>
    string MissingIdentString { set; get; }

    /// <summary>
    /// Symbolic and absolute names found for the operand.
    /// </summary>
    string Symbol { set; get; }

    string Absolute { set; get; }

    /// <summary>
    /// Text ranges to be highlighted in the editor.
    /// </summary>
    IEnumerable<CharacterRange> Highlight { set; get; }

    /// <summary>
    /// Enqueues the UId of this operand to be rechecked
    /// </summary>
    void EnqueueRecheck(int uId, int netId);
  }
}
