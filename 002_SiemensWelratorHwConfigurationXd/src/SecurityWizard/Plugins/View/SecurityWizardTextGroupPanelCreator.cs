using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View {
  /// <summary>
  /// This class contains the methods to create and return panels with titel and text.
  /// </summary>
  internal static class SecurityWizardTextGroupPanelCreator {

    #region Constants

    internal const int PanelWidth = 520;
    internal const int InfoTextHeight = 100;

    #endregion

    #region static Methods

    /// <summary>
    /// Creates a panel with information for note and refer groups.
    /// </summary>
    /// <param name="infoHeader">The text that should be shown in the heading.</param>
    /// <param name="infoTexts">The texts that should be shown underneath the title. One text per item.</param>
    /// <param name="accName">The initial name for the accessible name. The title and a numbering is appended.</param>
    /// <returns>The ready created panel.</returns>
    internal static System.Windows.Forms.Panel CreateSecurityWizardLabel(MultiLanguageString infoHeader, IEnumerable<MultiLanguageString> infoTexts, string accName) {
      // Materializes the sequence once, reusing it when it is already a list, so the count and the
      // indexed loop read the same items without enumerating twice.
      IList<MultiLanguageString> infoTextList = infoTexts as IList<MultiLanguageString> ?? infoTexts.ToList();
      int infoTextCount = infoTextList.Count;
      var innerTable = new TableLayoutPanel();
      innerTable.AutoSize = true;
      innerTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      // One header row plus one row per text; with no texts only the header row remains.
      innerTable.RowCount = infoTextCount + 1;
      innerTable.ColumnCount = 1;
      // Clears the default styles so there is exactly one AutoSize style per row added below,
      // header first.
      innerTable.RowStyles.Clear();
      innerTable.AccessibleName = accName;

      innerTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      var infoTitle = new Siemens.Automation.UI.Controls.Label {
        Text = infoHeader.ToString(CultureInfo.CurrentUICulture), Width = PanelWidth, AccessibleName = accName + "_Header",
      };
      infoTitle.Font = ThemeManager.Instance.DefaultTheme.Font.DialogHeadlineLV1;

      innerTable.Controls.Add(infoTitle, 0, 0);
      for (int i = 0; i < infoTextCount; i++) {
        innerTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));

        // AutoSize with a MaximumSize of 520 by 100 makes each label wrap at the panel width and
        // stop growing at 100 pixels high.
        var infoText = new System.Windows.Forms.Label {
          Text = infoTextList[i].ToString(CultureInfo.CurrentUICulture), AutoSize = true, Width = PanelWidth,
          MaximumSize = new Size(PanelWidth, InfoTextHeight), AccessibleName = accName + "_Info_" + i,
        };
        infoText.Font = ThemeManager.Instance.DefaultTheme.Font.DialogText;

        // Row 0 holds the header, so text i goes to row i + 1.
        innerTable.Controls.Add(infoText, 0, i + 1);
      }

      return innerTable;
    }
    #endregion 
  }
}
