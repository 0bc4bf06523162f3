/*
 * Reads a constant's CD element after its operand data, taking the format flags from FF and the
 * constant format from CF. It then reads the literal from the nested CB element through
 * CodeLiteralConstant. That literal is converted to init info with the flags, the format and
 * IParseConstants, and is returned inside a TempConstantData together with its string value and
 * the operand data.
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
  internal class ConstantXmlStorageReader_V15 : OperandXmlStorageReader_V15
  {
    protected ConstantXmlStorageReader_V15()
    {
    }

    protected TempConstantData LoadTempConstantData(XmlReader reader, TempOperandData tempOperandData, IParseConstants parseConstants)
    {
      // The reader must be on CD here and on CB after the first advance; either mismatch throws
      // IdentStorageManagerException.
      if (reader.Name != "CD")
        throw new IdentStorageManagerException("Constant: reader not on CD element");

      // FF is absent when the writer saw None, so the 0 passed here stands in for it; CF falls
      // back to Format.Explicit when missing.
      FormatFlags formatFlags = (FormatFlags)reader.ParseIntAttribute("FF", 0, false);
      Format constantFormat = reader.ParseEnum<Format>("CF", Platform.DOLExternal.ConstantValueHandling.Format.Explicit);

      ReadToNextElement(reader);

      if (reader.Name != "CB")
        throw new IdentStorageManagerException("Constant: reader not on CB element");

      IdentManagerInternalHelper.CodeLiteralConstant cc = IdentManagerInternalHelper.CodeLiteralConstant.ReadFromStorage(reader);

      var constantData = new TempConstantData(cc.ToInitInfo(formatFlags, constantFormat, parseConstants), cc.StringValue, false, formatFlags, tempOperandData);

      // Moves on after CB, leaving the reader where the next loader expects it.
      this.ReadToNextElement(reader);

      return constantData;
    }
  }
}
