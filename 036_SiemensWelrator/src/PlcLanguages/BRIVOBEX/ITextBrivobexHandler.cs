using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
  /// <summary>
  /// Interface defining the methods used to transfer from text to FBDIL and FBDIL to text specifically for BRIVOBEX
  /// </summary>
  public interface ITextBrivobexHandler
  {
    #region PUBLIC METHODS (2)

    /// <summary>
    /// Gets the text.
    /// </summary>
    /// <param name="compileUnit">The compile unit.</param>
    /// <returns></returns>
    string GetText (ICompileUnit compileUnit);

    /// <summary>
    /// Writes the Text to the network content 
    /// </summary>
    /// <param name="compileUnit">identifies the network to update.</param>
    /// <param name="text">the text to transfer to the underlying document</param>
    /// <param name="mlcDocumentIdMlcNodeIdMapper">Maps the ordered documentid - mlc node id pair with each 
    /// other for updating the mlc symbol references</param>
    /// <returns></returns>
    bool SetText(ICompileUnit compileUnit, string text, Queue<DocumentMlcInfo> mlcDocumentIdMlcNodeIdMapper);

    #endregion PUBLIC METHODS
  }
}
