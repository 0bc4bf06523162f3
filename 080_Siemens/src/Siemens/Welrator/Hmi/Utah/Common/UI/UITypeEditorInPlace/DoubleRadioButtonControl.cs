namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel.Design;

	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using RadioButton = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton;

	/// <summary>
	/// EditorControl für einen 2er Schalter. Er enthält 2 RadioButtons, bei jedem vom Anwender ein Text angegeben werden kann.
	/// Es wird immer ein int-Wert zurückgegeben.
	/// </summary>
	public class DoubleRadioButtonControl : TemplateUIEditorControl
	{
		/// <summary DataView="None">
		/// RadioButton mit dem Wert eins.
		/// </summary>
		private RadioButton rbOne;

		/// <summary DataView="None">
		/// RadioButton mit dem Wert zwei.
		/// </summary>
		private RadioButton rbTwo;

		private System.ComponentModel.Container components = null;
		
		/// <summary DataView="None">
		/// Liste der evtl. personalisierten Einstellungen der RadioButtons.
		/// </summary>
		private ICollection buttonInfoCollection; 

		private int oldValue;

		private bool startFlag;

		/// <summary DataView="None">
		/// Die RadioButton-Values die im Editor ausgewählt werden können.
		/// </summary>
		public enum RadioButtonValue 
		{ 
			ButtonOne = 1, 
			ButtonTwo = 2, 
		}

		/// <summary>
		/// Konstruktor des EditorControl, es muss eine Collection mit 2 zusätzlich im Wizard angegebenen Einstellungen der RadioButtons übergeben werden. Diese Einstellungen enthalten die Texte (bei Name gleich rbOne die Texte für den oberen Button) und evtl. einen numerischen Wert für den Button.
		/// </summary>
		/// <param name="buttonInfoCollection">2 Controls für die beiden RadioButtons mit der Angabe des Textes</param>
		public DoubleRadioButtonControl(ICollection buttonInfoCollection)
		{
			oldValue = 0;
			if (buttonInfoCollection!=null) 
			{
				this.buttonInfoCollection = buttonInfoCollection;
				InitializeComponent();
				InitializeButtons();	
				//#7612 
				rbOne.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
				rbTwo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				//Unsubscription der Events wegen mehrfacher Vergabe noetig
				if (rbOne != null)
					rbOne.CheckedChanged -= new EventHandler (RaiseEvent);
				if (rbTwo != null)
					rbTwo.CheckedChanged -= new EventHandler (RaiseEvent);

				if (components != null) 
				{
					components.Dispose();
				}
			}		
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary DataView="None">
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbOne = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton();
			this.rbTwo = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton();
			this.SuspendLayout();
			this.rbOne.Name = "rbOne";
			this.rbOne.Size = new System.Drawing.Size(256, 24);
			this.rbOne.TabIndex = 0;
			this.rbOne.Text = "radioButton1";
			this.rbOne.CheckedChanged += new EventHandler (RaiseEvent);
			// 
			// rbTwo
			// 
			this.rbTwo.Location = new System.Drawing.Point(0, 24);
			this.rbTwo.Name = "rbTwo";
			this.rbTwo.Size = new System.Drawing.Size(256, 24);
			this.rbTwo.TabIndex = 1;
			this.rbTwo.Text = "radioButton1";
			this.rbTwo.CheckedChanged += new EventHandler (RaiseEvent);
			// 
			// DoubleRadioButtonControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.rbTwo,
			this.rbOne});
			this.Name = "DoubleRadioButtonControl";
			this.Size = new System.Drawing.Size(256, 48);
			this.ResumeLayout(false);
		}
		#endregion

		private void InitializeButtons() 
		{
			// An entry named like rbOne sets the upper button and every other entry sets the lower
			// one, so a later entry overwrites an earlier one. Entries that are not RadioButtons
			// set Value to null, which selects the default 1 or 2.
			foreach(Control the_control in buttonInfoCollection)
			{				
				object the_value = null;
				if (the_control is RadioButton)
				{
					the_value = (the_control as RadioButton).Value;
				}
				if (the_control.Name.Equals(rbOne.Name)) 
				{			
					rbOne.Text = the_control.Text;
					rbOne.Value = the_value;
				} 
				else 
				{
					rbTwo.Text = the_control.Text;
					rbTwo.Value = the_value;
				}
			}
		}

		public override object Value 
		{
			// Gives the configured value of the checked button, or ButtonOne (1) or ButtonTwo (2)
			// when none is configured. If neither button is checked, the second button's value is
			// returned.
			get 
			{
				if (rbOne == null)
				{
					return oldValue;
				}
				if(rbOne.Checked) 
				{
					return rbOne.Value != null ? rbOne.Value : RadioButtonValue.ButtonOne;
				} 
				else 
				{
					return rbTwo.Value != null ? rbTwo.Value : RadioButtonValue.ButtonTwo;
				}
			}
			set 
			{
				// Null is ignored. The value is compared as an int with the upper button's value,
				// for example configured 5: 5 checks rbOne, 7 checks rbTwo. rbOne.Value must be a
				// boxed int.
				if (value != null && rbOne == null)
				{
					oldValue = Convert.ToInt32(value);
					return;
				}
				if (value != null) 
				{
					if (rbOne.Value != null) 
					{
						if (Convert.ToInt32(value) == (int)rbOne.Value) 
						{
							rbOne.Checked=true;
						} 
						else 
						{
							rbTwo.Checked=true;
						}
					} 
					else 
					{
						if (Convert.ToInt32(value) == (int)RadioButtonValue.ButtonOne) 
						{
							rbOne.Checked=true;
						} 
						else 
						{
							rbTwo.Checked=true;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the child buttons, or this control alone when none were created.
		/// </summary>
		public override Control[] BaseControls
		{
			get
			{
				Control[] bcs = null;
				if(Controls.Count > 0) 
				{
					bcs = new Control[Controls.Count];
					for(int i=0; i<Controls.Count; i++) 
					{
						bcs[i] = Controls[i];
					}
				} 
				else 
				{
					bcs = new Control[1];
					bcs[0] = this;
				}
				return bcs;
			}
		}

		public override void Start (ITypeDescriptorContext typeContext, IContext context, object value) 
		{
			// startFlag stops ValueChanged while base.Start loads the initial value. That value
			// then becomes the baseline for change detection.
			startFlag = true;
			base.Start(typeContext, context, value);
			oldValue = (int)Value;
			startFlag = false;
		}

		public override bool NameCanBeOverwrite
		{
			get
			{
				return false;
			}
		}

		//see Bug 32239
		private void RaiseEvent (object sender, EventArgs e)
		{
			// One switch fires CheckedChanged twice, once for the cleared button and once for the
			// checked one. Comparing with oldValue raises ValueChanged only once.
			if (startFlag == false)
			{
				if(oldValue != (int)Value) 
				{
					RaiseValueChangedEvent(this, new EventArgs());
				}
				oldValue = (int)Value;
			}
		}

		public override PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return propertyDescriptor;
			}
			set
			{
				propertyDescriptor = value;
				if (value != null)
				{
					if (rbOne != null)
					{
						// For a property named Mode the ids are RADIO_Mode_1 and RADIO_Mode_2.
						rbOne.SetAutotestInfo("RADIO_" + propertyDescriptor.Name + "_1");
					}
					if (rbTwo != null)
					{
						rbTwo.SetAutotestInfo ("RADIO_" + propertyDescriptor.Name + "_2") ;
					}
				}
			}
		}
	}
}
