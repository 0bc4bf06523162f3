using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A text box of the engineering's dialogs: tool tip, test ids, and the input constraints of the value it edits.
	/// </summary>
	[DesignerCategory("None")]
	public class TextBox : System.Windows.Forms.TextBox, IAutotestSupport
	{
		private readonly TestInfoHolder testInfoHolder = new TestInfoHolder();
		private System.Windows.Forms.ToolTip toolTip;
		private string toolTipText = string.Empty;

		/// <summary>The text of the tool tip shown over the control.</summary>
		public string ToolTipText
		{
			get { return this.toolTipText; }
			set
			{
				this.toolTipText = value ?? string.Empty;
				if (this.toolTip == null)
				{
					this.toolTip = new System.Windows.Forms.ToolTip();
				}
				this.toolTip.SetToolTip(this, this.toolTipText);
			}
		}

		private Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints[] userInputConstraints;
		private System.Windows.Forms.ToolTip balloon;

		/// <summary>
		/// The constraints the input must meet: their dead characters can't be typed, and the
		/// smallest positive maximum length limits the text.
		/// </summary>
		public Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints[] UserInputConstraints
		{
			get { return this.userInputConstraints; }
			set
			{
				this.userInputConstraints = value;
				int maxLength = 0;
				foreach (Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints constraints in value ?? new Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints[0])
				{
					if (constraints != null && constraints.MaxLength > 0 && (maxLength == 0 || constraints.MaxLength < maxLength))
					{
						maxLength = constraints.MaxLength;
					}
				}
				this.MaxLength = maxLength > 0 ? maxLength : 32767;
			}
		}

		/// <summary>
		/// Whether the new text meets the advanced constraints (each constraint sees the text before
		/// and after the change); with showMessage, a refusal is shown in a balloon.
		/// </summary>
		protected bool IsInputConstraintsValidValue(string previousText, string newText, bool showMessage)
		{
			foreach (Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints constraints in this.userInputConstraints ?? new Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints[0])
			{
				string userMessage;
				if (constraints != null && !constraints.MatchAdvancedConstraints(previousText, newText, out userMessage))
				{
					if (showMessage && !string.IsNullOrEmpty(userMessage))
					{
						this.ShowBalloon(userMessage);
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>Offers completions while typing; none where null.</summary>
		public IAutoCompletionSolutionProvider SolutionProvider { get; set; }

		/// <summary>Completes the input when editing ends; none where null.</summary>
		public object FinishProvider { get; set; }

		/// <summary>Shows a message in a balloon at the text box.</summary>
		public void ShowBalloon(string text)
		{
			if (this.balloon == null)
			{
				this.balloon = new System.Windows.Forms.ToolTip() { IsBalloon = true };
			}
			this.balloon.Show(text, this, 0, this.Height, 3000);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			foreach (Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints constraints in this.userInputConstraints ?? new Siemens.Welrator.Hmi.Utah.Common.Base.IUserInputConstraints[0])
			{
				if (constraints?.DeadCharacters != null && Array.IndexOf(constraints.DeadCharacters, e.KeyChar) >= 0)
				{
					e.Handled = true;
					return;
				}
			}
			base.OnKeyPress(e);
		}

		public void SetAutotestInfo(string info)
		{
			this.testInfoHolder.TestInfoText = info;
		}

		public void SetAutotestId(string id)
		{
			this.testInfoHolder.AutotestId = id;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.testInfoHolder.Handle = this.Handle;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			this.testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.toolTip?.Dispose();
				this.balloon?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
