/*
 * Edits the source settings of an HMI table column, either in place or inside a drop-down/dialog.
 * Start opens a transaction, takes the HmiTableColumn behind the type descriptor context,
 * initialises its source and reads its source type. That source type picks which label-and-field
 * layout CreateTableColumnControl builds inside a TemplateUIEditorHost. Enter, F2, focus loss and
 * the OK button set saveTableColumnSource; Escape and Cancel clear it. End hands that flag to
 * SetTableColumnSourceProperties, finishes the transaction and disposes the hosted fields. Start
 * must come before End, and Dispose releases a transaction that End did not finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.TextManagement;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.Extensions;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
    public class TableColumnControl : TemplateUIEditorControl, IAdvancedDropDownHolderSupport, IKeyPressed
    {
        #region - members -
        /// <summary>
        /// Decides whether End keeps (true) or discards (false) the edited source. Start sets it
        /// when the value is non-null, and OK or a commit sets it. Cancel or Escape clears it, and
        /// End resets it at the end.
        /// </summary>
        private bool saveTableColumnSource = false;
        /// <summary>
        /// Taken from the type descriptor context in Start; when it has a non-null Context, that
        /// context replaces the one set by base.Start.
        /// </summary>
        private IUITypeAdapter uiTypeAdapter = null;
        /// <summary>
        /// Source type read from the column in Start; CreateTableColumnControl switches on it to
        /// choose the layout, and it keeps its previous value when Start finds no table column.
        /// </summary>
        private TableColumnType kindOfColumn;
        /// <summary>
        /// One host for the control's lifetime: End disposes its children and detaches it, and the
        /// next Start adds new children and re-attaches it.
        /// </summary>
        TemplateUIEditorHost templateUIEditorHost = new TemplateUIEditorHost();
        /// <summary>
        /// Chooses the background colour, whether parent containers are resized to this control,
        /// and whether losing focus commits the edit.
        /// </summary>
        private bool isInplace = false;
        /// <summary>
        /// Opened in Start, finished in End, and released in Dispose if End did not run.
        /// </summary>
        private UtahTransaction transaction = null;

        #endregion

        /// <summary>
        /// The parameterless form builds the non-in-place (dialog) variant.
        /// </summary>
        public TableColumnControl()
            : this(false)
        {
        }

        public TableColumnControl(bool isInplace)
        {
            // These base flags are what the IAdvancedDropDownHolderSupport properties below
            // report, enabling the button and user resizing.
            advancedButtonSupport = true;
            bResizeSupported = true;
            this.isInplace = isInplace;
        }

        #region - IAdvancedDropDownHolderSupport Members -

        bool IAdvancedDropDownHolderSupport.ButtonSupport
        {
            get { return advancedButtonSupport; }
        }

        void IAdvancedDropDownHolderSupport.OnOK()
        {
            //Get the new TableColumnSource if OK is pressed
            saveTableColumnSource = true;                                    
        }

        void IAdvancedDropDownHolderSupport.OnCancel()
        {
            //No changes if Cancel is pressed
            saveTableColumnSource = false;
            advancedButtonSupportCancelPressed = true;            
        }

        bool IAdvancedDropDownHolderSupport.SupportUserResize
        {
            get { return bResizeSupported; }
        }
        #endregion

        #region UITypeEditorControl members & functions
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                selectedObject = null;

                // dispose ref counted transaction
                if (transaction != null)
                {
                    // A transaction that implements IDisposable is released through Dispose; any
                    // other kind is cancelled.
                    IDisposable refCountedTransaction = transaction as IDisposable;
                    if (refCountedTransaction != null)
                    {
                        refCountedTransaction.Dispose();
                    }
                    else
                    {
                        transaction.Cancel();
                    }
                    // Clearing the field keeps a second Dispose call from releasing the
                    // transaction again.
                    transaction = null;
                }
            }
            base.Dispose(disposing);
        }
      
        /// <summary>
        /// The transaction is opened before the null check, so it exists even when no UI is built
        /// and End or Dispose still has to finish it.
        /// </summary>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            base.Start(typeContext, context, value);

            MultiLanguageString name = new MultiLanguageString("SourceSettings", this.GetType());
            transaction = UtahTransaction.CreateTransaction(name, this.context, true);

            // With a null value no controls are created and the save flag stays false.
            if (value == null)
            {
                return;
            }

            // Saving is the default once a value exists; Escape or Cancel clears it later.
            saveTableColumnSource = true;


            if (this.typeContext != null &&
                this.typeContext.Instance is IHmiObject)
            {
                // If the unwrapped object is not an HmiTableColumn, SelectedObject becomes null
                // and End skips the save call through the null-conditional.
                SelectedObject = (this.typeContext.Instance as IHmiObject).BaseHmiObject as HmiTableColumn;
                HmiTableColumn tableColumn = SelectedObject as HmiTableColumn;
                if (tableColumn != null)
                {
                    // The column's source is initialised before its ProxySourceType is read for
                    // the layout choice.
                    tableColumn.InitTableColumnSource();
                    kindOfColumn = tableColumn.ProxySourceType;
                }

                // Getting the UITypeAdapter
                uiTypeAdapter =
                    typeContext.GetService(typeof(IUITypeAdapter)) as IUITypeAdapter;
                if (uiTypeAdapter != null &&
                    uiTypeAdapter.Context != null)
                {
                    this.context = uiTypeAdapter.Context;
                }
            }

            // Falls back to the argument only when neither the base call nor the adapter supplied
            // a context.
            if (this.context == null)
            {
                this.context = context;
            }

            // Runs last because CreateTableColumnControl reads both kindOfColumn and context,
            // which are settled above.
            InitializeComponent();

        }

        /// <summary>
        /// The flag is applied to the column before the transaction is finished, so the source
        /// change is part of that transaction.
        /// </summary>
        public override void End()
        {
            (SelectedObject as HmiTableColumn)?.SetTableColumnSourceProperties(saveTableColumnSource);
            if (transaction != null)
            {
                UtahTransaction.FinishUtahTransaction(transaction, true);
                transaction = null;
            }
            base.End();
            selectedObject = null;
            // Children are copied out and removed from the host before disposal, so the loop never
            // walks a collection that disposing changes; the host itself is only detached by
            // Controls.Clear below.
            Control[] editorChildren = new Control[templateUIEditorHost.Controls.Count];
            templateUIEditorHost.Controls.CopyTo(editorChildren, 0);
            templateUIEditorHost.Controls.Clear();
            foreach (Control editorChild in editorChildren)
            {
                editorChild.Dispose();
            }
            saveTableColumnSource = false;
            Controls.Clear();
        }

        /// <summary>
        /// Re-entrancy guards: ProcessDialogKey, UndoChanges and CommitChanges each return at once
        /// when already running, so a nested call made from a KeyPressed handler does not recurse.
        /// </summary>
        private bool inProcessDialogKey = false;
        /// <summary>
        /// Also read by OnLeave, so focus loss while Escape is being handled does not commit.
        /// </summary>
        private bool inUndoChanges;
        private bool inCommitChanges;

        /// <summary>
        /// Always shows the fixed text "[...]" and ignores assignments; the edited data reaches the
        /// column in End, not through Value.
        /// </summary>
        public override object Value
        {
            get { return "[...]"; }
            set {  }
        }

        #endregion

        #region Overrides

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (isInplace && !inUndoChanges)
            {
                // In-place editing commits when focus leaves the control, unless Escape is
                // cancelling the edit.
                this.CommitChanges(Keys.F2);
            }
        }

       
        /// <summary>
        /// Enter and F2 commit, Escape discards, and other keys go to the base class. Example:
        /// Enter with no KeyPressed subscriber becomes F4. CommitChanges then sets the save flag
        /// and raises nothing, and base.ProcessDialogKey receives F4 instead of Enter.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (inProcessDialogKey)
            {
                // A nested call reports the key as unhandled instead of committing a second time.
                return false;
            }

            bool processed = false;

            inProcessDialogKey = true;
            try
            {
                if (keyData == Keys.Enter || keyData == Keys.F2)
                {
                    if (keyData == Keys.Enter && KeyPressed == null)
                    {
                        keyData = Keys.F4;
                    }

                    CommitChanges(keyData);

                    processed = base.ProcessDialogKey(keyData);
                }
                else if (keyData == Keys.Escape)
                {
                    // Escape is reported as handled and never reaches the base class.
                    UndoChanges(keyData);

                    // Escape finishes the editing session
                    processed = true;
                }
                else
                {
                    processed = base.ProcessDialogKey(keyData);
                }

                return processed;
            }
            finally
            {
                // The guard is reset even if a handler throws, so later keys are still processed.
                inProcessDialogKey = false;
            }
        }

        /// <summary>
        /// Clears the save flag, then lets a KeyPressed subscriber act on the key; without one the
        /// editor closes itself.
        /// </summary>
        private void UndoChanges(Keys keyData)
        {
            if (inUndoChanges)
            {
                return;
            }

            inUndoChanges = true;
            try
            {
                saveTableColumnSource = false;

                if (this.KeyPressed != null)
                {
                    KeyPressed(this, new KeyEventArgs(keyData));
                }
                else
                {
                    this.CloseEditor();
                }
            }
            finally
            {
                inUndoChanges = false;
            }
        }

        /// <summary>
        /// Sets the save flag and notifies any KeyPressed subscriber. Unlike UndoChanges, it does
        /// not close the editor when there is no subscriber.
        /// </summary>
        private void CommitChanges(Keys keyData)
        {
            if (inCommitChanges)
            {
                return;
            }

            inCommitChanges = true;
            try
            {
                saveTableColumnSource = true;

                if (this.KeyPressed != null)
                {
                    KeyPressed(this, new KeyEventArgs(keyData));
                }
            }
            finally
            {
                inCommitChanges = false;
            }
        }

        #endregion

        #region - private functions -
        /// <summary>
        /// Builds the layout first, so Height and Width are final before the in-place branch copies
        /// them to the parent and grandparent containers.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.CreateTableColumnControl();

            this.ResumeLayout(false);

            if (isInplace)
            {
                this.BackColor = Colors.DialogBackgroundDefault;

                if (this.Parent != null)
                {
                    this.Parent.Height = this.Height;
                    this.Parent.Width = this.Width;
                    if (this.Parent.Parent != null)
                    {
                        this.Parent.Parent.Height = this.Height;
                        this.Parent.Parent.Width = this.Width;
                    }
                }
            }
            else
            {
                // in a dialog
                this.BackColor = Colors.DialogBackgroundLightLight;
            }
        }

        /// <summary>
        /// Applies the base resources, sizes this control from the layout for kindOfColumn, then
        /// binds the host to context and SelectedObject and gives it the same size.
        /// </summary>
        private void CreateTableColumnControl()
        {
            //
            // TableColumnControl
            //

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableColumnControl));
            resources.ApplyResources(this, "$this");
            this.Name = "TableColumnControl";

            // Pulse-triggered real-time and archive kinds add their fields and return their
            // resource size; every other kind uses the base "$this.Size" with an empty host.
            switch(kindOfColumn)
            {
                case TableColumnType.PulseTriggeredRealTime:
                    {
                        this.Size = SetPulseTriggeredRealTimeControl(resources);
                    }
                    break;

                case TableColumnType.Archive:
                    {
                        this.Size = SetArchiveControl(resources);
                    }
                    break;

                default:
                    {
                        this.Size = (Size)resources.GetObject("$this.Size");
                    }
                    break;
            }

            templateUIEditorHost.SuspendLayout();

            templateUIEditorHost.SnapInContext = context;
            templateUIEditorHost.SelectedObject = SelectedObject;

            //
            // templateUIEditorHost
            //
            templateUIEditorHost.Name = "templateUIEditorHost";
            templateUIEditorHost.AnimationIndex = 0;
            // Depends on the switch above having set this.Size first.
            templateUIEditorHost.Size = this.Size;
            templateUIEditorHost.BackColor = Colors.GridNoInputBackground;
            templateUIEditorHost.Dock = System.Windows.Forms.DockStyle.None;
            templateUIEditorHost.Location = new System.Drawing.Point(0, 0);
            templateUIEditorHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            templateUIEditorHost.TabIndex = 0;
            templateUIEditorHost.TextDisplay = null;
            templateUIEditorHost.ResumeLayout(false);                      
         
            this.Controls.Add(templateUIEditorHost);
        }

        /// <summary>
        /// Adds two labelled UITypeControl fields, Archive and ArchiveEntry, to the host; positions
        /// and texts come from the resources and the size from "ArchiveControl.Size".
        /// </summary>
        System.Drawing.Size SetArchiveControl(ComponentResourceManager resources)
        {
            System.Drawing.Size controlSize;

            Label labelArchive = new Label();
            Label labelArchiveEntry = new Label();
            var uiTCArchive = new UITypeControl();
            var uiTCArchiveEntry = new UITypeControl();

            resources.ApplyResources(labelArchive, "labelArchive");
            labelArchive.Name = "labelArchive";
            labelArchive.AutoSize = true;
            labelArchive.Image = null;
            labelArchive.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            labelArchive.ImageIndex = 0;
            labelArchive.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            resources.ApplyResources(labelArchiveEntry, "labelArchiveEntry");
            labelArchiveEntry.Name = "labelArchiveEntry";
            labelArchiveEntry.AutoSize = true;
            labelArchiveEntry.Image = null;
            labelArchiveEntry.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            labelArchiveEntry.ImageIndex = 0;
            labelArchiveEntry.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            resources.ApplyResources(uiTCArchive, "uiTCArchive");
            uiTCArchive.Name = "uiTCArchive";
            uiTCArchive.BorderStyleFlat = System.Windows.Forms.BorderStyle.FixedSingle;
            uiTCArchive.Tag = "Archive";
            uiTCArchive.TextAlign = (System.Drawing.ContentAlignment)((resources.GetObject("uiTCArchive.TextAlign")));

            resources.ApplyResources(uiTCArchiveEntry, "uiTCArchiveEntry");
            uiTCArchiveEntry.Name = "uiTCArchiveEntry";
            uiTCArchiveEntry.BorderStyleFlat = System.Windows.Forms.BorderStyle.FixedSingle;
            uiTCArchiveEntry.Tag = "ArchiveEntry";

            this.templateUIEditorHost.Controls.AddRange(
                new System.Windows.Forms.Control[] {
                    uiTCArchiveEntry,
                    uiTCArchive,
                    labelArchiveEntry,
                    labelArchive
                });

            // This size becomes the size of both this control and the host in
            // CreateTableColumnControl.
            controlSize = (System.Drawing.Size)resources.GetObject("ArchiveControl.Size");

            return controlSize;
        }

        /// <summary>
        /// Adds a Tag field and a Pulse field with their labels plus a pulse unit label; labelPulse
        /// and labelPulseUnit share the Tag value "Pulse".
        /// </summary>
        System.Drawing.Size SetPulseTriggeredRealTimeControl(ComponentResourceManager resources)
        {
            System.Drawing.Size controlSize;

            Label labelTag = new Label();
            Label labelPulse = new Label();
            Label labelPulseUnit = new Label();

            var uiTCTag = new UITypeControl();
            var uiTCPulse = new UITypeControl();

            // This size becomes the size of both this control and the host in
            // CreateTableColumnControl.
            controlSize = (System.Drawing.Size)resources.GetObject("PulseTriggeredRealTimeControl.Size");

            resources.ApplyResources(labelTag, "labelTag");
            labelTag.Name = "labelTag";
            labelTag.AutoSize = true;
            labelTag.Tag = "Tag";
            labelTag.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            resources.ApplyResources(uiTCTag, "uiTCTag");
            uiTCTag.Name = "uiTCTag";
            uiTCTag.BorderStyleFlat = System.Windows.Forms.BorderStyle.FixedSingle;
            uiTCTag.Tag = "Tag";

            resources.ApplyResources(labelPulse, "labelPulse");
            labelPulse.Name = "labelPulse";
            labelPulse.AutoSize = true;
            labelPulse.Tag = "Pulse";
            labelPulse.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            resources.ApplyResources(uiTCPulse, "uiTCPulse");
            uiTCPulse.Name = "uiTCPulse";
            uiTCPulse.BorderStyleFlat = System.Windows.Forms.BorderStyle.FixedSingle;
            uiTCPulse.Tag = "Pulse";
         
            resources.ApplyResources(labelPulseUnit, "labelPulseUnit");
            labelPulseUnit.Name = "labelPulseUnit";
            labelPulseUnit.AutoSize = true;
            labelPulseUnit.Tag = "Pulse";

            this.templateUIEditorHost.Controls.AddRange(
                new System.Windows.Forms.Control[] {
                    labelTag,
                    uiTCTag,
                    labelPulse,
                    uiTCPulse,
                    labelPulseUnit
                });

            return controlSize;
        }

       
        #endregion

        /// <summary>
        /// Whether a subscriber exists changes key handling: without one, Enter is passed on as F4
        /// and Escape closes the editor directly.
        /// </summary>
        public event KeyEventHandler KeyPressed;
    }
}
