/*
 * Inserts a single new variable line for a tag core object at a requested position. CanPaste
 * accepts only a non-null object that is neither deleted nor being deleted and whose type is the
 * tag data type. Paste returns an empty list when that check fails; otherwise it returns a
 * one-element list holding the new line, with the tag as its address. The target collection
 * verifies the position and creates the line.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
  using System;
  using System.Collections.Generic;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.PlcLanguages.VatService.Exceptions;


#region class EAMTZTagCopyPasteHandler
  /// <summary>
  /// Copy and paste handler for tag core objects.
  /// </summary>
  internal class EAMTZTagCopyPasteHandler : IPasteHandler<ICoreObject>
  {
    private IPasteTargetCollection m_targetCollection;



    public EAMTZTagCopyPasteHandler(IPasteTargetCollection targetCollection)
    {
      if (targetCollection == null)
      {
        throw new ArgumentNullException("targetCollection");
      }
      m_targetCollection = targetCollection;
    }



    /// <seealso cref="IPasteHandler{T}.CanPaste(T,Int32)"/>
    public bool CanPaste(ICoreObject coreObject, int pastePosition)
    {
      if (coreObject == null)
      {
        return false;
      }
      if (coreObject.IsDeleted || coreObject.IsDeleting)
      {
        return false;
      }
      return coreObject.IsTypeOf(EAMTZTagData.FullName);
    }

    /// <seealso cref="IPasteHandler{T}.Paste(T, Int32)"/>
    public IList<IVarLine> Paste(ICoreObject coreObject, int pastePosition)
    {
      // A rejected object, null included, yields an empty list rather than an exception.
      if (!CanPaste(coreObject, pastePosition))
      {
        return new List<IVarLine>(0);
      }

      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }

      var result = new List<IVarLine>();     
      if (!coreObject.IsDeleting && !coreObject.IsDeleted)
      {
        var newLine = PasteInternal(coreObject, pastePosition);
        result.Add(newLine);
      }
      return result;
    }

    private IVarLine PasteInternal(ICoreObject pasteObject, int pastePosition)
    {
      // The target collection normalizes the requested position before insertion. The line is
      // created first and only then gets the tag as its address, so the new line already sits in
      // the collection when its address is set.
      pastePosition = m_targetCollection.VerifyInsertPosition(pastePosition);

      var newLine = m_targetCollection.InsertNewVarLineAt(pastePosition);      
      newLine.Address.SetTag(pasteObject);   
      
      return newLine;
    }
  }
  #endregion class EAMTZTagCopyPasteHandler
}
