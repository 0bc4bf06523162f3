using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// The editor of a formatted text: a rich text box over the text's fragments (plain text and
	/// fields). The fields stand in the box as their display text and can't be typed into; the value
	/// is the text with each field as its plain markup.
	/// </summary>
	public class FormattedTextControl : TemplateUIEditorControl, ICommandTarget
	{
		/// <summary>The most characters the text may have.</summary>
		protected int maxLengthInputConstraints = 1024;

		private readonly FormattedRichTextBox richTextBox;
		private readonly ArrayList wrappers = new ArrayList();
		private bool multiline;
		private bool settingText;

		public FormattedTextControl(bool multiline)
		{
			this.richTextBox = new FormattedRichTextBox(this) { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
			this.richTextBox.TextChanged += this.OnRichTextChanged;
			this.Controls.Add(this.richTextBox);
			this.Multiline = multiline;
		}

		/// <summary>True once the user changed the text since Start.</summary>
		public bool DataChanged { get; private set; }

		/// <summary>True: the text has one line (Enter ends the edit).</summary>
		public bool SingleLineTextEditor
		{
			get { return !this.multiline; }
			set { this.Multiline = !value; }
		}

		public bool Multiline
		{
			get { return this.multiline; }
			set
			{
				this.multiline = value;
				this.richTextBox.Multiline = value;
			}
		}

		/// <summary>Whether the button that opens the full editor is shown.</summary>
		public bool IsEditButtonVisible { get; set; } = true;

		/// <summary>The kinds of fields that can be put into the text.</summary>
		public FieldTypes SupportedFields { get; set; } = FieldTypes.Tag | FieldTypes.TextList;

		public override bool RequireAdditionalEditor
		{
			get { return this.multiline && this.IsEditButtonVisible; }
		}

		public override Control BaseControl
		{
			get { return this.richTextBox; }
		}

		public override object Value
		{
			get
			{
				StringBuilder text = new StringBuilder();
				foreach (TextFieldWrapper wrapper in this.wrappers)
				{
					FieldTextFragment fieldFragment = wrapper.Fragment as FieldTextFragment;
					text.Append(fieldFragment != null ? fieldFragment.GetPlainText(this.context) : wrapper.Text);
				}
				return text.ToString();
			}
			set
			{
				IList fragments = value as IList;
				if (fragments == null)
				{
					fragments = new ArrayList { new TextFragment(Formats.None, string.Empty, value as string ?? string.Empty) };
				}
				this.SetTextFragmentList(fragments, false);
			}
		}

		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			base.Start(typeContext, context, value);
			this.DataChanged = false;
		}

		public override void FocusInternal()
		{
			this.richTextBox.Focus();
		}

		/// <summary>
		/// The number (from 1) of the field at the index, with its start and end in the text; 0 where
		/// the index is in no field (the start of a field is not in it).
		/// </summary>
		public int IsIndexInField(int index, ref int fieldStart, ref int fieldEnd)
		{
			int start = 0;
			int fieldNumber = 0;
			foreach (TextFieldWrapper wrapper in this.wrappers)
			{
				int end = start + wrapper.Length;
				if (wrapper.Fragment is FieldTextFragment)
				{
					fieldNumber++;
					if (index > start && index < end)
					{
						fieldStart = start;
						fieldEnd = end;
						return fieldNumber;
					}
				}
				start = end;
			}
			return 0;
		}

		/// <summary>A copy of the text's pieces (TextFieldWrapper), e.g. for undo.</summary>
		public IList CloneCurrentFragmentList()
		{
			ArrayList copy = new ArrayList();
			foreach (TextFieldWrapper wrapper in this.wrappers)
			{
				copy.Add(wrapper.Clone());
			}
			return copy;
		}

		/// <summary>Shows the fragments; changed marks the text as changed by the user (undo, redo).</summary>
		public void SetTextFragmentList(IList fragments, bool changed)
		{
			this.wrappers.Clear();
			StringBuilder text = new StringBuilder();
			foreach (TextFragment fragment in fragments ?? new ArrayList())
			{
				string shown = fragment.GetDisplayText(this.context);
				this.wrappers.Add(new TextFieldWrapper(shown, fragment));
				text.Append(shown);
			}
			this.settingText = true;
			try
			{
				this.richTextBox.Text = text.ToString();
			}
			finally
			{
				this.settingText = false;
			}
			if (changed)
			{
				this.DataChanged = true;
			}
		}

		bool ICommandTarget.OnCommand(object sender, CommandArgs args)
		{
			return false;
		}

		/// <summary>
		/// Typed text goes into the plain pieces: the text outside the fields is taken again as one
		/// plain piece between them.
		/// </summary>
		private void OnRichTextChanged(object sender, EventArgs e)
		{
			if (this.settingText)
			{
				return;
			}
			string text = this.richTextBox.Text;
			if (text.Length > this.maxLengthInputConstraints)
			{
				text = text.Substring(0, this.maxLengthInputConstraints);
			}
			ArrayList fields = new ArrayList();
			foreach (TextFieldWrapper wrapper in this.wrappers)
			{
				if (wrapper.Fragment is FieldTextFragment)
				{
					fields.Add(wrapper);
				}
			}
			this.wrappers.Clear();
			int position = 0;
			foreach (TextFieldWrapper fieldWrapper in fields)
			{
				int at = text.IndexOf(fieldWrapper.Text, position, StringComparison.Ordinal);
				if (at < 0)
				{
					continue;
				}
				if (at > position)
				{
					this.wrappers.Add(TextFieldWrapper.CreateTextWrapper(Formats.None, text.Substring(position, at - position)));
				}
				this.wrappers.Add(fieldWrapper);
				position = at + fieldWrapper.Length;
			}
			if (position < text.Length)
			{
				this.wrappers.Add(TextFieldWrapper.CreateTextWrapper(Formats.None, text.Substring(position)));
			}
			this.DataChanged = true;
			this.RaiseValueChangedEvent(this, EventArgs.Empty);
		}
	}
}
