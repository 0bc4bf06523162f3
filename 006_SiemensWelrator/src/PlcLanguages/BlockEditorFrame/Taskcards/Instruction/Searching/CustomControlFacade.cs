using System;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	/// <summary>
	/// This facade offers additional methods for data binding and validation of data.
	/// </summary>
	class CustomControlFacade : IControlFacade, IDisposable		// Facade has to be disposable
	{
		private readonly CustomControl m_Control;				// Pointer to the control wich is faced
		private TextBoxFacade m_TextBoxFacade;					// Herein are the default getters & setters

		#region Members of IControlFacade
		/// <summary>
		/// Adapter, Writing and Written all forward to the inner text box facade, so after Dispose
		/// they fail because that facade is null.
		/// </summary>
		public Siemens.Automation.Basics.DataBinding.IPropertyAdapter Adapter
		{
			get { return m_TextBoxFacade.Adapter; }
			set { m_TextBoxFacade.Adapter = value; }
		}

		public string Tag
		{
			set;
			get;
		}
		#endregion

		/// <summary>
		/// Getter for the faced control.
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get
			{
				return m_Control;
			}
		}
		#region IControlFacade events
		public event EventHandler Writing
		{
			add 
			{
				m_TextBoxFacade.Writing += value;
			}
			remove 
			{
				m_TextBoxFacade.Writing -= value;
			}
		}
		public event EventHandler Written
		{
			add
			{
				m_TextBoxFacade.Written += value;
			}
			remove 
			{
				m_TextBoxFacade.Written -= value;
			}
		}
		#endregion

		/// <summary>
		/// The control must not be null and must already own its TextBox, because the inner facade
		/// is built from it here.
		/// </summary>
		public CustomControlFacade(CustomControl control)
		{
			m_Control = control;
			// Generate new facade which inherits all the default methods to access the text in the textbox
			m_TextBoxFacade = new TextBoxFacade(m_Control.TextBox);
		}

		#region IDisposable members

		/// <summary>
		/// Base dispose of facade resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Free resources.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// Clearing the field after disposing makes a second Dispose call do nothing.
			if (disposing && m_TextBoxFacade != null)
			{
				// Dispose agregated facade:
				m_TextBoxFacade.Dispose();
				m_TextBoxFacade = null;
			}
		}
		#endregion

		#region Internal methods

		/// <summary>
		/// Updates value from TextBox control to Adapter.
		/// </summary>
		internal void UpdateValue()
        {
            // Reads the text straight from the TextBox and hands it to the inner facade, which
            // writes it to the adapter.
            m_TextBoxFacade.UpdateValue(m_Control.TextBox.Text);
		}

		#endregion
	}
}
