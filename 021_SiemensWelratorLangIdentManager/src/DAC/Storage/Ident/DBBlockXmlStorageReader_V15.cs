/*
 * Reads a data block's DBBD element after its type operand data. That element holds the IM time
 * and the RO, UL and NR flags, which the writer fills from InterfaceModified, ReadOnly, Unlinked
 * and NonRetain. Before the TempDBBlockData is built, a stored array type in the type operand data
 * is replaced by a type rebuilt from its class, name and Rid.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DBBlockXmlStorageReader_V15 : TypeOperandXmlStorageReader_V15
  {
    protected DBBlockXmlStorageReader_V15()
    {
    }

    protected TempDBBlockData LoadTempDBBlockData(XmlReader reader, TempTypeOperandData tempTypeOperandData)
    {
      // The element name is not checked, so the caller must already have the reader on DBBD.
      DateTime interfaceModified = ParseAttribute_DateTime(reader, "IM");
      bool readOnly = reader.ParseBoolAttribute("RO", false, false);
      bool unlinked = reader.ParseBoolAttribute("UL", false, false);
      bool nonRetain = reader.ParseBoolAttribute("NR", false, false);
      // The reset below runs only after the attributes have been read and the reader has moved on,
      // so it never touches the XML position.
      ReadToNextElement(reader);

      // reset the type in case the stored type is an array type
      ResetTypeForArrayDbs(tempTypeOperandData);

      return new TempDBBlockData(interfaceModified, readOnly, unlinked, nonRetain, tempTypeOperandData);
    }

    /// <summary>
    /// Changes typeOperandData in place. A null argument throws ArgumentNullException, and a type
    /// whose SplSwType is not an ISplArrayType is left as it is.
    /// </summary>
    private void ResetTypeForArrayDbs(TempTypeOperandData typeOperandData)
    {
      if (typeOperandData == null)
        throw new ArgumentNullException("typeOperandData");

      IImType swType = typeOperandData.SwType;
      if (swType.SplSwType is ISplArrayType)
      {
        var splSwType = swType.SplSwType;
        // The replacement keeps the array type's TypeClass, Name and Rid and is created through
        // ImTypeFactory.CreateImTypeSpecific.
        typeOperandData.SwType = ImTypeFactory.CreateImTypeSpecific(splSwType.TypeClass, splSwType.Name, splSwType.Rid);
      }
    }
  }
}
