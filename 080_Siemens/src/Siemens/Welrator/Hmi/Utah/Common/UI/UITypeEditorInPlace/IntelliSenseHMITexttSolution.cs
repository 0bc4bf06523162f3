/*
 * Wraps an HMI object as an autocomplete suggestion. The constructor keeps the object and its text
 * only when it implements IHmiText; otherwise both fields stay null. The interface members then
 * return that object as the solution, its text with newlines converted for display, and no icon or
 * tooltip.
 */
using Siemens.Welrator.Hmi.Utah.Common;

using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class IntelliSenseHMITexttSolution : IAutoCompleteSolution
    {
        private string solutionString;
        private IHmiText textSolutionObject;

        public IntelliSenseHMITexttSolution(IHmiObject solutionObj)
        {

            if (solutionObj is IHmiText)
            {
                this.textSolutionObject = (IHmiText)solutionObj;
                // The text is read once here, so later changes to the object's Text do not show in
                // DisplayString.
                this.solutionString = this.textSolutionObject.Text;
            }
        }

        #region IAutoCompleteSolution Members

        object IAutoCompleteSolution.Solution
        {
            get { return this.textSolutionObject; }
        }

        string IAutoCompleteSolution.DisplayString
        {
            get
            {
                return FormattedTextUtils.ReplaceAnyNewlineByDisplayNewline(this.solutionString);
            }
        }

        Icon IAutoCompleteSolution.DisplayIcon
        {
            //  Icons don't look a good in this description box
            get { return null; }
        }

        string IAutoCompleteSolution.ToolTip
        {
            get { return null; }
        }

        #endregion

    }
}
