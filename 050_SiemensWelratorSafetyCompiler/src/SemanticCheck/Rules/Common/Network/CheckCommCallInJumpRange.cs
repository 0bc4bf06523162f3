using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Network
{
  /// <summary>
  /// Prüft ob zwischen Sprung und Sprungziel ein KOMM-Bausteinaufruf vorhanden ist.
  /// Ist eine Anweisung mit Jump-Ziel, dass die aktuelle Netzwerkzeile als Label hat fehlerhaft, 
  /// wenn es zwischen der Sprunganweisung und der aktuellen Zeile einen KOMM-Bausteinaufruf gibt.
  /// Parameter:
  ///   context: der aktuelle Kontext.
  /// </summary>
  class CheckCommCallInJumpRange  : ISemanticRule
  {
    /// <summary>
    /// Kontext.
    /// </summary>
    private ISemanticContext m_Context;
    /// <summary>
    /// Das Checkergebnis.
    /// </summary>
    private List<IFeedbackEntry> m_Result;

    /// <summary>
    /// Prüft ob zwischen Sprung und Sprungziel ein KOMM-Bausteinaufruf vorhanden ist.
    /// Ist eine Anweisung mit Jump-Ziel, dass die aktuelle Netzwerkzeile als Label hat fehlerhaft, wenn 
    /// es zwischen der Sprunganweisung und der aktuellen Zeile einen KOMM-Bausteinaufruf gibt.
    /// Parameter:
    ///   context: der aktuelle Kontext.
    /// </summary>
    public List<IFeedbackEntry> Check(ISemanticContext context)
    {
      // A rule instance keeps the context and result list in fields, so Check must not run
      // concurrently on the same instance; each call replaces both.
      if (context.CurrentNetwork == null)
        throw new ArgumentException("context.CurrentNetwork must not be null!");

      m_Context = context;

      m_Result = new List<IFeedbackEntry>();

      // Only a network that starts with a label can be a jump target, so networks without one
      // yield an empty result.
      if (m_Context.CurrentNetwork.StartsWithLabel)
      {
        CheckCommCallBetweenJumpAndTarget();        
      }

      return m_Result;

    }

    /// <summary>
    /// Prüft ob zwischen Sprung und Sprungziel ein KOMM-Bausteinaufruf vorhanden ist.
    /// Ist eine Anweisung mit Jump-Ziel, dass die aktuelle Netzwerkzeile als Label hat fehlerhaft, wenn 
    /// es zwischen der Sprunganweisung und der aktuellen Zeile einen KOMM-Bausteinaufruf gibt.
    /// </summary>
    private void CheckCommCallBetweenJumpAndTarget()
    {
      string jumpLabel = m_Context.CurrentNetwork.Label.VariableName;

      IList<SemanticJumpInfo> allJumpInfos = m_Context.Analyzer.GetJumpInfos();

      foreach (SemanticJumpInfo jumpInfo in allJumpInfos)
      {
        // Only jump instructions aiming at this network's label count; other jump infos with the
        // same label are ignored.
        if (jumpInfo.IsJumpInstructrion && jumpInfo.TargetLabel == jumpLabel)
        {
          int jumpDisplayNumber = jumpInfo.NetworkDisplayNumberOfJumpNode;

          //das Nummernkreis der Netzwerke von jumpDisplayNumber bis CurrentNetworksDisplayNumber durchlaufen um 
          // eine KOMM-Bausteinaufruf zu finden
          foreach (SemanticNetworkInfo networkinfo in m_Context.NetworkInfos)
          {
            // Both bounds are exclusive: a comm block call in the jump's own network or in the
            // target network is not reported. For a jump in network 3 and target 7, only networks
            // 4, 5 and 6 are examined. A backward jump (jump number above target) never matches,
            // so only forward jumps are checked.
            if (networkinfo.IsCommBlock()  &&
                networkinfo.NetworkDisplayNumber > jumpDisplayNumber &&
                networkinfo.NetworkDisplayNumber < m_Context.CurrentNetworksDisplayNumber)
            {
              // One error is added per comm block network in the range, so three such networks
              // give three entries, all pointing at the jump's network rather than the target.
              IFeedbackEntry tmp = FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                Automation.CommonServices.MessageClass.Error,
                FeedbackMessage.CommBlockCallBetweenJumpAndTarget,
                m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentFBlock, jumpDisplayNumber),
                jumpLabel);

              m_Result.Add(tmp);
            }
          }
        }
      }
    }
  }
}
