/*
 * Reads a constant's CD element, which follows its operand data. The FF and CF attributes give the
 * format flags and the constant format. The nested CB element holds the literal, which
 * CodeLiteralConstant reads. The literal becomes init info through the flags, the format and the
 * IParseConstants service. That init info, the literal's string value and the operand data then
 * make up a TempConstantData.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class ConstantXmlStorageReader_V14 : OperandXmlStorageReader_V14
  {
    protected ConstantXmlStorageReader_V14()
    {
    }

    protected TempConstantData LoadTempConstantData(XmlReader reader, TempOperandData tempOperandData, IParseConstants parseConstants)
    {
      // Each of the two element checks throws IdentStorageManagerException when the reader sits
      // elsewhere, so a misplaced stream fails before anything is built.
      if (reader.Name != "CD")
        throw new IdentStorageManagerException("Constant: reader not on CD element");

      // The writer emits FF only for flags other than None, so a missing FF yields the 0 passed
      // here; a missing CF falls back to Format.Explicit.
      FormatFlags formatFlags = (FormatFlags)reader.ParseIntAttribute("FF", 0, false);
      Format constantFormat = reader.ParseEnum<Format>("CF", Platform.DOLExternal.ConstantValueHandling.Format.Explicit);

      ReadToNextElement(reader);

      if (reader.Name != "CB")
        throw new IdentStorageManagerException("Constant: reader not on CB element");

      IdentManagerInternalHelper.CodeLiteralConstant cc = IdentManagerInternalHelper.CodeLiteralConstant.ReadFromStorage(reader);

      var constantData = new TempConstantData(cc.ToInitInfo(formatFlags, constantFormat, parseConstants), cc.StringValue, false, formatFlags, tempOperandData);

      // Advances past CB so that the caller's next loader starts after the constant.
      this.ReadToNextElement(reader);

      return constantData;
    }
  }
}
