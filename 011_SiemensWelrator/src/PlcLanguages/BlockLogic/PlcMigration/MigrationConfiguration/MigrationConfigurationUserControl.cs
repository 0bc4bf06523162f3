/*
 * Shows two radio buttons under explanatory labels and keeps a shared
 * MigrationConfigurationViewSettings object in step with them. SetPayload stores the settings
 * object and checks the button that matches its current UseDecentralHardware value. Afterwards
 * each change of the central button writes the choice back into that same object, so the caller
 * reads the user's choice from the instance it handed over.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration.MigrationConfiguration
{
  /// <summary>
  /// Control shown in the migration configuration dialog to choose between central and decentral communication hardware.
  /// </summary>
  public class MigrationConfigurationUserControl : Automation.UI.Controls.UserControl
  {
    private MigrationConfigurationViewSettings m_ViewSettingsData;

    public MigrationConfigurationUserControl()
    {
      InitializeComponent();
      // Only the central button is observed, and the decentral choice is taken as its negation, so
      // the handler needs the settings from SetPayload before any change happens.
      m_CentralCommunicationHardwareRadio.CheckedChanged += OnCentralCheckedChanged;
    }

    internal void SetPayload(MigrationConfigurationViewSettings viewSettingsData)
    {
      m_ViewSettingsData = viewSettingsData;
      InitControlState();
    }

    private void InitControlState()
    {
      if (m_ViewSettingsData.UseDecentralHardware)
      {
        m_DecentralCommunicationHardware.Checked = true;
      }
      else
      {
        m_CentralCommunicationHardwareRadio.Checked = true;
      }
    }

    private void OnCentralCheckedChanged(object sender, EventArgs e)
    {
      // For example, checking central gives UseDecentralHardware false, and unchecking it gives
      // true.
      m_ViewSettingsData.UseDecentralHardware = !m_CentralCommunicationHardwareRadio.Checked;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        m_CentralCommunicationHardwareRadio = new Automation.UI.Controls.RadioButton();
        m_DecentralCommunicationHardware = new Automation.UI.Controls.RadioButton();
        m_CommunicationHardwareLabelOne = new Automation.UI.Controls.Label();
        m_CommunicationHardwareLabelTwo = new Automation.UI.Controls.Label();
        SuspendLayout();
        // 
        // m_CentralCommunicationHardwareRadio
        // 
        m_CentralCommunicationHardwareRadio.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        m_CentralCommunicationHardwareRadio.LabelLines = Automation.UI.Controls.LabelLine.Two;
        m_CentralCommunicationHardwareRadio.Location = new System.Drawing.Point(6, 92);
        m_CentralCommunicationHardwareRadio.Name = "m_CentralCommunicationHardwareRadio";
        m_CentralCommunicationHardwareRadio.Size = new System.Drawing.Size(564, 21);
        m_CentralCommunicationHardwareRadio.TabIndex = 0;
        m_CentralCommunicationHardwareRadio.TabStop = true;
        m_CentralCommunicationHardwareRadio.Tag = "Central";
        m_CentralCommunicationHardwareRadio.Text = new MultiLanguageString("PMig_Msg_CentralCommunication", typeof(MigrationConfigurationUserControl)).ToString();
        m_CentralCommunicationHardwareRadio.UseVisualStyleBackColor = true;
        // 
        // m_DecentralCommunicationHardware
        // 
        m_DecentralCommunicationHardware.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        m_DecentralCommunicationHardware.LabelLines = Automation.UI.Controls.LabelLine.Two;
        m_DecentralCommunicationHardware.Location = new System.Drawing.Point(6, 116);
        m_DecentralCommunicationHardware.Name = "m_DecentralCommunicationHardware";
        m_DecentralCommunicationHardware.Size = new System.Drawing.Size(564, 21);
        m_DecentralCommunicationHardware.TabIndex = 1;
        m_DecentralCommunicationHardware.TabStop = true;
        m_DecentralCommunicationHardware.Tag = "DeCentral";
        m_DecentralCommunicationHardware.Text = new MultiLanguageString("PMig_Msg_DecentralCommunication", typeof(MigrationConfigurationUserControl)).ToString();
        m_DecentralCommunicationHardware.UseVisualStyleBackColor = true;
        // 
        // m_CommunicationHardwareLabelOne
        // 
        m_CommunicationHardwareLabelOne.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        m_CommunicationHardwareLabelOne.LabelLines = Automation.UI.Controls.LabelLine.One;
        m_CommunicationHardwareLabelOne.Location = new System.Drawing.Point(3, 8);
        m_CommunicationHardwareLabelOne.Name = "m_CommunicationHardwareLabelOne";
        m_CommunicationHardwareLabelOne.SchemaType = Automation.UI.Controls.SchemaType.Normal;
        m_CommunicationHardwareLabelOne.Size = new System.Drawing.Size(564, 33);
        m_CommunicationHardwareLabelOne.Style = Automation.UI.Controls.LabelStyle.Label;
        m_CommunicationHardwareLabelOne.TabIndex = 2;
        m_CommunicationHardwareLabelOne.Tag = "";
        m_CommunicationHardwareLabelOne.Text = new MultiLanguageString("PMig_Msg_Explanation", typeof(MigrationConfigurationUserControl)).ToString();
        // 
        // m_CommunicationHardwareLabelTwo
        // 
        m_CommunicationHardwareLabelTwo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        m_CommunicationHardwareLabelTwo.LabelLines = Automation.UI.Controls.LabelLine.One;
        m_CommunicationHardwareLabelTwo.Location = new System.Drawing.Point(3, 52);
        m_CommunicationHardwareLabelTwo.Name = "m_CommunicationHardwareLabelTwo";
        m_CommunicationHardwareLabelTwo.SchemaType = Automation.UI.Controls.SchemaType.Normal;
        m_CommunicationHardwareLabelTwo.Size = new System.Drawing.Size(564, 24);
        m_CommunicationHardwareLabelTwo.Style = Automation.UI.Controls.LabelStyle.Label;
        m_CommunicationHardwareLabelTwo.TabIndex = 3;
        m_CommunicationHardwareLabelTwo.Tag = "";
        m_CommunicationHardwareLabelTwo.Text = new MultiLanguageString("PMig_Msg_Question", typeof(MigrationConfigurationUserControl)).ToString();
        // 
        // MigrationConfigurationUserControl
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(m_CommunicationHardwareLabelTwo);
        Controls.Add(m_CommunicationHardwareLabelOne);
        Controls.Add(m_DecentralCommunicationHardware);
        Controls.Add(m_CentralCommunicationHardwareRadio);
        Name = "MigrationConfigurationUserControl";
        Size = new System.Drawing.Size(570, 149);
        ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private Automation.UI.Controls.RadioButton m_CentralCommunicationHardwareRadio;
    private Automation.UI.Controls.RadioButton m_DecentralCommunicationHardware;
    private Automation.UI.Controls.Label m_CommunicationHardwareLabelOne;
    private Automation.UI.Controls.Label m_CommunicationHardwareLabelTwo;
  }

  internal class MigrationConfigurationViewSettings
  {
    /// <summary>
    /// Whether decentral communication hardware is selected.
    /// </summary>
    public bool UseDecentralHardware { get; set; }
  }

}
