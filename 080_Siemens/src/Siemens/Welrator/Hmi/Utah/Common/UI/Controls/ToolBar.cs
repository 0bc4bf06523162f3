using System;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The program's tool bar: a Windows Forms tool bar of <see cref="ToolBarButton"/>s, known to the
	/// frame by its id and internal name, placed in a <see cref="CommandBar"/> that can float.
	/// </summary>
	[DesignerCategory("None")]
	public class ToolBar : System.Windows.Forms.ToolBar
	{
		private CommandBar commandBar;
		private bool floating;

		public string ID { get; set; }

		public string InternalName { get; set; }

		public Type SnapInType { get; set; }

		public string SnapInTypeName { get; set; }

		/// <summary>The caption a floating command bar shows for this tool bar.</summary>
		public string CaptionText { get; set; }

		public CustomVisibleStates CustomVisibleState { get; set; }

		public bool VisibleState
		{
			get { return this.Visible; }
			set { this.Visible = value; }
		}

		/// <summary>Whether the tool bar floats: the state of its command bar once it is placed in one
		/// (the command bar floats and docks itself).</summary>
		public bool Floating
		{
			get { return this.commandBar != null ? this.commandBar.Floating : this.floating; }
			set { this.floating = value; }
		}

		/// <summary>Called by the command bar the tool bar is added to.</summary>
		public void Added(CommandBar bar)
		{
			this.commandBar = bar;
		}

		/// <summary>Fits the width to the visible buttons (after a button's text or visibility changed).</summary>
		public void SetSize()
		{
			int width = 0;
			foreach (System.Windows.Forms.ToolBarButton button in this.Buttons)
			{
				if (button.Visible)
				{
					width += button.Rectangle.Width;
				}
			}
			if (width > 0)
			{
				this.Width = width;
			}
			if (this.commandBar != null)
			{
				this.commandBar.UpdateSize();
			}
		}
	}
}
