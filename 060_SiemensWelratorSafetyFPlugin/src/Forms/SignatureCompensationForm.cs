/*
 * A Windows Forms dialog for viewing and hand-editing a block's functional signature compensation
 * storage as raw XML text. SetBlock must be called first: it shows the block's names, reads the
 * stored XML blob into the text box and keeps that text as the baseline that Discard restores.
 * Reload reads the blob again. Save parses the edited text as XML and writes it back through a
 * data contract built over the same block.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
	public class SignatureCompensationForm : Form
	{
		private IFBlock m_Block;

		/// <summary>
		/// Text read by the most recent SetBlock. Reload does not update it, so Discard returns to
		/// the SetBlock value, not the last reloaded one.
		/// </summary>
		private string m_OriginalValue;

		private System.ComponentModel.IContainer m_Components;

		private Label m_LabelBlockName;

		private TextBox m_TbBlockName;

		private Label m_LabelCompStorage;

		private TextBox m_TbCompStorage;

		private Button m_ButtonClose;

		private Button m_ButtonSave;

		private Button m_ButtonDiscard;

		private Button m_ButtonReload;

		public SignatureCompensationForm()
		{
			InitializeComponent();
		}

		public void SetBlock(IFBlock block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			m_Block = block;
			m_TbBlockName.Text = block.BlockName + " [" + block.AbsoluteName + "]";
			// One assignment fills both the baseline and the text box with the same string.
			m_TbCompStorage.Text = (m_OriginalValue = ReadCompensationStorage(block));
		}

		/// <summary>
		/// Writes the text box content without the confirmation prompt. An XmlException from
		/// parsing reaches the caller.
		/// </summary>
		public void SaveToCompensationStorage()
		{
			string newValue = m_TbCompStorage.Text;
			SaveCompensationStorage(m_Block, newValue);
		}

		private string ReadCompensationStorage(IFBlock fBlock)
		{
			CoreXmlBlob property = new DataContractFunctionalSignatureCompensationStorage<IFunctionalSignatureCompensationData, FunctionalSignatureCompensationStorageBase>(new FunctionalSignatureCompensationStorageConverter(), fBlock).Property;
			// A null or zero-length blob yields an empty string, so a block without stored data
			// shows an empty text box.
			if (property != null && property.Length > 0)
			{
				return property.LoadAsXmlDocument().OuterXml;
			}
			return string.Empty;
		}

		private void SaveCompensationStorage(IFBlock fBlock, string newValue)
		{
			DataContractFunctionalSignatureCompensationStorage<IFunctionalSignatureCompensationData, FunctionalSignatureCompensationStorageBase> dataContractFunctionalSignatureCompensationStorage = new DataContractFunctionalSignatureCompensationStorage<IFunctionalSignatureCompensationData, FunctionalSignatureCompensationStorageBase>(new FunctionalSignatureCompensationStorageConverter(), fBlock);
			System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
			// Malformed text throws here, before the blob is touched, so the stored data stays
			// unchanged.
			xmlDocument.LoadXml(newValue);
			CoreXmlBlob coreXmlBlob = dataContractFunctionalSignatureCompensationStorage.Property;
			if (coreXmlBlob == null)
			{
				coreXmlBlob = new CoreXmlBlob();
			}
			coreXmlBlob.SaveFromXmlDocument(xmlDocument);
			// The blob is assigned back in every case, so a newly created blob gets stored as
			// well.
			dataContractFunctionalSignatureCompensationStorage.Property = coreXmlBlob;
		}

		private void ButtonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void ButtonSave_Click(object sender, EventArgs e)
		{
			// The text is only parsed as XML and not checked against a schema. Nothing is saved
			// unless the user clicks OK.
			if (MessageBox.Show("By clicking 'OK', you hereby ensure that the given xml is well formed and conforms to the xml schema definition!", "Attention! Corrupt data warning", MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				try
				{
					SaveCompensationStorage(m_Block, m_TbCompStorage.Text);
				}
				catch (System.Xml.XmlException ex)
				{
					// Only XML parse errors are caught and shown. Any other exception propagates.
					MessageBox.Show(ex.Message, Text);
				}
			}
		}

		private void ButtonDiscard_Click(object sender, EventArgs e)
		{
			m_TbCompStorage.Text = m_OriginalValue;
		}

		private void ButtonReload_Click(object sender, EventArgs e)
		{
			m_TbCompStorage.Text = ReadCompensationStorage(m_Block);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_Components != null)
			{
				m_Components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			m_LabelBlockName = new System.Windows.Forms.Label();
			m_TbBlockName = new System.Windows.Forms.TextBox();
			m_LabelCompStorage = new System.Windows.Forms.Label();
			m_TbCompStorage = new System.Windows.Forms.TextBox();
			m_ButtonClose = new System.Windows.Forms.Button();
			m_ButtonSave = new System.Windows.Forms.Button();
			m_ButtonDiscard = new System.Windows.Forms.Button();
			m_ButtonReload = new System.Windows.Forms.Button();
			SuspendLayout();
			m_LabelBlockName.AutoSize = true;
			m_LabelBlockName.Location = new System.Drawing.Point(12, 41);
			m_LabelBlockName.Name = "m_LabelBlockName";
			m_LabelBlockName.Size = new System.Drawing.Size(60, 13);
			m_LabelBlockName.TabIndex = 0;
			m_LabelBlockName.Text = "Blockname";
			m_TbBlockName.Location = new System.Drawing.Point(129, 41);
			m_TbBlockName.Name = "m_TbBlockName";
			m_TbBlockName.Size = new System.Drawing.Size(645, 20);
			m_TbBlockName.TabIndex = 1;
			m_LabelCompStorage.AutoSize = true;
			m_LabelCompStorage.Location = new System.Drawing.Point(12, 82);
			m_LabelCompStorage.Name = "m_LabelCompStorage";
			m_LabelCompStorage.Size = new System.Drawing.Size(111, 13);
			m_LabelCompStorage.TabIndex = 2;
			m_LabelCompStorage.Text = "CompensationStorage";
			m_TbCompStorage.Location = new System.Drawing.Point(129, 79);
			m_TbCompStorage.Multiline = true;
			m_TbCompStorage.Name = "m_TbCompStorage";
			m_TbCompStorage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			m_TbCompStorage.Size = new System.Drawing.Size(645, 279);
			m_TbCompStorage.TabIndex = 3;
			m_ButtonClose.Location = new System.Drawing.Point(129, 377);
			m_ButtonClose.Name = "m_ButtonClose";
			m_ButtonClose.Size = new System.Drawing.Size(75, 23);
			m_ButtonClose.TabIndex = 4;
			m_ButtonClose.Text = "Close";
			m_ButtonClose.UseVisualStyleBackColor = true;
			m_ButtonClose.Click += new System.EventHandler(ButtonClose_Click);
			m_ButtonSave.Location = new System.Drawing.Point(699, 377);
			m_ButtonSave.Name = "m_ButtonSave";
			m_ButtonSave.Size = new System.Drawing.Size(75, 23);
			m_ButtonSave.TabIndex = 5;
			m_ButtonSave.Text = "Save";
			m_ButtonSave.UseVisualStyleBackColor = true;
			m_ButtonSave.Click += new System.EventHandler(ButtonSave_Click);
			m_ButtonDiscard.Location = new System.Drawing.Point(387, 377);
			m_ButtonDiscard.Name = "m_ButtonDiscard";
			m_ButtonDiscard.Size = new System.Drawing.Size(75, 23);
			m_ButtonDiscard.TabIndex = 6;
			m_ButtonDiscard.Text = "Discard";
			m_ButtonDiscard.UseVisualStyleBackColor = true;
			m_ButtonDiscard.Click += new System.EventHandler(ButtonDiscard_Click);
			m_ButtonReload.Location = new System.Drawing.Point(306, 377);
			m_ButtonReload.Name = "m_ButtonReload";
			m_ButtonReload.Size = new System.Drawing.Size(75, 23);
			m_ButtonReload.TabIndex = 7;
			m_ButtonReload.Text = "Reload";
			m_ButtonReload.UseVisualStyleBackColor = true;
			m_ButtonReload.Click += new System.EventHandler(ButtonReload_Click);
			DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6f, 13f));
			DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
			ClientSize = new System.Drawing.Size(803, 416);
			Controls.Add(m_ButtonReload);
			Controls.Add(m_ButtonDiscard);
			Controls.Add(m_ButtonSave);
			Controls.Add(m_ButtonClose);
			Controls.Add(m_TbCompStorage);
			Controls.Add(m_LabelCompStorage);
			Controls.Add(m_TbBlockName);
			Controls.Add(m_LabelBlockName);
			Name = "SignatureCompensationForm";
			Text = "SignatureCompensation";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
