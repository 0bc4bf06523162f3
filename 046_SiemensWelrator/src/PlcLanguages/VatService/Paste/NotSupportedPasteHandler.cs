namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.PlcLanguages.VatService.Exceptions;


#region class NotSupportedPasteHandler
  /// <summary>
  /// Default dummy handler for each clipboard format that is not specified to be supported.
  /// </summary>
  /// <typeparam name="T">type of pasted object</typeparam>
  internal class NotSupportedPasteHandler<T> : IPasteHandler<T>
  {
    /// <seealso cref="IPasteHandler{T}.CanPaste(T,Int32)"/>
    public bool CanPaste(T pasteObject, int pastePosition)
    {
      return false;
    }

    /// <seealso cref="IPasteHandler{T}.Paste(T, Int32)"/>
    /// <exception cref="NotSupportedPasteException">always</exception>
    public IList<IVarLine> Paste(T pasteObject, int pastePosition)
    {
      throw new NotSupportedPasteException();
    }
  }
  #endregion class NotSupportedPasteHandler
}
