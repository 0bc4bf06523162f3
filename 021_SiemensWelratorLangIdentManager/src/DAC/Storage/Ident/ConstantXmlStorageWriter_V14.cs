/*
 * Writes a constant in two parts. The base writer first writes the operand XML, and a CD element
 * follows. CD's CF attribute always holds the constant format, while FF holds the format flags
 * only when they are not None. The literal, built by CodeLiteralConstant.FromIInitInfo, is written
 * as a nested CB element before CD is closed.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Toolbox;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class ConstantXmlStorageWriter_V14 : OperandXmlStorageWriter_V14
  {
    public static readonly ConstantXmlStorageWriter_V14 Instance = new ConstantXmlStorageWriter_V14();

    protected ConstantXmlStorageWriter_V14()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      // store the base class first
      base.StoreIdentData(requirements);
      TempConstantData constantData = (TempConstantData)requirements.IdentData;

      var writer = requirements.XmlWriter;
      IdentManagerInternalHelper.CodeLiteralConstant cc;

      // Built from InitInfoValue together with StringValue; the reader rebuilds both from the same
      // CB element.
      cc = IdentManagerInternalHelper.CodeLiteralConstant.FromIInitInfo(constantData.InitInfoValue, constantData.StringValue);

      // store attributes of ConstantData
      writer.WriteStartElement("CD");
      writer.WriteAttributeString("CF", EnumConverter.ToString<Platform.DOLExternal.ConstantValueHandling.Format>(constantData.InitInfoValue.ConstantFormat));

      if (constantData.FormatFlags != FormatFlags.None)
        writer.WriteAttributeString("FF", ((int)constantData.FormatFlags).ToString());

      // CB is written before WriteEndElement, so it sits inside CD, matching the reader that steps
      // from CD to CB.
      cc.WriteToStorage("CB", requirements.XmlWriter);

      writer.WriteEndElement();
    }
  }
}
