namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for IPAddressBox.
	/// </summary>
	public class IPAddressBox : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox txtIP1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtIP2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtIP3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtIP4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Raised each time one of the octet boxes loses focus, and again when the control itself
		/// loses focus.
		/// </summary>
		public event System.EventHandler IPLostFocus;

		private bool _readOnly;

		/// <summary>
		/// Flags set in KeyPress/KeyDown and acted on in KeyUp, so focus moves only once the key
		/// stroke has been fully processed.
		/// </summary>
		bool bStepNext, bStepPrev;

		#region Constructor/destructor
		/// <summary>
		/// Constructor
		/// </summary>
		public IPAddressBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The panel is sized to end at the right edge of the fourth octet box.
			panel1.ClientSize = new Size(this.txtIP4.Location.X + this.txtIP4.Size.Width, this.txtIP4.Size.Height);
			this.EnabledChanged += new EventHandler(this.Enabled_Changed);
			this.Enabled = true;
			ReadOnly = false;
		}
		#endregion

		#region properties
		/// <summary>
		/// Text property:  returns or sets the IP in string format xxx.xxx.xxx.xxx
		/// </summary>
		public override string Text
		{
			// Returns the four octet texts joined by dots, as typed; empty octets give strings
			// such as "1..3.4".
			get
			{
				string strRet = this.txtIP1.Text + ".";
				strRet += this.txtIP2.Text + ".";
				strRet += this.txtIP3.Text + ".";
				strRet += this.txtIP4.Text;
				return strRet;
			}
			set
			{
				// save value
				string strIP = value;

				// split string in 4 parts
				string[] arrIP = strIP.Split('.');

				// Only a string with exactly four dot-separated parts is taken; anything else,
				// such as "1.2.3", resets all octets to "0". The parts are not checked for range
				// here.
				if (arrIP.Length == 4)
				{
					// set textfield values
					this.txtIP1.Text = arrIP[0];
					this.txtIP2.Text = arrIP[1];
					this.txtIP3.Text = arrIP[2];
					this.txtIP4.Text = arrIP[3];
				}
				else
				{
					// set textfield values
					this.txtIP1.Text = "0";
					this.txtIP2.Text = "0";
					this.txtIP3.Text = "0";
					this.txtIP4.Text = "0";
				}
			}
		}

		/// <summary>
		/// ReadOnly property:  returns or sets flag for readonly.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return this._readOnly;
			}
			set
			{
				this._readOnly = value;
				this.txtIP1.ReadOnly = this._readOnly;
				this.txtIP2.ReadOnly = this._readOnly;
				this.txtIP3.ReadOnly = this._readOnly;
				this.txtIP4.ReadOnly = this._readOnly;

				// Separator labels match the text box background only while the control is enabled
				// and editable, so the address looks like one field.
				Color labelbackcolor = (this.Enabled && !this._readOnly)
					? Color.FromKnownColor(KnownColor.Window)
					: Color.FromKnownColor(KnownColor.Control);

				this.label1.BackColor = labelbackcolor;
				this.label2.BackColor = labelbackcolor;
				this.label3.BackColor = labelbackcolor;
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtIP4 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtIP3 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtIP2 = new System.Windows.Forms.TextBox();
			this.txtIP1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtIP4
			// 
			this.txtIP4.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtIP4.Location = new System.Drawing.Point(96, 0);
			this.txtIP4.MaxLength = 3;
			this.txtIP4.Name = "txtIP4";
			this.txtIP4.Size = new System.Drawing.Size(24, 13);
			this.txtIP4.TabIndex = 7;
			this.txtIP4.Text = "0";
			this.txtIP4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtIP4.WordWrap = false;
			this.txtIP4.LostFocus += new System.EventHandler(this.LeaveTextBox);
			this.txtIP4.GotFocus += new System.EventHandler(this.EnterTextBox);
			this.txtIP4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CheckKeys);
			this.txtIP4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CheckKeyDown);
			this.txtIP4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CheckKeyUp);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(88, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(8, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = ".";
			// 
			// txtIP3
			// 
			this.txtIP3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtIP3.Location = new System.Drawing.Point(64, 0);
			this.txtIP3.MaxLength = 3;
			this.txtIP3.Name = "txtIP3";
			this.txtIP3.Size = new System.Drawing.Size(24, 13);
			this.txtIP3.TabIndex = 5;
			this.txtIP3.Text = "0";
			this.txtIP3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtIP3.WordWrap = false;
			this.txtIP3.LostFocus += new System.EventHandler(this.LeaveTextBox);
			this.txtIP3.GotFocus += new System.EventHandler(this.EnterTextBox);
			this.txtIP3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CheckKeys);
			this.txtIP3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CheckKeyDown);
			this.txtIP3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CheckKeyUp);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(56, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(8, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = ".";
			// 
			// txtIP2
			// 
			this.txtIP2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtIP2.Location = new System.Drawing.Point(32, 0);
			this.txtIP2.MaxLength = 3;
			this.txtIP2.Name = "txtIP2";
			this.txtIP2.Size = new System.Drawing.Size(24, 13);
			this.txtIP2.TabIndex = 3;
			this.txtIP2.Text = "0";
			this.txtIP2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtIP2.WordWrap = false;
			this.txtIP2.GotFocus += new System.EventHandler(this.EnterTextBox);
			this.txtIP2.LostFocus += new System.EventHandler(this.LeaveTextBox);
			this.txtIP2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CheckKeys);
			this.txtIP2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CheckKeyDown);
			this.txtIP2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CheckKeyUp);
			// 
			// txtIP1
			// 
			this.txtIP1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtIP1.MaxLength = 3;
			this.txtIP1.Name = "txtIP1";
			this.txtIP1.Size = new System.Drawing.Size(24, 13);
			this.txtIP1.TabIndex = 0;
			this.txtIP1.Text = "0";
			this.txtIP1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtIP1.WordWrap = false;
			this.txtIP1.LostFocus += new System.EventHandler(this.LeaveTextBox);
			this.txtIP1.GotFocus += new System.EventHandler(this.EnterTextBox);
			this.txtIP1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CheckKeys);
			this.txtIP1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CheckKeyDown);
			this.txtIP1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CheckKeyUp);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(24, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(8, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = ".";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
  this.txtIP1,
  this.txtIP3,
  this.txtIP4,
  this.label2,
  this.txtIP2,
  this.label1,
  this.label3});
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(128, 16);
			this.panel1.TabIndex = 8;
			// 
			// IPAddressBox
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
  this.panel1});
			this.Name = "IPAddressBox";
			this.Size = new System.Drawing.Size(144, 32);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.LostFocus += new System.EventHandler(this.LeaveControl);
		}
		#endregion

		#region private methods
		private void CheckKeys(object sender, KeyPressEventArgs e)
		{
			this.bStepNext = false;
			this.bStepPrev = false;

			// Only digits, Backspace (8) and space get through; space is used to jump to the next
			// octet.
			if ((((e.KeyChar < '0') || (e.KeyChar > '9')) && (e.KeyChar != 8) && (e.KeyChar != ' ')))
			{
				// Only numbers allowed
				e.Handled = true;
				return;
			}

			TextBox tb = sender as TextBox;
			if (tb != null)
			{
				int iCurrentPos = tb.SelectionStart;  // get position of cursor
				int iSelectionLength = tb.SelectionLength; // get length of selection in TextBox
				string strTBText = tb.Text ;	// get text of TextBox
				string strTempText = "0"; // temp text of the Textbox if the current Keypress would be allowed
				
				if (e.KeyChar == 8)		// is Backspace
				{
					// With the cursor at position 0 or 1 the text is kept as is for the range
					// check below.
					if ( iCurrentPos > 1)
					{
						if (iSelectionLength > 0)
						{
							// remove 1 char before current position and the selection
							strTempText = strTBText.Substring(0, iCurrentPos-1);
							strTempText += strTBText.Substring(iCurrentPos + iSelectionLength);
						}
						else
						{
							// remove 1 char before current position
							strTempText = strTBText.Substring(0, iCurrentPos-1);
							strTempText += strTBText.Substring(iCurrentPos);
						}
					}
					else
					{
						strTempText = strTBText;
					}

				}
				else if ( e.KeyChar == ' ')	// Is space
				{
					// only to the space
					strTempText = strTBText.Substring(0, iCurrentPos);
					
					// is the text longer as 0?
					if (strTempText.Length > 0)
					{
						// do step next
						this.bStepNext = true;;
						
						// The space itself is never inserted; it only moves to the next octet when
						// something stands before the cursor.
						e.Handled = true;
					}
					else
					{
						// don't change the text
						e.Handled = true;
					}
				
				}
				else		// is a character
				{
					// get text before the cursor
					strTempText = strTBText.Substring(0, iCurrentPos);
					
					// concatenate new char 
					strTempText += e.KeyChar;

					// concatenate text after the current selection or the cursor (if the user has not selected)
					strTempText += strTBText.Substring(iCurrentPos + iSelectionLength);
				}

				// default is the 0 character
				int iTempValue = 0;

				// check if text a numeric
				if (IsNumeric(strTempText))
				{
					// and set value
					iTempValue = int.Parse(strTempText);
				}

				// Rejects a key stroke that would make the octet exceed 255; e.g. typing 6 after
				// "25" gives 256 and is swallowed.
				if ((iTempValue < 0) || (iTempValue > 255))
				{
					e.Handled = true;
					return;
				}

				// temp len sufficient and not has selection
				if ((strTempText.Length == 3) && (e.KeyChar != 8))
				{
					// automatically goto next
					this.bStepNext = true;
				}
			}
		}


		private void CheckKeyDown(object sender, KeyEventArgs e)
		{
			// Reset steps
			this.bStepNext = false;
			this.bStepPrev = false;

			// Only the left key has to be handled. Step back if the cursor is at the first char position
			if (e.KeyCode == Keys.Left)
			{
				// Source of the Event is a textbox
				TextBox tb = sender as TextBox;
				if (tb != null)
				{
					// Get Values
					int iCurrentPos = tb.SelectionStart;  // get position of cursor
					int iSelectionLength = tb.SelectionLength; // get length of selection in TextBox

					// are we in the first position
					if ((iCurrentPos == 0) && (iSelectionLength == 0))
					{
						// set switch indicator
						this.bStepPrev = true;
						this.bStepNext = false;
					}
				}
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Right)
			{
				TextBox tb = sender as TextBox;
				if (tb != null)
				{
					// Get Values
					int iCurrentPos = tb.SelectionStart;  // get position of cursor
					int iSelectionLength = tb.SelectionLength; // get length of selection in TextBox
			
					// Right arrow at or past the end of the text moves to the next octet.
					if (iCurrentPos >= tb.Text.Length )
					{
						// last char or nothing written - switch next
						this.bStepNext = true;
						this.bStepPrev = false;
					}
				}
			}
		}


		private void CheckKeyUp(object sender, KeyEventArgs e)
		{
			// next step ?
			if (this.bStepNext)
			{
				// Source of the Event is a textbox
                TextBox tb = sender as TextBox;
				if (tb != null)
				{
					// Which textbox depends to the status
					if (tb.Name == this.txtIP1.Name)
					{
						this.txtIP2.Focus();
					}
					if (tb.Name == this.txtIP2.Name)
					{
						this.txtIP3.Focus();
					}
					if (tb.Name == this.txtIP3.Name)
					{
						this.txtIP4.Focus();
					}
				}
			}
			// previous step ?
			if (this.bStepPrev)
			{
				TextBox tb = sender as TextBox;
				if (tb != null)
				{
					if (tb.Name == this.txtIP2.Name)
					{
						this.txtIP1.Focus();
					}
					if (tb.Name == this.txtIP3.Name)
					{
						this.txtIP2.Focus();
					}
					if (tb.Name == this.txtIP4.Name)
					{
						this.txtIP3.Focus();
					}
				}
			}
		}


		private void EnterTextBox(object sender, System.EventArgs e)
		{
			this.bStepNext = false;
			this.bStepPrev = false;
			
			
			// Source of the Event is a textbox
			TextBox tb = sender as TextBox;
			if (tb != null)
			{
				// select all text
				tb.SelectionStart = 0;
				// Selecting all text on entry lets the first typed digit replace the whole octet.
				tb.SelectionLength = tb.Text.Length;
			}
		}


		private void LeaveTextBox(object sender, System.EventArgs e)
		{
			this.bStepNext = false;
			this.bStepPrev = false;
			
			// Source of the Event is a textbox
			TextBox tb = sender as TextBox;
			if (tb != null)
			{
				// check if number
				if (!IsNumeric(tb.Text))
				{
					// Empty or non-numeric text becomes "0" before parsing, so int.Parse below
					// does not throw on it.
					tb.Text = "0";
				}
				
				// another check for validity
				int iVal = int.Parse(tb.Text);
				// Values above 255 are reset to 0; reformatting through ToString also drops
				// leading zeros, e.g. "007" becomes "7".
				if (iVal > 255)
				{
					// delete string
					iVal = 0;
				}
				tb.Text = iVal.ToString();
			}

			// Raise our event
			if (this.IPLostFocus != null)
			{
				// raise event
				this.IPLostFocus(this, new EventArgs());
			}
		}

		
		private void LeaveControl(object sender, System.EventArgs e)
		{
			this.bStepNext = false;
			this.bStepPrev = false;

			// Raise our event
			if (this.IPLostFocus != null)
			{
				// raise event
				this.IPLostFocus(this, new EventArgs());
			}
		}


		/// <summary>
		/// Empty or null text counts as not numeric, so callers treat it as 0.
		/// </summary>
		private bool IsNumeric(string text)
		{
			if ((text == null) || (text.Length == 0))
				return false;

			// Check for Numeric
			int i;
			char[] cArray = text.ToCharArray();
			for (i=0; i < cArray.Length; i++)
			{
				if (!(char.IsNumber(cArray[i])))
				{
					return false;
				}
			}
			return true;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (Parent != null)
			{
				// Takes over the parent's background so the area around the panel blends in.
				this.BackColor = this.Parent.BackColor;
			}
		}
		#endregion

		#region Event handling methods for Enabled changed

		private void Enabled_Changed(object sender, EventArgs e)
		{
			Color labelbackcolor = (this.Enabled && !this._readOnly)
				? Color.FromKnownColor(KnownColor.Window)
				: Color.FromKnownColor(KnownColor.Control);

			this.label1.BackColor = labelbackcolor;
			this.label2.BackColor = labelbackcolor;
			this.label3.BackColor = labelbackcolor;
		}
		#endregion
	}
}
