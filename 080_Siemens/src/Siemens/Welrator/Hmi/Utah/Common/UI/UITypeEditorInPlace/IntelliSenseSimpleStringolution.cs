/*
 * Wraps one string as an autocomplete solution. The solution value and the display string both
 * return that same string, and there is no icon or tooltip. The string may be null or empty,
 * exactly as it was passed in.
 */
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for IntelliSenseSimpleStringSolution.
	/// </summary>
	public class IntelliSenseSimpleStringolution : IAutoCompleteSolution
	{
		private string solutionString;

		public IntelliSenseSimpleStringolution(string solutionString)
		{
			this.solutionString = solutionString;
		}
		#region IAutoCompleteSolution Members

		object IAutoCompleteSolution.Solution
		{
			get
			{
				return solutionString;
			}
		}

		string IAutoCompleteSolution.DisplayString
		{
			get
			{
				return solutionString;
			}
		}

		Icon IAutoCompleteSolution.DisplayIcon
		{
			get
			{
				return null;
			}
		}

		string IAutoCompleteSolution.ToolTip
		{
			get
			{
				return null;
			}
		}

		#endregion
	}
}
