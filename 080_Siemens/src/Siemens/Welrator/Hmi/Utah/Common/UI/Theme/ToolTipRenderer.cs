/*
 * Implements the tool-tip renderer interface with only an empty constructor.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class ToolTipRenderer : IToolTipRenderer
	{
		public ToolTipRenderer()
		{
		}
	}
}
