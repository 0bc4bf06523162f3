/*
 * Wraps one HMI text object as an autocompletion entry. The text is read once, when the entry is
 * constructed. An object that is not an HMI text leaves both the solution and the display string
 * null. The display string is converted for display on every read, while the stored text stays
 * unchanged.
 */
#region Using directives

using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Database.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using Text = Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

#endregion

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace {
    #region IntellisenseHMITextSolution

public class IntellisenseHMITextSolution : IAutoCompleteSolution {
    public IntellisenseHMITextSolution(IHmiObject solutionObj) {
        Text.IHmiText hmiSolutionObj = solutionObj as Text.IHmiText;

        if (hmiSolutionObj != null) {
            textSolutionObject = hmiSolutionObj;
            // This is a snapshot: later edits to the text object do not change this entry's
            // display string.
            solutionString = textSolutionObject.Text;
        }
    }

    #region IAutoCompleteSolution Members

    object IAutoCompleteSolution.Solution {
        get { return textSolutionObject; }
    }

    string IAutoCompleteSolution.DisplayString {
        // Only the returned value has its newlines replaced for display; solutionString keeps the
        // original text.
        get { return FormattedTextUtils.ReplaceAnyNewlineByDisplayNewline(solutionString); }
    }

    Icon IAutoCompleteSolution.DisplayIcon {
        get { return null; }
    }

    string IAutoCompleteSolution.ToolTip {
        get { return null; }
    }

    #endregion

    #region private members

    private string solutionString;
    private Text.IHmiText textSolutionObject = null;

    #endregion
}

#endregion
}
