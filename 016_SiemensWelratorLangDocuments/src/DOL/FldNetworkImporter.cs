using System.Collections.Generic;
using System.Linq;

using Siemens.Automation;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  /// <summary>
  /// Represents the FLD network importer.
  /// </summary>
  internal class FldNetworkImporter : NetworkImporterBase
  {
    private readonly ITextFldNetworkSupportDlc m_TextFldNetworkSupportDlc;
    private readonly DocumentFeedbackLogger m_FeedbackLogger;
    private readonly string m_ResourceFilepath;

    /// <summary>
    /// Initializes a new instance of the <see cref="FldNetworkImporter"/> class.
    /// </summary>
    /// <param name="iecplObject">The IECPL object.</param>
    /// <param name="feedbackLogger">The document feedback logger.</param>
    /// <param name="resourceFilepath">The resource file path.</param>
    internal FldNetworkImporter(IIECPLObject iecplObject, DocumentFeedbackLogger feedbackLogger, string resourceFilepath)
      : base(iecplObject)
    {
      // The support DLC is resolved once per importer. Import asks it for a language-specific
      // importer on every call, using the network's own language.
      m_TextFldNetworkSupportDlc = iecplObject.GetWorkingContext().DlcResolver.Get<ITextFldNetworkSupportDlc>();
      m_FeedbackLogger = feedbackLogger;
      m_ResourceFilepath = resourceFilepath;
    }

    /// <inheritdoc/>
    public override bool Import(INetworkInformation network, ICompileUnit currentCompileUnit, MultiLingualTexts multiLingualText)
    {
      IEnumerable<ITextFldMessage> feedback = m_TextFldNetworkSupportDlc.GetTextFldNetworkImporter(IecplObject, network.Language).ImportNetwork(network.Body, currentCompileUnit, multiLingualText);
      // A null or empty message list counts as success; any message at all fails the network,
      // whatever its type.
      if (feedback != null && feedback.Any())
      {
        LogErrors(feedback, network);
        return false;
      }

      return true;
    }

    private void LogErrors(IEnumerable<ITextFldMessage> textFldMessages, INetworkInformation network)
    {
      foreach (var textMessage in textFldMessages)
      {
        // A message with at least one parameter is logged with its Message text as the message ID
        // and the resource file path appended as the last parameter. All other messages fall
        // through to the generic error IDs below.
        if ((textMessage.Message != null) && (textMessage.GetMessageParameters() != null) && (textMessage.GetMessageParameters().Count > 0))
        {
          IList<string> parameters = textMessage.GetMessageParameters();
          parameters.Add(m_ResourceFilepath);
          m_FeedbackLogger.LogError(textMessage.Message, parameters.ToArray(), 0);
        }
        else
        {
          // Parser errors get their own ID; every other ErrorType value is reported as a semantic
          // error.
          var messageId = textMessage.ErrorType switch
          {
            ErrorType.Parser => "ImportTextLadParserError",
            _ => "ImportTextLadSemanticError"
          };

          var networkSnippet = GetNetworkCodeSnippet(network, textMessage.LineNumber);

          var message = $"{textMessage.Message}. {networkSnippet}";
          m_FeedbackLogger.LogError(messageId, new[] { message }, 0);
        }
      }
    }

    private string GetNetworkCodeSnippet(INetworkInformation network, int lineNumber)
    {
      string body = network.Body;
      string pragma = network.PragmaContent;

      // Each run of exactly four spaces becomes one space, so eight spaces shrink to two. This
      // happens before truncation, so the 40 characters hold more code.
      body = body.Replace("    ", " ");
      pragma = pragma.Replace("    ", " ");

      // For example, a 100-character body keeps its first 40 characters, and the returned text
      // ends with " ...".
      string bodySnippet = body.Length > 40 ? body.Substring(0, 40) : body;

      // A line number of -1 gives a snippet without the line part.
      if (lineNumber == -1)
      {
        return $"Error in Network: {pragma} {bodySnippet} ...";
      }

      return $"Error in Line Number: {lineNumber}, in Network: {pragma} {bodySnippet} ...";
    }
  }
}
