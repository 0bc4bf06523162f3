using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Serialization.Interface;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.Feedback.DOLExternal;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.DOLInternal.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
  internal class TextFldNetworkCreator : ITextFldNetworkCreator
  {
    /// <inheritdoc/>
    public IFLDNet CreateFLDNetwork(
      ICompileUnit compileUnit,
      ITextFldNetwork fldNetwork,
      MultiLingualTexts multiLingualText,
      out IErrorFeedback errorFeedback)
    {
      // The net is always built as LAD; the compile unit's real language is written to the network
      // below.
      var fldNet = GetNewFLDNet(compileUnit);
      // The writer returned is a decorator chain, so Done() below also runs the
      // unconnected-connection check and the temp-value and EN/ENO passes.
      var writer = GetExchangeFLDContentCurrent(fldNet, compileUnit, out errorFeedback);
      var networkWriter = writer.AddNet();

      networkWriter.AddLang(compileUnit.ProgrammingLanguage);
      networkWriter.AddRouted(true /* Routed status will be overwritten at a later point, it does not affect text handling */);

      var elementProvider = new TextFldElementProvider();

      var creator = (INetworkCreationHandler)new NetworkCreationHandler(networkWriter, fldNet, elementProvider);
      creator.CreateNetwork(fldNetwork, compileUnit, multiLingualText);

      // Done must come after CreateNetwork, because the wrapped checks run on completion
      // (CheckPosition.AfterDone).
      writer.Done();
      return fldNet;
    }

    private IFLDNet GetNewFLDNet(ICompileUnit compileUnit)
    {
      return new Net(compileUnit, ProgrammingLanguage.LAD, null, null);
    }

    private IExchangeFLDContentCurrent GetExchangeFLDContentCurrent(IFLDNet fldNet, ICompileUnit compileUnit, out IErrorFeedback errorFeedback)
    {
      // This must run before CopyTo so the writer starts from a cleared net and the compiler
      // settings have already been adjusted.
      PrepareForNewData(fldNet);

      var writer = fldNet.Serialization.CopyTo(GetXmlVersionForWrite(fldNet), SerializationSzenario.TextFLD, out errorFeedback);

      // Each wrapper decorates the previous writer, so this order is the order the passes are
      // layered in.
      writer = new FLDCheckUnconnectedConnections(
        CheckPosition.AfterDone,
        fldNet,
        writer,
        errorFeedback,
        SerializationSzenario.TextFLD);

      writer = new FLDMoveTempValuesFromPartToIInstrCurrent(errorFeedback, writer, fldNet.Dependency.IdentManager, compileUnit, Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface.SerializationSzenario.TextFLD);
      writer = new FLDUpdateEnEnoVisibleFlagCurrent(writer, errorFeedback, Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface.SerializationSzenario.TextFLD, fldNet.Dependency.IdentManager);
      return writer;
    }

    private void PrepareForNewData(IFLDNet fldNet)
    {
      // We know that all networks being created are being created from scratch, but neither is there a constructor method which takes
      // FLG-net nor can instances be re-bound, so we have to work around the API (similar to TiaProV13PlusCodeImport)
      fldNet.ClearVariables();

      // Per definition every IExchangeFlgContent-Implementation uses TM-constraints for compiler settings. This makes no sense for script-languages
      // But because of the history we decided to have a solution as simple as possible:
      // if one of the flags is not activated we want to extend the TM-constraints with the missing flag(s).
      var compilerSettings = fldNet.Dependency.Parent.GetCompilerSettings();
      // The settings are written back only when they change, which avoids a database write on
      // every import.
      if (!CompilerSettingsFLD.CheckFLDCompilerSettings(compilerSettings))
      {
        CompilerSettingsFLD.SetupFLDCompilerSettings(compilerSettings);
        compilerSettings.WriteXml(); // write the modified settings back to project database
      }
    }

    private System.Version GetXmlVersionForWrite(IFLDNet fldNet)
    {
      // Without a feature set, the V14 XML format is used.
      return fldNet.Dependency.FLGFeatureSet?.GetXmlVersion() ?? XmlStringsV14.Values.Version_V14;
    }
  }
}
