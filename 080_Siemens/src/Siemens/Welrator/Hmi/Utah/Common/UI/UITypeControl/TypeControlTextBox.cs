using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// The text box of a type control: it hands its focus, click and key events to the type control,
	/// asks the type control whether a typed character or text may go in, and by default checks it
	/// against the input constraints of the value (dead characters, length, the constraints' rules).
	/// </summary>
	public class TypeControlTextBox : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox
	{
		private readonly UITypeControlBase owner;

		public TypeControlTextBox(UITypeControlBase owner)
		{
			this.owner = owner;
			this.GotFocus += owner.PropagateGotFocus;
			this.LostFocus += owner.PropagateLostFocus;
			this.Click += owner.PropagateClick;
			this.KeyDown += owner.PropagateKeyDown;
		}

		private RequiredKeyboardAndImeModeAttribute imeAndKeyboardAttribute;

		/// <summary>The keyboard and input method the value asks for; the box takes its input method mode.</summary>
		public RequiredKeyboardAndImeModeAttribute IMEAndKeyboardAttribute
		{
			get { return this.imeAndKeyboardAttribute; }
			set
			{
				this.imeAndKeyboardAttribute = value;
				if (value != null)
				{
					this.ImeMode = value.RequiredImeMode;
				}
			}
		}

		/// <summary>True where the user can type into the box.</summary>
		public bool UserCanEdit
		{
			get { return this.Enabled && this.Visible && !this.ReadOnly; }
		}

		/// <summary>Whether the typed character may go in (control characters always may).</summary>
		public bool IsKeyAllowed(char keyChar)
		{
			return !this.ReadOnly && (char.IsControl(keyChar) || this.owner.PropagateTextBoxIsCharacterMatchingInputConstraints(keyChar, true));
		}

		/// <summary>Leaves out the dead characters of the constraints; false where nothing remains.</summary>
		public bool FilterCharInputConstraintsBaseCallback(string testString, ref string resultString, bool bNotifyBalloon)
		{
			string result = string.Empty;
			foreach (char c in testString ?? string.Empty)
			{
				if (this.IsCharacterMatchingInputConstraintsBaseCallback(c, false))
				{
					result += c;
				}
			}
			resultString = result;
			bool ok = result.Length != 0 || string.IsNullOrEmpty(testString);
			if (!ok && bNotifyBalloon)
			{
				this.ShowBalloon(testString);
			}
			return ok;
		}

		/// <summary>False where the character is a dead character of one of the constraints.</summary>
		public bool IsCharacterMatchingInputConstraintsBaseCallback(char charCode, bool bNotifyBalloon)
		{
			foreach (IUserInputConstraints constraints in this.UserInputConstraints ?? new IUserInputConstraints[0])
			{
				if (constraints?.DeadCharacters != null && Array.IndexOf(constraints.DeadCharacters, charCode) >= 0)
				{
					if (bNotifyBalloon)
					{
						this.ShowBalloon(charCode.ToString());
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>False where the new text is too long or breaks a rule of the constraints.</summary>
		public bool IsInputConstraintsValidValueBaseCallback(string textBefore, string textAfter, bool bNotifyBalloon)
		{
			foreach (IUserInputConstraints constraints in this.UserInputConstraints ?? new IUserInputConstraints[0])
			{
				if (constraints == null)
				{
					continue;
				}
				string message = null;
				bool ok = (constraints.MaxLength <= 0 || (textAfter ?? string.Empty).Length <= constraints.MaxLength)
					&& constraints.MatchAdvancedConstraints(textBefore, textAfter, out message);
				if (!ok)
				{
					if (bNotifyBalloon && !string.IsNullOrEmpty(message))
					{
						this.ShowBalloon(message);
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>Shows the reason why the value is not valid in a balloon at the box.</summary>
		public void ShowBalloon(MultiLanguageStringData reason)
		{
			if (reason != null)
			{
				this.ShowBalloon(reason.ToString());
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!this.IsKeyAllowed(e.KeyChar))
			{
				e.Handled = true;
				return;
			}
			base.OnKeyPress(e);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (this.owner.ShouldPropagateKeyToUITypeControl(this, keyData) && this.owner.PerformKeyAction(this, keyData))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.GotFocus -= this.owner.PropagateGotFocus;
				this.LostFocus -= this.owner.PropagateLostFocus;
				this.Click -= this.owner.PropagateClick;
				this.KeyDown -= this.owner.PropagateKeyDown;
			}
			base.Dispose(disposing);
		}
	}
}
