/*
 * Holds a label text and a click callback and returns them through the explicit
 * IMessageCellUILinkLabelDataContainer members, so a message cell can show a link and run the
 * callback when the link is clicked.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Utilities
{
  /// <summary>
  /// Provides data to IMessageCell UI Cells.
  /// </summary>
  public class HelpLinkLabelDataContainer : IMessageCellUILinkLabelDataContainer
  {
    private readonly MultiLanguageString m_LabelText;
    private readonly Action m_LinkClickedCallback;

    /// <summary>
    /// Constructor.
    /// </summary>
    public HelpLinkLabelDataContainer(MultiLanguageString labelText, Action linkClickedAction)
    {
      // A null argument throws ArgumentNullException, so neither getter can return null.
      m_LabelText = labelText ?? throw new ArgumentNullException(nameof(labelText));
      m_LinkClickedCallback = linkClickedAction ?? throw new ArgumentNullException(nameof(linkClickedAction));
    }

    /// <summary/>
    MultiLanguageString IMessageCellUILinkLabelDataContainer.MultiLanguageText => m_LabelText;

    /// <summary/>
    Action IMessageCellUILinkLabelDataContainer.LinkClickedCallback => m_LinkClickedCallback;
  }
}
