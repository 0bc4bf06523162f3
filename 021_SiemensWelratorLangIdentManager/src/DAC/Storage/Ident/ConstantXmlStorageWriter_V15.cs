/*
 * Writes a constant in two parts. The base writer first writes the operand XML, and a CD element
 * follows. CD always carries the constant format as CF and carries FF only for format flags other
 * than None. The literal from CodeLiteralConstant.FromIInitInfo goes inside CD as a CB element.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Toolbox;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class ConstantXmlStorageWriter_V15 : OperandXmlStorageWriter_V15
  {
    public static readonly ConstantXmlStorageWriter_V15 Instance = new ConstantXmlStorageWriter_V15();

    protected ConstantXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      // store the base class first
      base.StoreIdentData(requirements);
      // Throws InvalidCastException unless IdentData is a TempConstantData.
      TempConstantData constantData = (TempConstantData)requirements.IdentData;

      var writer = requirements.XmlWriter;
      IdentManagerInternalHelper.CodeLiteralConstant cc;

      // Combines InitInfoValue and StringValue into one literal, so both travel in the single CB
      // element.
      cc = IdentManagerInternalHelper.CodeLiteralConstant.FromIInitInfo(constantData.InitInfoValue, constantData.StringValue);

      // store attributes of ConstantData
      writer.WriteStartElement("CD");
      writer.WriteAttributeString("CF", EnumConverter.ToString<Platform.DOLExternal.ConstantValueHandling.Format>(constantData.InitInfoValue.ConstantFormat));

      if (constantData.FormatFlags != FormatFlags.None)
        writer.WriteAttributeString("FF", ((int)constantData.FormatFlags).ToString());

      // Written while CD is still open, so CB becomes a child of CD, which is where the reader
      // looks for it.
      cc.WriteToStorage("CB", requirements.XmlWriter);

      writer.WriteEndElement();
    }
  }
}
