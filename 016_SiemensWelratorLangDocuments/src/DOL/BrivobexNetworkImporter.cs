using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  /// <summary>
  /// Imports a BRIVOBEX network of a document: its text goes into the compile unit through the language's text
  /// handler, with the document's multilingual texts for the comments the text names by MLC id.
  /// </summary>
  internal class BrivobexNetworkImporter : NetworkImporterBase
  {
    private readonly ITextBrivobexHandler m_TextBrivobexHandler;
    private readonly DocumentFeedbackLogger m_FeedbackLogger;

    internal BrivobexNetworkImporter(IIECPLObject iecplObject, DocumentFeedbackLogger feedbackLogger)
      : base(iecplObject)
    {
      m_TextBrivobexHandler = iecplObject.GetWorkingContext().DlcResolver.Get<ITextBrivobexHandler>();
      m_FeedbackLogger = feedbackLogger;
    }

    public override bool Import(INetworkInformation network, ICompileUnit currentCompileUnit, MultiLingualTexts multiLingualText)
    {
      var mlcInfos = new Queue<DocumentMlcInfo>((multiLingualText?.MultiLingualTextList ?? new List<MultiLingualText>())
        .Select(text => new DocumentMlcInfo(text.Id, text.Translations.ToDictionary(translation => CultureInfo.GetCultureInfo(translation.Key), translation => translation.Value))));

      if (m_TextBrivobexHandler.SetText(currentCompileUnit, network.Body, mlcInfos))
      {
        return true;
      }

      // The handler takes no text it cannot parse; the network's pragma line tells which network it was.
      m_FeedbackLogger.LogError(FeedbackIds.SyntaxError, new[] { network.PragmaContent }, 0);
      return false;
    }
  }
}
