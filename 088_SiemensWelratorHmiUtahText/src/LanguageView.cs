/*
 * Builds a language settings view with a General panel and a project-language panel. The General
 * panel holds editing and reference language combo boxes, and the project-language panel holds a
 * culture list. InitializeComponent creates the controls and localized captions,
 * DoInitializeUtahComponent feeds all three controls from the snap-in's LanguageViewData, and
 * OnLoad then lays them out from measured text sizes. Clicking a list entry raises a string event
 * with its text, and the search members expose list items through a single "Text" column while
 * declining replacement. A UI culture change reloads the captions and tells each control to
 * refresh itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Text;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Theme = Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.CrossReference;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Overrides GridViewBase hooks for commands, selection, search and culture changes; the
    /// control fields stay null until InitializeComponent runs, and the controls carry no data
    /// until DoInitializeUtahComponent runs.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
         Justification = "Should refer to several other projects")]
    public class LanguageView : GridViewBase
    {
        #region add

        private LanguageComboBoxX cbEditLang;
        private LanguageComboBoxX cbRefLang;
        private CultureListView cultureListView;
        private Label lbEditLang;
        private Label lbRefLang;
        private GroupPanel gpGeneral;
        private GroupPanel gpPrjLang;
        /// <summary>
        /// Every caption lookup passes a key plus an English fallback text; OnCultureChanged
        /// replaces this instance with one built from the current viewResourceManager.
        /// </summary>
        private SafeResourceManager safeResourceManager;
        #endregion

        #region Construction
        public LanguageView()
            : base()
        {
            // SetAutotestId and SetAutotestInfo both dereference cultureListView, so
            // InitializeComponent must already have created it by the time these calls run.
            showHeadline = false;
            SetAutotestId();
            SetAutotestInfo();
        }
        #endregion

        #region DoInitialize

        /// <summary>
        /// Runs the base initialization first, then creates this view's own controls.
        /// </summary>
        protected override void DoInitializeComponent()
        {
            base.DoInitializeComponent();
            InitializeComponent();
        }

        /// <summary>
        /// Creates the controls and sets captions from resources with fallbacks. Labels and combo
        /// boxes are nested in gpGeneral and the list in gpPrjLang, and the click handler is
        /// attached last. Apart from anchors and the initial client size of 808 by 677, sizes and
        /// positions are left to OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            safeResourceManager = new SafeResourceManager(viewResourceManager);
            this.cbEditLang = new LanguageComboBoxX();
            this.cbRefLang = new LanguageComboBoxX();
            this.lbEditLang = new Label();
            this.lbRefLang = new Label();
            this.gpGeneral = new GroupPanel();
            this.gpPrjLang = new GroupPanel();
            this.cultureListView = new CultureListView();
            this.SuspendLayout();
            // 
            // gpGeneral
            // 
            this.gpGeneral.Title = safeResourceManager.GetString("PanelGeneralTitle", "General");
            // 
            // gpPrjLang
            // 
            this.gpPrjLang.Title = safeResourceManager.GetString("PanelLanguageTitle", "Configure Project Languages");
            // 
            // gpGeneral
            // 
            this.gpGeneral.Anchor = (AnchorStyles.Top | AnchorStyles.Right) | AnchorStyles.Left;
            // 
            // gpPrjLang
            // 
            this.gpPrjLang.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right) | AnchorStyles.Left;
            // 
            // cbEditLang
            // 
            this.cbEditLang.Name = "cbEditLang";
            this.cbEditLang.TabIndex = 1;
            // 
            // cbRefLang
            // 
            this.cbRefLang.Name = "cbRefLang";
            this.cbRefLang.TabIndex = 2;
            // 
            // cultureListView
            // 
            this.cultureListView.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right) | AnchorStyles.Left;
            this.cultureListView.Name = "cultureListView";
            this.cultureListView.TabIndex = 3;
            // 
            // lbEditLang
            // 

            this.lbEditLang.Name = "lbEditLang";
            this.lbEditLang.Text = safeResourceManager.GetString("LabelEditingLanguage", "Editing Language");
            // 
            // lbRefLang
            // 

            this.lbRefLang.Name = "lbRefLang";
            this.lbRefLang.Text = safeResourceManager.GetString("LabelReferenceLanguage", "Reference Language");
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(808, 677);
            this.gpGeneral.Controls.AddRange(new Control[] {
            this.lbRefLang,
            this.lbEditLang,
            this.cbRefLang,
            this.cbEditLang});
            this.gpPrjLang.Controls.Add(this.cultureListView);
            this.Controls.AddRange(new Control[] {
            this.gpGeneral,
            this.gpPrjLang});
            this.Name = "LanguageView";
            this.BackColor = Theme.Colors.WindowDefault;
            this.ResumeLayout(false);
            this.cultureListView.Click += OnListViewClicked;
        }
        #endregion

        #region DoInitializeUtahComponent

        /// <summary>
        /// Casts the snap-in to LanguageSnapIn, which throws for any other snap-in type, then hands
        /// its LanguageViewData to both combo boxes and the list.
        /// </summary>
        protected override void DoInitializeUtahComponent()
        {
            base.DoInitializeUtahComponent();

            LanguageViewData languageViewData = ((LanguageSnapIn)snapIn).LanguageViewData;
            // The transaction host is assigned before the data object is passed on, so it is
            // already set when Initialize and ListCultures receive it.
            languageViewData.TransactionHost = TransactionHost;
            // Both combo boxes share one data object and differ only in the adapter passed with
            // it.
            this.cbEditLang.Initialize(languageViewData, new EditingLanguageComboBoxAdapter());
            this.cbRefLang.Initialize(languageViewData, new ReferenceLanguageComboBoxAdapter());
            // Language data is managed by the view directly.
            this.cultureListView.ListCultures(languageViewData);
        }

        #endregion

        #region Events

        #region Events Handlers

        /// <summary>
        /// Lays out both panels from measured text. Margin is twice the rounded width of "i", so
        /// 3.4 px gives 3 and a margin of 6. With a 15 px title, a 13 px label and a 21 px combo
        /// box, gpGeneral.Height is 15 + 6 + 13 + 21 + 6 = 61.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.SuspendLayout();

            SizeF tsize = GetTextSize(this, "i");
            int margin = Convert.ToInt32(tsize.Width) * 2;
            // lwidth receives the edit label's text height, which is one term of the panel height.
            int lwidth = GetTextHeight(this.lbEditLang);
            int pheight = GetTextHeight(this.gpGeneral, this.gpGeneral.Title);
            int cheight = this.cbEditLang.Height;
            this.gpGeneral.Height = pheight + margin + lwidth + cheight + margin;
            this.gpPrjLang.Width = this.gpGeneral.Width = this.Width - margin * 2;
            this.gpPrjLang.Left = this.gpGeneral.Left = margin;

            // Both labels sit 2 px under the panel title, and each combo box is placed directly
            // below its label.
            this.lbRefLang.Top = this.lbEditLang.Top = this.gpGeneral.ClientRectangle.Top + pheight + 2;
            this.cbEditLang.Left = this.lbEditLang.Left = this.gpGeneral.ClientRectangle.Left + 2 * margin;
            // Use CBEdit-lenght to display LANguage description and not it's code
            tsize = GetTextSize(this.cbEditLang, "English (United States)");
            int ll = Convert.ToInt32(tsize.Width * 2);
            this.lbRefLang.Width = this.lbEditLang.Width = ll;
            this.cbRefLang.Width = this.cbEditLang.Width = ll;
            this.cbEditLang.Top = this.lbEditLang.Bottom;
            // The reference column starts a quarter width past the editing column: for a 300 px
            // width, 300 * 5 / 4 = 375, leaving a 75 px gap, with integer division truncating.
            this.cbRefLang.Left = this.lbRefLang.Left = this.cbEditLang.Left + this.cbEditLang.Width * 5 / 4;
            this.cbRefLang.Top = this.lbRefLang.Bottom;

            this.gpPrjLang.Top = this.gpGeneral.Bottom;
            // gpPrjLang takes the height left below gpGeneral. The list is offset half a margin
            // from the left and two margins from the top, and its width and height shrink by one
            // and two margins.
            this.gpPrjLang.Height = this.Height - this.gpGeneral.Height;
            this.cultureListView.Top = this.gpPrjLang.ClientRectangle.Top + 2 * margin;
            this.cultureListView.Left = this.gpPrjLang.ClientRectangle.Left + margin / 2;
            this.cultureListView.Width = this.gpPrjLang.ClientRectangle.Width - margin;
            this.cultureListView.Height = this.gpPrjLang.ClientRectangle.Height - 2 * margin;

            this.ResumeLayout();
        }

        #endregion

        #region OnCommand

        /// <summary>
        /// OnCommand function for the context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        public override bool OnCommand(object sender, CommandArgs commandArgs)
        {
            // For the UI-update queries of delete, cut, copy, paste and replace, the sender is
            // disabled when it is an IResource. True is returned even when the sender is not an
            // IResource, so these queries never reach the base; every other command goes to
            // base.OnCommand.
            bool result = false;
            IResource resource;
            switch (commandArgs.CommandID)
            {
                case "Edit.Delete.UpdateCommandUI":
                case "Edit.Cut.UpdateCommandUI":
                case "Edit.Copy.UpdateCommandUI":
                case "Edit.Paste.UpdateCommandUI":
                case "FindAndReplace.Replace.UpdateCommandUI":
                    resource = sender as IResource;
                    if (resource != null)
                    {
                        resource.Enabled = false;
                    }
                    result = true;
                    break;
                default:
                    result = base.OnCommand(sender, commandArgs);
                    break;
            }
            return result;
        }

        #endregion

        #endregion

        #region SelectedHandle

        public override HmiObjectHandle SelectedHandle
        {
            get
            {
                return base.SelectedHandle;
            }
            // The setter does not pass the handle to the base, whose value the getter returns. It
            // only sets the list's SelectedItemText to the language's DisplayName; an empty
            // handle, an unresolved object or a non-IProjectLanguage object leaves the list
            // untouched.
            set
            {
                if (value != HmiObjectHandle.Empty)
                {
                    IHmiObject hmiObj = value.GetHmiObject(managerHost);
                    if (hmiObj != null)
                    {
                        IProjectLanguage projectLanguage = hmiObj as IProjectLanguage;
                        if (projectLanguage != null)
                        {
                            this.cultureListView.SelectedItemText = projectLanguage.DisplayName;
                        }
                    }
                }
            }
        }
        #endregion

        #region Private

        private int GetTextHeight(Control control)
        {
            return GetTextHeight(control, control.Text, control.Font);
        }

        private int GetTextHeight(Control control, string text)
        {
            return GetTextHeight(control, text, control.Font);
        }

        /// <summary>
        /// Creates the handle on demand so a Graphics can be taken from it, then rounds the
        /// measured height, with halves going to even (12.5 becomes 12). If no handle exists even
        /// after CreateControl, a fixed 100 is returned.
        /// </summary>
        private int GetTextHeight(Control control, string text, Font font)
        {
            if (!control.IsHandleCreated)
            {
                control.CreateControl();
            }
            if (control.IsHandleCreated)
            {
                using (Graphics graphics = Graphics.FromHwnd(control.Handle))
                {
                    return Convert.ToInt32(graphics.MeasureString(text, font).Height);
                }
            }
            else
                return 100;
        }

        private SizeF GetTextSize(Control control)
        {
            return GetTextSize(control, control.Text, control.Font);
        }

        private SizeF GetTextSize(Control control, string text)
        {
            return GetTextSize(control, text, control.Font);
        }

        /// <summary>
        /// Measures like GetTextHeight but returns the unrounded size, and falls back to
        /// SizeF.Empty when no handle can be created.
        /// </summary>
        private SizeF GetTextSize(Control control, string text, Font font)
        {
            if (!control.IsHandleCreated)
            {
                control.CreateControl();
            }
            if (control.IsHandleCreated)
            {
                using (Graphics graphics = Graphics.FromHwnd(control.Handle))
                {
                    return graphics.MeasureString(text, font);
                }
            }
            else
                return SizeF.Empty;
        }

        /// <summary>
        /// Reports the first selected entry's text through FireStringSetEvent; a click that leaves
        /// nothing selected raises nothing.
        /// </summary>
        private void OnListViewClicked(object sender, EventArgs args)
        {
            if (this.cultureListView.SelectedItems.Count > 0)
            {
                string displayName = this.cultureListView.SelectedItems[0].Text;
                FireStringSetEvent(this, displayName);
            }
        }
        #endregion

        #region Search

        /// <summary>
        /// The single property name matches the only column that ReadCellDataToString answers for.
        /// </summary>
        public override string[] GetPropertyNames()
        {
            string[] properties = { "Text" };
            return properties;
        }

        /// <summary>
        /// Returns a new array holding every current list item in list order, whatever currentIndex
        /// and next are.
        /// </summary>
        public override object[] GetSearchObjects(int currentIndex, bool next)
        {
            object[] objects = new object[this.cultureListView.Items.Count];

            this.cultureListView.Items.CopyTo(objects, 0);
            return objects;
        }

        public override int TotalObjectCount
        {
            get { return this.cultureListView.Items.Count; }
        }

        public override SearchPosition SearchStartPosition
        {
            get
            {
                // Search starts at the first selected item's index, or at 0 with no selection; the
                // other two positions are always 0.
                int currentIndex = 0;
                if (this.cultureListView.SelectedItems.Count > 0)
                {
                    currentIndex = this.cultureListView.SelectedItems[0].Index;
                }
                return new SearchPosition(currentIndex, 0, 0);
            }
        }

        public override void HighLightString(SearchPosition position, int length)
        {
            // Out-of-range indices are ignored, and length is not used because a whole item is
            // selected.
            if (position.CurrentObjectIndex >= 0 && position.CurrentObjectIndex < this.cultureListView.Items.Count)
            {
                // The list allows one selected item, so selecting this one replaces the selection.
                this.cultureListView.Items[position.CurrentObjectIndex].Selected = true;
            }
        }

        /// <summary>
        /// Replacement is declined for every position, as CanReplace also reports for every object.
        /// </summary>
        public override bool ReplaceString(SearchPosition position, int length, string newString)
        {
            return false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Common code style")]
        public override string ReadCellDataToString(string columnIdentifier, object rowIdentifier)
        {
            // Returns an empty string for any column other than "Text" or for a null row.
            string returnStr = "";
            object actualRowIdentifier = rowIdentifier;

            // A row identifier is turned into the IHmiObject it denotes using the view's context;
            // any other value is read as it is.
            if (HmiObjectViewData.IsRowIdentifier(rowIdentifier))
            {
                actualRowIdentifier = HmiObjectViewData.ConvertToIHmiObject(rowIdentifier, context);
            }

            if ((actualRowIdentifier != null) && (columnIdentifier == "Text"))
            {
                // Get the specific property by full path (identfier), according to the object type.
                PropertyDescriptor info = null;
                // A SystemException from the property lookup is logged and leaves info null, so
                // the result stays empty.
                try
                {
                    info = (TypeDescriptor.GetProperties(actualRowIdentifier))[columnIdentifier];
                }
                catch (System.SystemException x)
                {
                    LanguageSnapinDebug.LogException(this, x);
                }
                if (info != null)
                {
                    // Query the property value from the object instance.
                    object pv = info.GetValue(actualRowIdentifier);
                    // String properties are returned as they are; values of other types go through
                    // ToString.
                    if (info.PropertyType == typeof(string))
                    {
                        returnStr = (string)pv;
                    }
                    else
                    {
                        returnStr = pv.ToString();
                    }
                }
            }
            return returnStr;
        }

        /// <summary>
        /// Uses the same single column name as GetPropertyNames.
        /// </summary>
        public override string[] GetColumnIdentifiers()
        {
            return (new string[] { "Text" });
        }

        public override bool CanReplace(object obj, int propertyIndex)
        {
            return (false);
        }
        #endregion

        #region OnCultureChanged
        // Only language data text is related to culture and it is manage directly by view so it require
        // update on ui culture change 

        protected override void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            // Rebuilds the resource manager from the current viewResourceManager, then reapplies
            // the same keys and fallbacks as InitializeComponent; a caption added there also needs
            // a line here.
            base.OnCultureChanged(sender, args);
            safeResourceManager = new SafeResourceManager(this.viewResourceManager);
            this.lbEditLang.Text = safeResourceManager.GetString("LabelEditingLanguage", "Editing Language");
            this.lbRefLang.Text = safeResourceManager.GetString("LabelReferenceLanguage", "Reference Language");
            gpGeneral.Title = safeResourceManager.GetString("PanelGeneralTitle", "General");
            gpPrjLang.Title = safeResourceManager.GetString("PanelLanguageTitle", "Configure Project Languages");
            // The list and both combo boxes each redo their own culture-dependent texts.
            this.cultureListView.HandleUICultureChange();
            // Update displayed cultures to UI culture
            this.cbEditLang.HandleUICultureChange();
            this.cbRefLang.HandleUICultureChange();
        }
        #endregion

        #region Autotest
        private void SetAutotestInfo()
        {
            // The list's autotest info is its control name; its autotest id is a fixed string
            // constant.
            this.cultureListView.SetAutotestInfo(this.cultureListView.Name);
        }

        private void SetAutotestId()
        {
            this.cultureListView.SetAutotestId("B4BA64CA-3B5F-4477-8DF7-D5911A10B38C");
        }
        #endregion

    }
}
