/*
 * Modal dialog with one auto-completing text box for picking an object by name. The static
 * ShowDialog builds the form, runs it and hands back the chosen ICoreObject only when the result
 * is OK. The constructor wires up the auto-completion state, a selected-solution tracker on the
 * text box and the completion provider. When the tracker raises SolutionSelected, the form stores
 * the object and sets DialogResult to OK, which closes it. The Close button returns Abort and is
 * also the Escape cancel button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.BASE.Multilingual_Text.MLTextDisplayImplementation;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Panel = Siemens.Automation.UI.Controls.Panel;
using Label = Siemens.Automation.UI.Controls.Label;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using Button = Siemens.Automation.UI.Controls.Button;
using static Siemens.Automation.UI.Dpi.DpiAwarenessHelper;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	public class SearchAndOpenDialogForm : DialogWindow
	{
		public static DialogResult ShowDialog(out ICoreObject selectedObject, IAutoCompletionSolutionProvider solutionProvider, IViewSessionState sessionState = null)
		{
			if (solutionProvider == null)
			{
				throw new ArgumentNullException(nameof(solutionProvider));
			}

			using (var form = new SearchAndOpenDialogForm(solutionProvider, sessionState))
			{
				DialogResult result = form.ShowDialog();
				// Any result other than OK, such as Abort from the Close button, leaves the out
				// value null.
				selectedObject = result == DialogResult.OK ? form.SelectedObject : null;
				return result;
			}
		}

		private ICoreObject SelectedObject { get; set; }

		private SearchAndOpenDialogForm(IAutoCompletionSolutionProvider solutionProvider, IViewSessionState sessionState = null)
		{
			InitializeComponent();

			// With a session state, completion history persists through it; otherwise a
			// persistence that keeps nothing is used.
			m_AutoCompletionState = sessionState == null
				? new AutoCompletionState(new NullAutoCompletionSessionInfoPersistence())
				: new AutoCompletionState(new ViewSessionStateAutoCompletionSessionInfoPersistence(sessionState));

			// Paired with DetachFrom in OnClosed; the text box stays attached for the dialog's
			// whole lifetime.
			m_AutoCompletionState.AttachTo(m_TxtInput);

			m_AutoCompletionSolutionProvider = solutionProvider;

			m_SelectedSolution = new Services.SearchAndOpen.SearchAndOpenSelectedSolution(m_TxtInput, new Services.AutoCompletion.SolutionTypeConverter(), null);
			m_SelectedSolution.SolutionSelected += SelectedSolution_SolutionSelected;

			AutoCompletionSupportFactory.CreateForControl(m_TxtInput, m_AutoCompletionSolutionProvider, m_SelectedSolution);
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribing drops the tracker's reference to this form.
			if (disposing && m_SelectedSolution != null)
			{
				m_SelectedSolution.SolutionSelected -= SelectedSolution_SolutionSelected;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Size is set before the Close button, because the button's X position is computed from
		/// Width.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();

			this.ApplyAutoScaleDimension();
			this.ApplyAutoScaleMode();

			SizeGripStyle = SizeGripStyle.Hide;
			MultiLanguageText = s_GotoBlockTitle;
			StartPosition = FormStartPosition.CenterParent;
			Size = new System.Drawing.Size(429, 139);

			m_LblInfo = new Label();
			m_LblInfo.Location = new System.Drawing.Point(10, 12);
			m_LblInfo.Size = new System.Drawing.Size(401, 24);
			m_LblInfo.MultiLanguageText = new MultiLanguageString("GotoBlockInfoLabel", typeof(Resources.GeneralResources));
			m_LblInfo.Name = "m_LblInfo";
			this.Controls.Add(m_LblInfo);

			m_Panel = new Panel();
			m_Panel.BackColor = System.Drawing.Color.FromArgb(178, 178, 178);
			m_Panel.Size = new System.Drawing.Size(429, 42);
			m_Panel.Location = new System.Drawing.Point(0, 68);
			m_Panel.Name = "m_Panel";
			this.Controls.Add(m_Panel);

			m_BtnClose = new Button();
			m_BtnClose.MultiLanguageText = new MultiLanguageString("BtnClose", typeof(Resources.GeneralResources));
			m_BtnClose.Location = new System.Drawing.Point(Width - 105, 12);
			m_BtnClose.Size = new System.Drawing.Size(90, 20);
			m_BtnClose.DialogResult = DialogResult.Abort;
			m_BtnClose.Name = "Button_Close";
			m_Panel.Controls.Add(m_BtnClose);

			m_TxtInput = new TextBox();
			m_TxtInput.Location = new System.Drawing.Point(12, 36);
			m_TxtInput.Size = new System.Drawing.Size(401, 18);
			m_TxtInput.InputMode = InputMode.Text;
			m_TxtInput.ShouldValidateValue = true;
			m_TxtInput.Validating += Input_Validating;
			m_TxtInput.Name = "Search_Input";
			this.Controls.Add(m_TxtInput);

			CancelButton = m_BtnClose;

			ResumeLayout();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// Avoid appending the AutoCompletionHint at start
			m_TxtInput.Text = string.Empty;

			// Focus goes to the input so the user can type right away.
			m_TxtInput.Focus();
		}

		protected override void OnClosed(EventArgs e)
		{
			m_AutoCompletionState.DetachFrom(m_TxtInput);
			base.OnClosed(e);
		}

		private void SelectedSolution_SolutionSelected(object sender, EventArgs eventArgs)
		{
			// If the browsable object is not an ICoreObject, SelectedObject becomes null and
			// Input_Validating then cancels validation.
			SelectedObject = m_SelectedSolution.GetSolution().GetBrowsable() as ICoreObject;
			DialogResult = DialogResult.OK;
		}

		private void Input_Validating(object sender, CancelEventArgs cancelEventArgs)
		{
			// Validation is only blocked when the dialog is closing with OK but no object was
			// resolved.
			if (DialogResult != DialogResult.OK)
			{
				return;
			}

			if (SelectedObject == null)
			{
				cancelEventArgs.Cancel = true;
			}
		}

		private static readonly MultiLanguageString s_GotoBlockTitle = new MultiLanguageString("GotoBlockTitle", typeof(Resources.GeneralResources));

		private readonly AutoCompletionState m_AutoCompletionState;
		private Button m_BtnClose;
		private TextBox m_TxtInput;
		private Label m_LblInfo;
		private Panel m_Panel;

		private readonly IAutoCompletionSolutionProvider m_AutoCompletionSolutionProvider;
		private readonly Services.SearchAndOpen.SearchAndOpenSelectedSolution m_SelectedSolution;
	}
}
