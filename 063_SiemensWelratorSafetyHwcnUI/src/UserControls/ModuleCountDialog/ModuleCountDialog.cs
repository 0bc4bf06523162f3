/*
 * A fixed-size modal dialog asks how many failsafe modules a station really has. The constructor
 * copies the selected modules. It takes as the projected list those modules behind the head module
 * that are both failsafe-capable and IDB-capable, and that list's count sets the spinner's start
 * value and maximum. On OK with a count from 1 up to that count, the dialog sets the new number on
 * every projected module, cancels the head module's operations, then identifies and verifies the
 * selected modules. A count of 0, or Cancel, cancels operations, resets the projected modules to
 * the projected count and reports Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Automation.UI.Dpi;
using Panel = Siemens.Automation.UI.Controls.Panel;
using Button = Siemens.Automation.UI.Controls.Button;
using Label = Siemens.Automation.UI.Controls.Label;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using PictureBox = global::Siemens.Automation.UI.Controls.PictureBox;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.ModuleCountDialog
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    public class ModuleCountDialog : DialogWindow
    {
        private PictureBox m_Icon;
        /// <summary>
        /// Copy of the modules passed in; these are identified, verified and possibly cancelled on
        /// OK.
        /// </summary>
        private readonly List<IFailsafeNoDilModule> m_Modules;
        /// <summary>
        /// Snapshot taken at construction; its Count is the spinner's upper bound and the value
        /// used for a reset.
        /// </summary>
        private readonly List<IFailsafeNoDilModule> m_ProjectedFModules;
        private readonly IFailsafeNoDilHeadModule m_HeadModule;
        private IContainer m_Components;
        private Panel m_PanelFooter;
        private Button m_ButtonCancel;
        private Button m_ButtonOK;
        private NumericUpDown m_NumvericUpDownModuleCount;
        private Panel m_PanelMain;
        private Label m_LabelAssignNewNumberOfModules;
        private Label m_LabelWrongNumberOfModulesMessage;

        internal ModuleCountDialog(IEnumerable<IFailsafeNoDilModule> selectedModules, IFailsafeNoDilHeadModule headModule)
        {
            m_HeadModule = headModule;
            m_Modules = new List<IFailsafeNoDilModule>(selectedModules);
            m_ProjectedFModules = new List<IFailsafeNoDilModule>(
                        headModule.ModulesBehindHeadModule.Where(module => (module.IsFailsafeCapableModule && module.IsIDBCapableModule)));

            StartDialog();
            // The result stays Cancel unless ButtonOkClicked takes the accepting branch.
            DialogResult = DialogResult.Cancel;
        }

        private void StartDialog()
        {
            InitializeComponent();

            // Fixed size of the dialog.
            MinimumSize = Size;
            MaximumSize = Size;

            // Create the icon.
            m_Icon = new PictureBox
            {
                Location = new Point(15, 10),
                Height = 48,
                Width = 48,
                Image = Resources.Resources.ICO_PE_InfoWarning_Big.ToBitmap()
            };
            m_PanelMain.Controls.Add(m_Icon);

            // Set the theme colors and positions.
            m_PanelFooter.BackColor = Theme.Color.DialogDark;
            m_PanelFooter.Font = Theme.Font.Default;

            // Places the footer 30 pixels above the bottom edge, measured from the current Height.
            m_PanelFooter.Location = new Point(0, (Height - m_PanelFooter.Height - 30));

            // Set up the inputbox
            m_NumvericUpDownModuleCount.Value = m_ProjectedFModules.Count;
            m_NumvericUpDownModuleCount.Maximum = m_ProjectedFModules.Count;
            m_NumvericUpDownModuleCount.Minimum = 0;
            m_NumvericUpDownModuleCount.Increment = 1;
            m_NumvericUpDownModuleCount.TextInput = false;
            m_NumvericUpDownModuleCount.Text = m_ProjectedFModules.Count.ToString();

            UpdateUILanguage();
        }

        private void UpdateUILanguage()
        {
            Text = new Automation.Basics.MultiLanguageString("LabelModuleCountTitle", typeof(Resources.Resources)).ToString();

            m_ButtonOK.Text = new Automation.Basics.MultiLanguageString("ButtonOK", typeof(Resources.Resources)).ToString();
            m_ButtonCancel.Text = new Automation.Basics.MultiLanguageString("ButtonCancel", typeof(Resources.Resources)).ToString();
            m_LabelWrongNumberOfModulesMessage.Text = new Automation.Basics.MultiLanguageString("LabelWrongNumberOfModulesMessage", typeof(Resources.Resources)).ToString();
            m_LabelAssignNewNumberOfModules.Text = new Automation.Basics.MultiLanguageString("LabelAssignNewNumberOfModulesMessage", typeof(Resources.Resources)).ToString();
        }

        private void IdentifyAllSelectedModules()
        {
            foreach (IFailsafeNoDilModule selectedModule in m_Modules)
            {
                selectedModule.IdentifyDevice();
            }
        }

        private void VerifyIdentificationForAllSelectedModules()
        {
            foreach (IFailsafeNoDilModule selectedModule in m_Modules)
            {
                selectedModule.VerifyDeviceIdentification(true);
            }
        }

        private void CancelAllCurrentOperations()
        {
            m_HeadModule.CancelFALOperations();
        }

        /// <summary>
        /// Resets by giving every projected module the full projected count.
        /// </summary>
        private void CancelAndResetAllModules()
        {
            CancelAllCurrentOperations();
            SetModuleNumberOfAllProjectedModules((byte)m_ProjectedFModules.Count);
        }

        private void SetModuleNumberOfAllProjectedModules(byte moduleNumber)
        {
            foreach (IFailsafeNoDilModule module in m_ProjectedFModules)
            {
                module.SetNewNumberOfFModules(moduleNumber);
            }
        }

        private void ButtonOkClicked(object sender, EventArgs e)
        {
            // OK is set first; the else branch resets the modules and reports Cancel instead, so
            // the caller sees Cancel for a count of 0.
            DialogResult = DialogResult.OK;

            // Example: with 4 projected modules and an entry of 3, every projected module gets 3.
            // Operations are cancelled only after that, before the selected modules are identified
            // and verified.
            if (m_NumvericUpDownModuleCount.Value > 0 && Convert.ToInt32(m_NumvericUpDownModuleCount.Value) <= m_ProjectedFModules.Count)
            {
                SetModuleNumberOfAllProjectedModules(Convert.ToByte(m_NumvericUpDownModuleCount.Value));
                CancelAllCurrentOperations();
                IdentifyAllSelectedModules();
                VerifyIdentificationForAllSelectedModules();

                foreach (var module in m_Modules)
                {
                    // Any selected module whose address assignment has neither succeeded nor
                    // aborted is cancelled.
                    if (module.AddressAssignmentState != ModuleStatus.F_AddressAssignmentSucceeded 
                        && module.AddressAssignmentState != ModuleStatus.F_AddressAssignmentAborted)
                    {
                        module.CancelFAddressAssignment();
                    }
                }
            }
            else
            {
                DialogResult = DialogResult.Cancel;
                CancelAndResetAllModules();
            }
            // Both branches close the dialog after the result is set.
            Close();
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            CancelAndResetAllModules();
            Close();
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Click handlers are unhooked and the button references dropped only when m_Components is
        /// not null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Components != null)
            {
                m_Components.Dispose();

                if (m_ButtonCancel != null)
                {
                    m_ButtonCancel.Click -= ButtonCancelClick;
                    m_ButtonCancel = null;
                }

                if (m_ButtonOK != null)
                {
                    m_ButtonOK.Click -= ButtonOkClicked;
                    m_ButtonOK = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. StartDialog later replaces the footer colour, font and position, the
        /// window size limits and every text set here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ModuleCountDialog));
            m_PanelFooter = new Panel();
            m_ButtonCancel = new Button();
            m_ButtonOK = new Button();
            m_PanelMain = new Panel();
            m_LabelWrongNumberOfModulesMessage = new Label();
            m_LabelAssignNewNumberOfModules = new Label();
            m_NumvericUpDownModuleCount = new NumericUpDown();
            m_PanelFooter.SuspendLayout();
            m_PanelMain.SuspendLayout();
            ((ISupportInitialize)(m_NumvericUpDownModuleCount)).BeginInit();
            SuspendLayout();
            // 
            // m_PanelFooter
            // 
            m_PanelFooter.BackColor = Color.FromArgb(178, 178, 178);
            m_PanelFooter.Controls.Add(m_ButtonCancel);
            m_PanelFooter.Controls.Add(m_ButtonOK);
            m_PanelFooter.Location = new Point(0, 137);
            m_PanelFooter.Name = "m_PanelFooter";
            m_PanelFooter.Size = new Size(512, 46);
            m_PanelFooter.TabIndex = 0;
            // 
            // m_ButtonCancel
            // 
            m_ButtonCancel.DialogResult = DialogResult.No;
            m_ButtonCancel.IconDisabled = (Bitmap)resources.GetObject("m_ButtonCancel.IconDisabled");
            m_ButtonCancel.IconDown = (Bitmap)resources.GetObject("m_ButtonCancel.IconDown");
            m_ButtonCancel.IconNormal = (Bitmap)resources.GetObject("m_ButtonCancel.IconNormal");
            m_ButtonCancel.IconOver = (Bitmap)resources.GetObject("m_ButtonCancel.IconOver");
            m_ButtonCancel.Location = new Point(424, 13);
            m_ButtonCancel.Name = "m_ButtonCancel";
            m_ButtonCancel.Size = new Size(73, 20);
            m_ButtonCancel.TabIndex = 1;
            m_ButtonCancel.Text = @"Cancel";
            m_ButtonCancel.UseVisualStyleBackColor = false;
            m_ButtonCancel.Click += ButtonCancelClick;
            // 
            // m_ButtonOK
            // 
            m_ButtonOK.DialogResult = DialogResult.Yes;
            m_ButtonOK.IconDisabled = (Bitmap)resources.GetObject("m_ButtonOK.IconDisabled");
            m_ButtonOK.IconDown = (Bitmap)resources.GetObject("m_ButtonOK.IconDown");
            m_ButtonOK.IconNormal = (Bitmap)resources.GetObject("m_ButtonOK.IconNormal");
            m_ButtonOK.IconOver = (Bitmap)resources.GetObject("m_ButtonOK.IconOver");
            m_ButtonOK.Location = new Point(345, 13);
            m_ButtonOK.Name = "m_ButtonOK";
            m_ButtonOK.Size = new Size(73, 20);
            m_ButtonOK.TabIndex = 0;
            m_ButtonOK.Text = @"OK";
            m_ButtonOK.UseVisualStyleBackColor = false;
            m_ButtonOK.Click += ButtonOkClicked;
            // 
            // m_PanelMain
            // 
            m_PanelMain.Controls.Add(m_LabelWrongNumberOfModulesMessage);
            m_PanelMain.Controls.Add(m_LabelAssignNewNumberOfModules);
            m_PanelMain.Controls.Add(m_NumvericUpDownModuleCount);
            m_PanelMain.Location = new Point(0, 0);
            m_PanelMain.Name = "m_PanelMain";
            m_PanelMain.Size = new Size(512, 131);
            m_PanelMain.TabIndex = 1;
            // 
            // m_LabelWrongNumberOfModulesMessage
            // 
            m_LabelWrongNumberOfModulesMessage.LabelLines = LabelLine.OneLine;
            m_LabelWrongNumberOfModulesMessage.Location = new Point(88, 20);
            m_LabelWrongNumberOfModulesMessage.Name = "m_LabelWrongNumberOfModulesMessage";
            m_LabelWrongNumberOfModulesMessage.SchemaType = SchemaType.Body;
            m_LabelWrongNumberOfModulesMessage.Size = new Size(420, 32);
            m_LabelWrongNumberOfModulesMessage.Style = LabelStyle.Text;
            m_LabelWrongNumberOfModulesMessage.TabIndex = 1;
            m_LabelWrongNumberOfModulesMessage.Text = @"There are more projected failsafe modules than can be found on the station.";
            // 
            // m_LabelAssignNewNumberOfModules
            // 
            m_LabelAssignNewNumberOfModules.Font = new Font("Siemens IxsaLor Basic", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            m_LabelAssignNewNumberOfModules.LabelLines = LabelLine.OneLine;
            m_LabelAssignNewNumberOfModules.Location = new Point(88, 57);
            m_LabelAssignNewNumberOfModules.Name = "m_LabelAssignNewNumberOfModules";
            m_LabelAssignNewNumberOfModules.SchemaType = SchemaType.Body;
            m_LabelAssignNewNumberOfModules.Size = new Size(420, 34);
            m_LabelAssignNewNumberOfModules.Style = LabelStyle.Text;
            m_LabelAssignNewNumberOfModules.TabIndex = 0;
            m_LabelAssignNewNumberOfModules.Text = @"Please enter the correct number of modules in your station.";
            // 
            // m_NumvericUpDownModuleCount
            // 
            m_NumvericUpDownModuleCount.DisplayContextMenu = true;
            m_NumvericUpDownModuleCount.Location = new Point(88, 95);
            m_NumvericUpDownModuleCount.MaxLength = 128;
            m_NumvericUpDownModuleCount.Modified = false;
            m_NumvericUpDownModuleCount.Name = "m_NumvericUpDownModuleCount";
            m_NumvericUpDownModuleCount.PromptText = null;
            m_NumvericUpDownModuleCount.ShouldValidateValue = true;
            m_NumvericUpDownModuleCount.ShowPromptText = false;
            m_NumvericUpDownModuleCount.ShowUnitText = false;
            m_NumvericUpDownModuleCount.Size = new Size(191, 26);
            m_NumvericUpDownModuleCount.TabIndex = 0;
            m_NumvericUpDownModuleCount.UnitText = null;
            // 
            // ModuleCountDialog
            // 
            AcceptButton = m_ButtonOK;
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6F, 14F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            CancelButton = m_ButtonCancel;
            ClientSize = new Size(512, 182);
            Controls.Add(m_PanelMain);
            Controls.Add(m_PanelFooter);
            Name = "ModuleCountDialog";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = @"Confirm failsafe address assignment";
            m_PanelFooter.ResumeLayout(false);
            m_PanelMain.ResumeLayout(false);
            ((ISupportInitialize)(m_NumvericUpDownModuleCount)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
