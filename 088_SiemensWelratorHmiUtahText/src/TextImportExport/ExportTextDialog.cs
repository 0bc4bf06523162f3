/*
 * Collects export settings in a dialog, then writes each chosen text type to its own file in the
 * chosen folder, and can append to a file that already exists. ButtonOkClick checks the folder,
 * copies the choices onto the shared expImpHelper, asks whether to overwrite or append when a
 * target file exists, and fills the language flag, settings and time fields. StartExport uses
 * those fields, so the caller must run it only after the dialog has closed with OK. For each text
 * type, StartExport builds a DataTable through CreateDataTable, which uses ModifyExportData and,
 * in append mode, IntegrateData and AddDataToSortedList. Only when every table was built does it
 * write them all out. Cancelling the progress dialog sets isExportedCanceled, and both StartExport
 * loops check that flag.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using Siemens.Welrator.Hmi.AddToNoTranslation;
using Siemens.Welrator.Hmi.Utah.Cds.Project.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.Contracts;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Text.Matrix;
using Siemens.Welrator.Hmi.Utah.Text.Resources;
using Siemens.Welrator.Hmi.Utah.Text.TextMaintenance;
using Siemens.Welrator.Hmi.Utah.Text.WizardResourcesHelper;
using Panel = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel;
using Button = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button;
using CheckBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox;
using ComboBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
    public class ExportTextDialog : SimpleDialog
    {
        #region 成员

        private IContainer components;

        /// <summary>
        /// Shared helper passed in by the caller. It carries the selections (folder, extension,
        /// cultures, write mode, location flag), the error and warning counters, the sheets read
        /// from existing files, and all message output.
        /// </summary>
        private ExpImpHelper expImpHelper { get; set; }
        /// <summary>
        /// Source language ID written as "primary(sub)" from the LCID and set in ButtonOkClick. In
        /// append mode it is compared with the first ';' part of the settings read from an existing
        /// file.
        /// </summary>
        private string sourceFlag { get; set; }
        /// <summary>
        /// Target counterpart of sourceFlag, compared with the second ';' part. It is assigned only
        /// when a target culture is selected, so otherwise it keeps its earlier value, which is
        /// null on first use.
        /// </summary>
        private string targetFlag { get; set; }
        /// <summary>
        /// Time of the OK click as "dd.MM.yy HH:mm:ss". It is appended to every new start or append
        /// marker row written in CreateDataTable.
        /// </summary>
        private string exportTime { get; set; }
        /// <summary>
        /// Language flag, a space and the culture's DisplayName. StartExport joins it with tSetting
        /// using ';' and passes the result to CreateTemplateTable.
        /// </summary>
        private string sSetting { get; set; }
        private string tSetting { get; set; }
        private string projectName { get; set; }

        /// <summary>
        /// Every text type offered to the user. It is the starting selection and the list passed to
        /// the selection dialog.
        /// </summary>
        private StringCollection typeCollection;

        private GroupPanel grpBox_path;
        private ComboBox cbx_Format;
        private Label lbl_format;
        private Button btn_Browse;
        private ComboBox cbx_Path;
        private Label lbl_location;
        private GroupPanel grpBox_language;
        private ComboBox cbx_Target;
        private Label lbl_Target;
        private ComboBox cbx_Source;
        private Label lbl_source;
        private GroupPanel grpBox_Type;
        private Button btn_Display;
        private Button btn_comments;
        private CheckBox check_display;
        private CheckBox check_comments;
        private CheckBox check_Location;
        private Panel panel1;
        private Button btn_OK;
        private Button btn_Cancel;

        /// <summary>
        /// Key of the progress bar. Create, Init, Update and Close all use this same name so that
        /// they address one bar.
        /// </summary>
        private string internalNameProgressBar = "TextExportProgressBar";

        public CultureInfo SelectedSourceLanguage { get; set; }

        public CultureInfo SelectedTargetLanguage { get; set; }

        /// <summary>
        /// Text types to export. It starts as the full typeCollection and is replaced by the
        /// selection dialog's result. ButtonOkClick refuses to continue when it is empty.
        /// </summary>
        public StringCollection SelectedTextTypes { get; set; }

        private IContext _context;

        private IProgressDialogService progressService = null;
        /// <summary>
        /// Looks up the progress service from _context on first access and caches it. If the lookup
        /// returns null, the next access tries again. It needs _context, which the constructor
        /// sets.
        /// </summary>
        public IProgressDialogService IProgressService
        {
            get
            {
                if (progressService == null)
                {
                    progressService = _context.GetService(typeof(IProgressDialogService)) as IProgressDialogService;
                }

                return progressService;
            }
        }

        /// <summary>
        /// Created once in the constructor, so every click on the display button shows this same
        /// instance.
        /// </summary>
        private readonly ExportSelectionDialog selectForm;

        /// <summary>
        /// Set only by ButtonCancelClick when it receives CancelEventArgs. Both loops in
        /// StartExport read it to stop early.
        /// </summary>
        private bool isExportedCanceled;

        /// <summary>
        /// Taken from the application-wide manager context, not from the context passed to the
        /// constructor.
        /// </summary>
        private IUIErrorService msgService;
        #endregion
      
        #region 构造函数

        public ExportTextDialog(IContext context, StringCollection typeCollection, List<CultureInfo> sourceCultures,
            ExpImpHelper expImpClass, int selectedIndex)
        {
            // Assigned before GetResources runs, because GetResources builds the format names
            // through expImpHelper.CreateResultString.
            expImpHelper = expImpClass;

            InitializeComponent();

            // Runs after InitializeComponent so that every control it touches already exists.
            TextImExportClient.ApplyResource(this);
            this.Font = FontMetrics.DefaultFont;

            // Must be set before GetResources, which reads the stored folder list through this
            // context.
            _context = context;

            // Fills the combo boxes before the text types are stored in their fields.
            GetResources(sourceCultures, selectedIndex);

            projectName = context.Project.Name;
            // Appends the project name to the caption text that is already set at this point.
            this.Text = this.Text + projectName;

            this.typeCollection = typeCollection;
            // Going from unchecked to checked fires CheckDisplayCheckedChanged, which enables the
            // display button.
            check_display.Checked = true;
            SelectedTextTypes = typeCollection;

            selectForm = new ExportSelectionDialog(projectName, this.typeCollection);

            // ButtonOkClick uses this service for every message box, so it must resolve before OK
            // is clicked.
            msgService =
                    UtahApplication.ManagerContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
        }
        #endregion

        /// <summary>
        /// Disposes the designer container when the form is disposed, then lets the base class
        /// dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        // 开启导出（被TextExportDialog调用）
        public bool StartExport(Dictionary<string, SortedList<ExportParams, string>> textTypesDictionary)
        {
            // Closes this settings dialog first, so the progress dialog is the only one shown
            // while the files are built and written. All the fields this method reads were set by
            // ButtonOkClick.
            Close();

            //初始化计数
            expImpHelper.ErrorCount = 0;
            expImpHelper.WarningCount = 0;
            // CreateDataTable searches ImportExcel by sheet name, so sheets read in an earlier run
            // are dropped before this run reads any files.
            expImpHelper.ImportExcel.Clear();

            IProgressDialog dialog = IProgressService.Create(internalNameProgressBar, expImpHelper.CreateResultString(TextTranslationEnum.ProgressExport.ToString()));
            dialog.AllowCancel = true;
            dialog.EnableCancel = true;
            // ButtonCancelClick tells a progress-dialog cancel apart from a button click by the
            // type of its event args.
            dialog.OnCancel += ButtonCancelClick;

            int count = 0;

            // Keyed by "type|full path" so that the writing loop can split the key back into the
            // sheet name and the file path.
            Dictionary<string, DataTable> dataTablesDictionary = new Dictionary<string, DataTable>();
            foreach (var kv in textTypesDictionary)
            {
                // Stopping here leaves fewer tables than text types, so the count check after the
                // loop returns false and no file is written.
                if (isExportedCanceled)
                {
                    break;
                }
                // For example, folder C:\Out, type Alarms and extension ".xls" give
                // C:\Out\Alarms.xls. ButtonOkClick checks for existing files with the same rule.
                string fileFullPath = expImpHelper.SelectPath + "\\" + kv.Key + expImpHelper.ExportType;
                try
                {
                    bool isAdd = false;      //标识是否操作的是excel本身，false时创建Excel，true时读取Excel
                    //如果是添加模式，文件不存在时，以覆盖模式创建
                    DataTable table;
                    // 如果选择导出模式，以及对应的导出路径下文件存在
                    if (expImpHelper.WriteType == WriteType.Add && File.Exists(fileFullPath))
                    {
                        // Reads the existing file and returns its stored language settings, with
                        // ';' between the source part and the target part.
                        string exportTableInfoString = expImpHelper.CreateExcelData(kv.Key, fileFullPath, out string sheetNameFromFile, out List<string> sheetesNamesFromFile); //返回excel源语言和目标语言
                        var settingsArray = exportTableInfoString.Split(';');
                        // 判断文件源语言是否正确
                        expImpHelper.GetSourceAndTargetCultures(exportTableInfoString, out var sourceCultureX, out var targetCultureX);
                        // The file's source language could not be resolved. The error is counted,
                        // and break ends the loop over all text types, not just this one, so the
                        // count check afterwards returns false.
                        if (sourceCultureX == null)
                        {
                            expImpHelper.SendMessage(MessageLevels.Error, expImpHelper.CreateResultString(TextTranslationEnum.ContainInvalidLanguage.ToString(), fileFullPath));
                            expImpHelper.ErrorCount += 1;
                            expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.RightArrow.ToString(), sheetNameFromFile));
                            break;
                        }
                        // 判断文件里的目标语言是否正确
                        bool success = true;
                        // Each sheet of the file has its own target culture. One unresolved
                        // culture stops the whole export, just as an unresolved source does.
                        for (int sheetNumber = 0; sheetNumber < targetCultureX.Count; sheetNumber++)
                        {
                            if (targetCultureX[sheetNumber] == null)
                            {
                                expImpHelper.SendMessage(MessageLevels.Error, expImpHelper.CreateResultString(TextTranslationEnum.ContainInvalidLanguage.ToString(), fileFullPath));
                                expImpHelper.ErrorCount += 1;
                                expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.RightArrow.ToString(), sheetesNamesFromFile[sheetNumber]));
                                success = false;
                                break;
                            }
                        }
                        // The break inside the for loop only leaves that loop, so this second
                        // break is needed to leave the loop over text types.
                        if (!success)
                        { break; }
                        //判断导出文件内容的语言是否一致
                        if (!settingsArray[0].Equals(sourceFlag)
                            || settingsArray.Length > 2 || (settingsArray.Length == 2 && !settingsArray[1].Equals(targetFlag)))
                        {
                            // A file may be appended to only if its source part equals sourceFlag
                            // and it has at most one target part that equals targetFlag. For
                            // example, "A(1);B(2)" with sourceFlag "A(1)" and targetFlag "C(3)" is
                            // rejected, and so is any file with three parts. A file with only a
                            // source part passes the target test.
                            expImpHelper.SendMessage(MessageLevels.Error, expImpHelper.CreateResultString(TextTranslationEnum.UnableToDestination.ToString()));
                            expImpHelper.ErrorCount += 1;
                            // 判断Excel中的Sheet数量是否大于2
                            if (sheetesNamesFromFile.Count > 1)
                            {
                                expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.MoreThanTwoLanguages.ToString(), fileFullPath));
                            }
                            else if (sheetesNamesFromFile.Count == 1)
                            {
                                expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.FileLanguage.ToString(), fileFullPath, sheetNameFromFile, sheetesNamesFromFile[0]));
                            }

                            break;
                        }
                        else
                        {
                            // Only a file whose languages match fully is opened for appending.
                            // isAdd makes CreateDataTable merge the new data into what the file
                            // already holds.
                            count++;
                            expImpHelper.CreateNewTable(kv.Key, fileFullPath, 1);
                            isAdd = true;
                        }
                    }

                    // 创建DataTable用于Excel的导出
                    table = CreateDataTable(kv.Key, isAdd, kv.Key, kv.Value, exportTime, sSetting + ";" + tSetting, fileFullPath);

                    // The key uses '|' to join the type and the path, and the writing loop splits
                    // it again on '|'.
                    dataTablesDictionary.Add(kv.Key + "|" + fileFullPath, table);
                }

                catch (Exception ex)
                {
                    // Sorts the failure for the user: an exception raised by NPOI.Core while
                    // reading the file is reported as an invalid-language file, a message ending
                    // in "used by another process." is reported as a locked file, and anything
                    // else shows the raw exception message.
                    if (ex.Source.StartsWith("NPOI.Core"))
                    {
                        expImpHelper.SendMessage(MessageLevels.Error,
                        expImpHelper.CreateResultString(TextTranslationEnum.ContainInvalidLanguage.ToString(), fileFullPath));
                    }
                    else if (ex.Message.EndsWith("used by another process.", StringComparison.InvariantCultureIgnoreCase))
                    {
                        expImpHelper.SendMessage(MessageLevels.Error, expImpHelper.CreateResultString(TextTranslationEnum.IOException.ToString(), fileFullPath));
                    }
                    else
                    {
                        expImpHelper.SendMessage(MessageLevels.Error, ex.Message);
                    }
                    expImpHelper.ErrorCount += 1;
                    // The type that failed has no table, so the count check after the loop rejects
                    // the whole export even though the other types continue.
                    continue;
                }
            }
            // The progress bar is closed before any file is written, so the writing phase shows no
            // progress.
            IProgressService.Close(internalNameProgressBar);
            //与要导出的文件个数进行比较(如果中途导出有中途取消，文件个数少于实际要导出的文本类型个数)
            if (textTypesDictionary.Count > 0 && dataTablesDictionary.Count != textTypesDictionary.Count)
            {
                // Nothing has been written at this point. A failed type, a break or a cancel all
                // make the counts differ, and this return ensures no partial set of files is
                // produced.
                expImpHelper.SendMessage(MessageLevels.Warning, expImpHelper.CreateResultString(TextTranslationEnum.NoExportFiles.ToString()));
                return false;
            }

            // 生成Excel
            foreach (var k in dataTablesDictionary)
            {
                // A cancel during writing stops further files, but the files already written stay
                // on disk.
                if (isExportedCanceled)
                {
                    break;
                }

                // Part 0 of the key is the text type, used as the sheet name, and part 1 is the
                // full file path.
                expImpHelper.NPOICreateTable(k.Value, k.Key.Split('|')[0], k.Key.Split('|')[1]);
                
            }

            // A cancel is counted as an error, but the method still returns true, because the
            // tables were all built and any files written before the cancel remain.
            if (isExportedCanceled)
            {
                expImpHelper.SendMessage(MessageLevels.Error, expImpHelper.CreateResultString(TextTranslationEnum.ExportCancel.ToString()));
                expImpHelper.ErrorCount += 1;
            }

            return true;
        }
        
        /// <summary>
        /// Builds the layout with three groups: folder and format, source and target language, and
        /// text types. Below them sit the location checkbox, a separator and the OK and Cancel
        /// buttons. The folder combo box can be edited, so users may type a path, which is why
        /// ButtonOkClick validates it. The format and language combo boxes only allow picking from
        /// their lists. The comments checkbox and its button start disabled, and the comments
        /// button has no click handler here.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpBox_path = new GroupPanel();
            this.cbx_Format = new ComboBox();
            this.lbl_format = new Label();
            this.btn_Browse = new Button();
            this.cbx_Path = new ComboBox();
            this.lbl_location = new Label();
            this.grpBox_language = new GroupPanel();
            this.cbx_Target = new ComboBox();
            this.lbl_Target = new Label();
            this.cbx_Source = new ComboBox();
            this.lbl_source = new Label();
            this.grpBox_Type = new GroupPanel();
            this.btn_Display = new Button();
            this.btn_comments = new Button();
            this.check_display = new CheckBox();
            this.check_comments = new CheckBox();
            this.check_Location = new CheckBox();
            this.panel1 = new Panel();
            this.btn_OK = new Button();
            this.btn_Cancel = new Button();
            this.grpBox_path.SuspendLayout();
            this.grpBox_language.SuspendLayout();
            this.grpBox_Type.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpbox_path
            // 
            this.grpBox_path.Controls.Add(this.cbx_Format);
            this.grpBox_path.Controls.Add(this.lbl_format);
            this.grpBox_path.Controls.Add(this.btn_Browse);
            this.grpBox_path.Controls.Add(this.cbx_Path);
            this.grpBox_path.Controls.Add(this.lbl_location);
            this.grpBox_path.Location = new System.Drawing.Point(19, 15);
            this.grpBox_path.Name = "grpbox_path";
            this.grpBox_path.Size = new System.Drawing.Size(528, 135);
            this.grpBox_path.TabIndex = 0;
            this.grpBox_path.TabStop = false;
            // 
            // lbl_location
            // 
            this.lbl_location.AutoSize = true;
            this.lbl_location.Location = new System.Drawing.Point(15, 23);
            this.lbl_location.Name = "lbl_location";
            this.lbl_location.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_location.TabIndex = 1;
            this.lbl_location.Font = FontMetrics.DefaultFont;
            // 
            // cbx_Path
            // 
            this.cbx_Path.FormattingEnabled = true;
            this.cbx_Path.Location = new System.Drawing.Point(15, 46);
            this.cbx_Path.Name = "cbx_Path";
            this.cbx_Path.Size = new System.Drawing.Size(343, 25);
            this.cbx_Path.TabIndex = 2;
            // 
            // lbl_format
            // 
            this.lbl_format.AutoSize = true;
            this.lbl_format.Location = new System.Drawing.Point(15, 74);
            this.lbl_format.Name = "lbl_format";
            this.lbl_format.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_format.TabIndex = 3;
            // 
            // cbx_Format
            // 
            this.cbx_Format.BackColor = System.Drawing.Color.LightGray;
            this.cbx_Format.FormattingEnabled = true;
            this.cbx_Format.Location = new System.Drawing.Point(15, 97);
            this.cbx_Format.Name = "cbx_Format";
            this.cbx_Format.Size = new System.Drawing.Size(169, 25);
            this.cbx_Format.TabIndex = 4;
            this.cbx_Format.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // btn_Browse
            // 
            this.btn_Browse.Location = new System.Drawing.Point(388, 46);
            this.btn_Browse.Name = "btn_Browse";
            this.btn_Browse.Size = new System.Drawing.Size(99, 24);
            this.btn_Browse.TabIndex = 5;
            this.btn_Browse.UseVisualStyleBackColor = true;
            this.btn_Browse.Click += new System.EventHandler(this.ButtonBrowseClick);
            // 
            // grpbox_language
            // 
            this.grpBox_language.Controls.Add(this.cbx_Target);
            this.grpBox_language.Controls.Add(this.lbl_Target);
            this.grpBox_language.Controls.Add(this.cbx_Source);
            this.grpBox_language.Controls.Add(this.lbl_source);
            this.grpBox_language.Location = new System.Drawing.Point(15, 159);
            this.grpBox_language.Name = "grpbox_language";
            this.grpBox_language.Size = new System.Drawing.Size(253, 133);
            this.grpBox_language.TabIndex = 6;
            this.grpBox_language.TabStop = false;
            // 
            // lbl_Target
            // 
            this.lbl_Target.AutoSize = true;
            this.lbl_Target.Location = new System.Drawing.Point(12, 68);
            this.lbl_Target.Name = "lbl_Target";
            this.lbl_Target.Size = new System.Drawing.Size(120, 17);
            this.lbl_Target.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_Target.TabIndex = 7;
            // 
            // cbx_Target
            // 
            this.cbx_Target.FormattingEnabled = true;
            this.cbx_Target.Location = new System.Drawing.Point(15, 88);
            this.cbx_Target.Name = "cbx_Target";
            this.cbx_Target.Size = new System.Drawing.Size(220, 25);
            this.cbx_Target.TabIndex = 8;
            this.cbx_Target.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lbl_source
            // 
            this.lbl_source.AutoSize = true;
            this.lbl_source.Location = new System.Drawing.Point(13, 20);
            this.lbl_source.Name = "lbl_source";
            this.lbl_source.Size = new System.Drawing.Size(120, 17);
            this.lbl_source.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_source.TabIndex = 9;
            // 
            // cbx_Source
            // 
            this.cbx_Source.FormattingEnabled = true;
            this.cbx_Source.Location = new System.Drawing.Point(15, 39);
            this.cbx_Source.Name = "cbx_Source";
            this.cbx_Source.Size = new System.Drawing.Size(220, 25);
            this.cbx_Source.TabIndex = 10;
            this.cbx_Source.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // grpbox_Type
            // 
            this.grpBox_Type.Controls.Add(this.btn_Display);
            this.grpBox_Type.Controls.Add(this.btn_comments);
            this.grpBox_Type.Controls.Add(this.check_display);
            this.grpBox_Type.Controls.Add(this.check_comments);
            this.grpBox_Type.Location = new System.Drawing.Point(294, 159);
            this.grpBox_Type.Name = "grpbox_Type";
            this.grpBox_Type.Size = new System.Drawing.Size(253, 133);
            this.grpBox_Type.TabIndex = 11;
            this.grpBox_Type.TabStop = false;
            // 
            // Button_Display
            // 
            this.btn_Display.Location = new System.Drawing.Point(161, 86);
            this.btn_Display.Name = "btn_Display";
            this.btn_Display.Size = new System.Drawing.Size(75, 23);
            this.btn_Display.TabIndex = 12;
            this.btn_Display.UseVisualStyleBackColor = true;
            this.btn_Display.Click += new System.EventHandler(this.ButtonDisplayClick);
            // 
            // Button_More
            // 
            this.btn_comments.Enabled = false;
            this.btn_comments.Location = new System.Drawing.Point(161, 40);
            this.btn_comments.Name = "btn_comments";
            this.btn_comments.Size = new System.Drawing.Size(75, 23);
            this.btn_comments.TabIndex = 13;
            this.btn_comments.UseVisualStyleBackColor = true;
            // 
            // Check_Display
            // 
            this.check_display.AutoSize = true;
            this.check_display.Location = new System.Drawing.Point(15, 89);
            this.check_display.Name = "check_display";
            this.check_display.Size = new System.Drawing.Size(15, 14);
            this.check_display.TabIndex = 14;
            this.check_display.UseVisualStyleBackColor = true;
            this.check_display.CheckedChanged += new System.EventHandler(this.CheckDisplayCheckedChanged);
            // 
            // Check_Comment
            // 
            this.check_comments.AutoSize = true;
            this.check_comments.Enabled = false;
            this.check_comments.Location = new System.Drawing.Point(15, 40);
            this.check_comments.Name = "check_comments";
            this.check_comments.Size = new System.Drawing.Size(15, 14);
            this.check_comments.TabIndex = 15;
            this.check_comments.UseVisualStyleBackColor = true;
            // 
            // Check_Location
            // 
            this.check_Location.AutoSize = true;
            this.check_Location.Location = new System.Drawing.Point(24, 309);
            this.check_Location.Name = "check_Location";
            this.check_Location.Size = new System.Drawing.Size(15, 14);
            this.check_Location.TabIndex = 16;
            this.check_Location.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(-6, 345);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(565, 1);
            this.panel1.TabIndex = 17;
            // 
            // Button_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(24, 359);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 18;
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // Button_Cancel
            // 
            this.btn_Cancel.Location = new System.Drawing.Point(472, 359);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_Cancel.TabIndex = 19;
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.ButtonCancelClick);
            //
            // TextExportDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.Font = FontMetrics.DefaultFont;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.DefaultPropertyBackColor;
            this.ClientSize = new System.Drawing.Size(560, 398);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.check_Location);
            this.Controls.Add(this.grpBox_Type);
            this.Controls.Add(this.grpBox_language);
            this.Controls.Add(this.grpBox_path);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.Name = "ExportText";

            this.grpBox_path.ResumeLayout(false);
            this.grpBox_path.PerformLayout();
            this.grpBox_language.ResumeLayout(false);
            this.grpBox_language.PerformLayout();
            this.grpBox_Type.ResumeLayout(false);
            this.grpBox_Type.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Shows the shared selection dialog and takes its selection only on OK. An empty selection
        /// sets the checkbox to Indeterminate. Because ButtonOkClick requires the Checked state, an
        /// empty selection then blocks the export.
        /// </summary>
        private void ButtonDisplayClick(object sender, EventArgs e)
        {
            DialogResult result = selectForm.ShowDialog(this);
            if (DialogResult.OK == result)
            {
                SelectedTextTypes = selectForm.SelectedTextTypes;

                if (SelectedTextTypes.Count == 0)
                {
                    check_display.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    check_display.CheckState = CheckState.Checked;
                }
            }
        }

        /// <summary>
        /// Fills the three combo boxes. The target list holds the non-neutral custom cultures
        /// sorted by DisplayName, with nothing preselected, so the target can stay null. The format
        /// list pairs a display name with an extension, and index 1 makes ".xls" the default. The
        /// source list comes from the caller, and selectedIndex must be -1 or a valid index into
        /// it. The folder list is the one ButtonOkClick saved, most recent first.
        /// </summary>
        private void GetResources(List<CultureInfo> sourceCultures, int selectedIndex)
        {
            var cultureInfoXs = CultureInfoX.GetCustomCultures().ToList();
            var culturesInfos = cultureInfoXs.FindAll(x => !x.IsNeutralCulture);
            culturesInfos = culturesInfos.OrderBy(x => x.DisplayName).ToList();
            cbx_Target.DataSource = culturesInfos;
            cbx_Target.DisplayMember = "DisplayName";
            cbx_Target.SelectedIndex = -1;

            var exportFormat = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(expImpHelper.CreateResultString(TextTranslationEnum.CSVFormat.ToString()), ".csv"),
                new KeyValuePair<string, string>(expImpHelper.CreateResultString(TextTranslationEnum.ExcelFormat.ToString()), ".xls")
            };
            cbx_Format.DataSource = exportFormat;
            cbx_Format.DisplayMember = "Key";
            cbx_Format.ValueMember = "Value";
            cbx_Format.SelectedIndex = 1;

            cbx_Source.DataSource = sourceCultures;
            cbx_Source.DisplayMember = "DisplayName";
            //select the one setted in the language selector
            cbx_Source.SelectedIndex = selectedIndex;

            // The setting is used only when it is an array, and its first entry, the most recently
            // used folder, becomes the selection.
            if (CachedSettingsHelper.GetSetting(ResourcesStringDefinitions.StoreTextExportImportDirectory, _context) is Array dirList)
            {
                foreach (var var in dirList)
                {
                    cbx_Path.Items.Add(var.ToString());
                }
                cbx_Path.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Opens the folder picker at the folder already typed, if there is one, and puts the
        /// chosen folder back into the editable combo box.
        /// </summary>
        private void ButtonBrowseClick(object sender, EventArgs e)
        {
            using var dialog = new FolderBrowserDialog();
            if (!string.IsNullOrEmpty(cbx_Path.Text))
            {
                dialog.SelectedPath = cbx_Path.Text;
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                cbx_Path.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Validates and stores the choices, then closes with OK only when everything passes. The
        /// folder must be rooted: "C:\Out" passes, while "Out\Texts" shows an error and returns. A
        /// missing folder is created if the user agrees. Declining, or failing to create it,
        /// returns and keeps the dialog open.
        /// </summary>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            //验证路径是否可用
            if (Path.IsPathRooted(cbx_Path.Text))
            {
                if (!Directory.Exists(cbx_Path.Text))
                {
                    if (msgService.DisplayErrorMessage(this, MessageBoxButtons.OKCancel, UIErrorServiceLevel.Information, expImpHelper.CreateResultString(TextTranslationEnum.MessageTitle.ToString()), expImpHelper.CreateResultString(TextTranslationEnum.ImportPathNotExist.ToString()) + "\n" + expImpHelper.CreateResultString(TextTranslationEnum.WantToCreate.ToString())) == DialogResult.OK)
                    {
                        try
                        {
                            Directory.CreateDirectory(cbx_Path.Text);
                        }
                        catch
                        {
                            msgService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.ErrorNonFatal, expImpHelper.CreateResultString(TextTranslationEnum.MessageTitle.ToString()), expImpHelper.CreateResultString(TextTranslationEnum.ExportPathValid.ToString(), cbx_Path.Text));
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                msgService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.ErrorNonFatal, expImpHelper.CreateResultString(TextTranslationEnum.MessageTitle.ToString()), expImpHelper.CreateResultString(TextTranslationEnum.ExportPathValid.ToString(), cbx_Path.Text));
                return;
            }
            // 导出位置
            expImpHelper.UseLocation = check_Location.Checked;
            // 导出语言集
            expImpHelper.SourceCultureInfo = cbx_Source.SelectedItem as CultureInfo;
            expImpHelper.TargetCultureInfo = cbx_Target.SelectedItem == null ? null : cbx_Target.SelectedItem as CultureInfo;
            // 导出格式
            expImpHelper.ExportType = cbx_Format.SelectedValue as string;
            // 导出路径
            expImpHelper.SelectPath = cbx_Path.Text;

            // Moves the chosen folder to the top of the recent list. For example, [B, A] with A
            // chosen becomes [A, B]. This runs before the checks below, so a later return still
            // leaves the list reordered on screen.
            if (cbx_Path.Items.Contains(cbx_Path.Text))
                cbx_Path.Items.Remove(cbx_Path.Text);
            cbx_Path.Items.Insert(0, expImpHelper.SelectPath);
            cbx_Path.SelectedIndex = 0;

            // 判断是否选择导出的文本类型
            if (this.check_display.CheckState != CheckState.Checked || SelectedTextTypes.Count == 0)
            {
                // Fails when the checkbox is unchecked or Indeterminate, or when no text type is
                // selected.
                msgService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.ErrorNonFatal, expImpHelper.CreateResultString(TextTranslationEnum.MessageTitle.ToString()), expImpHelper.CreateResultString(TextTranslationEnum.TextUnChecked.ToString()));
                return;
            }

            // 判断导出文件是否已经存在
            bool isRepeat = false;
            // Uses the same folder + "\\" + type + extension rule as StartExport. One existing
            // file is enough to ask whether to overwrite or append.
            foreach (string s in SelectedTextTypes)
            {
                if (File.Exists(expImpHelper.SelectPath + "\\" + s + expImpHelper.ExportType))
                {
                    isRepeat = true;
                    break;
                }
            }

            if (isRepeat == true)
            {
                // The chosen write mode is stored only here. When no target file exists, WriteType
                // keeps whatever value the helper already had. Cancelling this dialog returns and
                // leaves the settings dialog open.
                using var exportForm = new ExportDialog(projectName);
                if (exportForm.ShowDialog(this) == DialogResult.OK)
                {
                    // 判断是覆盖还是添加
                    expImpHelper.WriteType = exportForm.WriteType;
                }
                else
                {
                    // 取消的情况下直接退出
                    return;
                }
            }

            // From this line on, the choices are final, and the log for this export starts with
            // the project name.
            expImpHelper.SendMessage(MessageLevels.Success, projectName);

            var dateNow = DateTime.Now;
            expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.DateTime.ToString(), dateNow.Date.ToString("dd.MM.yy"), dateNow.ToString("HH:mm:ss")));

            // Read from a second DateTime.Now call, so it can differ slightly from the time logged
            // just above.
            exportTime = DateTime.Now.ToString("dd.MM.yy HH:mm:ss");
            // PRIMARYLANGID and SUBLANGID split the source LCID into the "primary(sub)" form that
            // StartExport compares with existing files.
            sourceFlag = $"{LangIdUtility.PRIMARYLANGID(expImpHelper.SourceCultureInfo.LCID)}({LangIdUtility.SUBLANGID(expImpHelper.SourceCultureInfo.LCID)})";
            sSetting = $"{sourceFlag} {expImpHelper.SourceCultureInfo.DisplayName}";
            //保存[导出位置]记录的路径
            if (_context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
            {
                // Stores the reordered recent folders, most recent first, which GetResources reads
                // back the next time the dialog opens. Nothing is saved if the customization
                // service is unavailable.
                var dirList = cbx_Path.Items.Cast<string>().ToArray();
                customizationService.SaveSetting(CustomizationTypes.Roaming, ResourcesStringDefinitions.StoreTextExportImportDirectory, dirList);
            }

            if (expImpHelper.TargetCultureInfo == null)
            {
                // With no target culture, the log shows a fixed undefined target, and targetFlag
                // and tSetting are left untouched before the dialog closes with OK.
                expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.SettingValue.ToString(), sSetting, "512(32)$_Undefined"));
                DialogResult = DialogResult.OK;
                return;
            }

            // Built the same way as sourceFlag, but from the target LCID.
            targetFlag = $"{LangIdUtility.PRIMARYLANGID(expImpHelper.TargetCultureInfo.LCID)}({LangIdUtility.SUBLANGID(expImpHelper.TargetCultureInfo.LCID)})";
            tSetting = $"{targetFlag} {expImpHelper.TargetCultureInfo.DisplayName}";
            //将选择的语言反馈到输出
            expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.SettingValue.ToString(), sSetting, tSetting));

            DialogResult = DialogResult.OK;
        }

        // 删除重复相同且未翻译的时候的数据，在导出时会重复
        private SortedList<ExportParams, string> ModifyExportData(SortedList<ExportParams, string> exportSortedData, out Dictionary<string, int> multiTranslateData, out Dictionary<string, int> repeatUsedData)
        {
            // Copies the entries, using the source text as the value wherever the translation is
            // empty. It then reports source texts that have more than one distinct translation and
            // translations shared by more than one source text, each with a counter of 0. For
            // example, Start at host A becomes "Go" and Start at host B has "" and so becomes
            // "Start". That gives Start two translations, so Start is flagged.
            Dictionary<string, List<string>> multiTransItems = new Dictionary<string, List<string>>();  //一个源语言对应多个备选翻译
            multiTranslateData = new Dictionary<string, int>();          //多转换的警告数据
            Dictionary<string, List<string>> repeatUsedTransItems = new Dictionary<string, List<string>>();      //一个译文被多个原文使用
            repeatUsedData = new Dictionary<string, int>();         //重复使用译文的警告数据

            var modifySortedData = new SortedList<ExportParams, string>();
            foreach (var kv in exportSortedData)
            {
                string transText = kv.Value;
                if (string.IsNullOrEmpty(transText))
                {
                    transText = kv.Key.SourceText;
                }
                modifySortedData.Add(kv.Key, transText);
            }


            // Both maps store only distinct values, so the same source and translation repeated at
            // several hosts is not flagged.
            foreach (var kv in modifySortedData)
            {
                if (!multiTransItems.TryGetValue(kv.Key.SourceText, out List<string> toBeTrans))
                {
                    multiTransItems.Add(kv.Key.SourceText, new List<string> { kv.Value });
                }
                else
                {
                    if (!toBeTrans.Contains(kv.Value))
                    {
                        toBeTrans.Add(kv.Value);
                    }
                }

                if (!repeatUsedTransItems.TryGetValue(kv.Value, out List<string> repeatUsed))
                {
                    repeatUsedTransItems.Add(kv.Value, new List<string> { kv.Key.SourceText });
                }
                else
                {
                    if (!repeatUsed.Contains(kv.Key.SourceText))
                    {
                        repeatUsed.Add(kv.Key.SourceText);
                    }
                }
            }

            foreach (var item in multiTransItems.Where(x => x.Value.Count > 1))
            {
                // The counter starts at 0, and CreateDataTable raises it for each row it writes.
                // It warns only when the counter is 1, so each flagged source text warns once, on
                // its second row.
                multiTranslateData.Add(item.Key, 0);
            }

            foreach (var item in repeatUsedTransItems.Where(x => x.Value.Count > 1))
            {
                repeatUsedData.Add(item.Key, 0);
            }
            return modifySortedData;
        }

        private void AddDataToSortedList(SortedList<ExportParams, string> data, SortedList<ExportParams, string> exportSortedData, string source, string target)
        {
            // Copies into data every current entry whose source text matches a row read from the
            // file. The value is "$_ignore" when the file row held that marker, and the current
            // translation otherwise. If the source text no longer exists, the file's row is kept
            // under an empty host. ContainsKey prevents duplicates when several file rows share
            // one source text. The Where clause scans every entry on each call.
            var sourceList = exportSortedData.Where(x => x.Key.SourceText == source);
            if (sourceList.Any())
            {
                foreach (var item in sourceList)
                {
                    //排序规则是已经保证了SourceText相同，则这里一定是SourceText且ReferenceHost全都相同的数据
                    //ExportData 不支持添加
                    ExportParams exportParams = new ExportParams(item.Key.SourceText, item.Key.ReferenceHost);
                    if (!data.ContainsKey(exportParams))
                    {
                        data.Add(exportParams, target == "$_ignore" ? "$_ignore" : item.Value);
                    }
                }
            }
            else
            {   
                //当字符串文本发生改变时 targetText == ""
                ExportParams exportParams = new ExportParams(source,"");
                //涉及到未对位置的修改
                if (!data.ContainsKey(exportParams))
                {
                    data.Add(exportParams, target);
                }
            }
        }

        /// <summary>
        /// Splits the rows of a previously written sheet. Rows after the start marker go to
        /// exportedData, and the rows after each append marker go to a new addData block.
        /// Afterwards every key found in either is removed from exportSortedData, which leaves only
        /// entries the file does not yet contain. Rows whose target is "$_ignore" are collected
        /// wherever they appear.
        /// </summary>
        private void IntegrateData(SortedList<ExportParams, string> exportSortedData,DataTable dataTable, out SortedList<ExportParams, string> exportedData, out List<SortedList<ExportParams, string>> addDataList, out string startedTime,out List<string> appendTime, out List<string> ignoreMultiList )
        {
            exportedData = new SortedList<ExportParams, string>();  //上次已经导出过的
            addDataList = new List<SortedList<ExportParams, string>>();     //再次自动行程新增的
            appendTime = new List<string>();        // 追加时间标志
            ignoreMultiList = new List<string>();       //多转换的警告数据
            startedTime = string.Empty;
            SortedList<ExportParams, string> addData = new SortedList<ExportParams, string>();

            //初始化新标志
            int rowCount = dataTable.Rows.Count;
            bool isStart = false;      //是否是导出时候开始标志
            bool isadded = false;       //是否追加的数据

            for (int i = 0; i < rowCount; i++)
            {
                // Column 0 holds the source text or a marker, and column 1 holds the translation.
                string source = dataTable.Rows[i][0].ToString();
                string target = dataTable.Rows[i][1].ToString();

                if (expImpHelper.IsExportLine(source, 0))     //判断是否是开始时间
                {
                    // The marker's text is kept as written, so the rewritten file keeps its
                    // original start time.
                    startedTime = source;
                    isStart = true;
                    continue;
                }
                //判断是否是导出追加时间
                else if (expImpHelper.IsExportLine(source,1))
                {
                    // Each marker row is kept, so the rewritten block can get the same heading
                    // back.
                    appendTime.Add(source);
                    isStart = false;
                    // Empty blocks are kept as well, so addDataList and appendTime have the same
                    // count.
                    if (isadded)
                    {
                        addDataList.Add(addData);
                    }

                    addData = new SortedList<ExportParams, string>();
                    isadded = true;
                    continue;
                }
                // These source texts were already marked in the file, so CreateDataTable does not
                // warn about them again.
                if (target == "$_ignore")
                {
                    ignoreMultiList.Add(source);
                }               
                if (isStart)
                {
                    AddDataToSortedList(exportedData, exportSortedData, source, target);
                }
                //判断是否是新增数据
                if (isadded)
                {
                    AddDataToSortedList(addData, exportSortedData, source, target);
                    continue;
                }
            }

            // The last block has no later marker to close it, so it is added here.
            if (isadded)  //添加最后一次！
            {
                addDataList.Add(addData);
            }

            // For example, if the file has Start under the start marker and Stop under one append
            // marker, both are removed here, and only the newer texts stay to be written under a
            // new append marker.
            foreach (var item in exportedData)
            {
                if (exportSortedData.ContainsKey(item.Key))
                {
                    exportSortedData.Remove(item.Key);
                }
            }

            foreach (var item in addDataList)
            {
                foreach (var item1 in item)
                {            
                    if (exportSortedData.ContainsKey(item1.Key))
                    {
                        exportSortedData.Remove(item1.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one sheet's table from the helper's template. In a new file, every entry goes
        /// under a single start marker. In append mode, the earlier start block is rewritten first,
        /// then each earlier append block under its own marker, then the new entries under a fresh
        /// append marker stamped with exportTime. Every row logs its host and advances the progress
        /// bar. When the location checkbox is set, column 2 holds the host.
        /// </summary>
        private DataTable CreateDataTable(string name, bool isAdd, string type, SortedList<ExportParams, string> exportSortedData, string exportTime,
            string settings,string fileFullPath)
        {
            DataTable dataTable = expImpHelper?.CreateTemplateTable(type, settings, expImpHelper.ExportType);

            Dictionary<string, int> translateCollect = new Dictionary<string, int>();       //翻译统计
            Dictionary<string, int> multiTranslateData;     //多转换的警告数据
            Dictionary<string, int> repeatUsedData;         //一译多英的警告数据

            Dictionary<string, int> modifyIgorneMulti = new Dictionary<string, int>();
            SortedList<ExportParams, string> exportedData = new SortedList<ExportParams, string>();  //上次已经导出过的
            SortedList<ExportParams, string> appendData = new SortedList<ExportParams, string>();
            List<SortedList<ExportParams, string>> addDataList = new List<SortedList<ExportParams, string>>();     //再次自动行程新增的
            List<string> ignoreMultiList = new List<string>();

            string startedTime = string.Empty;
            List<string> appendTime = new List<string>();        // 追加时间标志


            // The bar's total is the entry count before merging. In append mode, the rows written
            // can include text that was kept from the file.
            IProgressService.Init(internalNameProgressBar, exportSortedData.Count);
            int count = 0;
            exportSortedData = ModifyExportData(exportSortedData, out multiTranslateData, out repeatUsedData);

            if (!isAdd)
            {
                // Not appending means everything is new, so every entry is written under one start
                // marker.
                exportedData = exportSortedData;
            }
            else
            {
                //指定分组
                var groupedModel = expImpHelper.ImportExcel.FirstOrDefault(x => x.SheetName == name);
                // If no sheet with this name was read, exportedData stays empty and only the
                // template rows are returned.
                if (groupedModel != null)
                {
                    // The earlier start block comes back in appendData, and the now-reduced
                    // exportSortedData becomes the list of new entries.
                    IntegrateData(exportSortedData, groupedModel.DataTable, out appendData, out addDataList,out startedTime, out appendTime, out ignoreMultiList);
                    exportedData = exportSortedData;
                    expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.Read.ToString(), fileFullPath));
                    // The settings string always contains ';', so index 1 exists. It is empty when
                    // no target is set.
                    expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.LanguageSetting.ToString(), settings.Split(';')[0], settings.Split(';')[1]));
                }
            }

            bool isChanged = false;

            // Rewrites the earlier start block. Its presence also means the new entries later get
            // an append marker instead of a second start marker.
            if (appendData.Count > 0)
            {
                isChanged = true;
                var newRow = dataTable.NewRow();
                // The heading row is added whenever a source text in this export or in the file is
                // marked as having several translations.
                if (multiTranslateData.Count > 0 || ignoreMultiList.Count > 0)
                {
                    newRow[0] = expImpHelper.CreateResultString(TextTranslationEnum.ExportedDiff.ToString(), "$_ignore");
                    dataTable.Rows.Add(newRow);
                }

                newRow = dataTable.NewRow();

                // Reuses the file's own start marker when there is one, and otherwise makes a new
                // one from exportTime.
                newRow[0] = string.IsNullOrEmpty(startedTime) ? expImpHelper.CreateResultString(TextTranslationEnum.ExportStart.ToString()) + exportTime : startedTime;
                dataTable.Rows.Add(newRow);

                foreach (var item in appendData)
                {
                    var row = dataTable.NewRow();
                    row[0] = item.Key.SourceText;                
                    row[1] = item.Value;

                    if (expImpHelper.UseLocation)
                    {
                        row[2] = item.Key.ReferenceHost;
                    }                  

                    expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.ExportFrom.ToString(), item.Key.ReferenceHost));

                    // A source text with several translations always gets "$_ignore" as its
                    // translation, and the warning is skipped when the file had already marked it.
                    if (multiTranslateData.ContainsKey(item.Key.SourceText))
                    {
                        row[1] = "$_ignore";
                        if (multiTranslateData[item.Key.SourceText] == 1)
                        {
                            if (!ignoreMultiList.Contains(item.Key.SourceText))
                            {
                                //判断 上次导出里是否已经混译多，忽略警告提示操作（仅当且仅上次没有忽略过）
                                expImpHelper.SendMessage(MessageLevels.Warning, expImpHelper.CreateResultString(TextTranslationEnum.MultiExport.ToString(), item.Key.SourceText));
                                expImpHelper.WarningCount += 1;
                            }                    
                        }

                        multiTranslateData[item.Key.SourceText] += 1;
                    }

                    dataTable.Rows.Add(row);
                    expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.Exported.ToString(), type));
                    IProgressService.Update(internalNameProgressBar, count, item.Key.ReferenceHost);
                    count++;
                }
            }

            // IntegrateData makes the block count equal the marker count, so each block is written
            // under its original marker.
            if (addDataList.Count > 0  && addDataList.Count == appendTime.Count)
            {
                int timeCount = 0;
                foreach (var data in addDataList)
                {
                    var newRow = dataTable.NewRow();
                    // The check on timeCount always passes inside this loop, so the fallback to a
                    // new append marker is used only when the stored marker text is empty.
                    if (timeCount<addDataList.Count && !string.IsNullOrEmpty(appendTime[timeCount]))
                        newRow[0] = appendTime[timeCount];
                    else
                        newRow[0] = expImpHelper.CreateResultString(TextTranslationEnum.ExportAdd.ToString()) + exportTime;
                    dataTable.Rows.Add(newRow);

                    foreach (var item in data)
                    {
                        var row = dataTable.NewRow();
                        row[0] = item.Key.SourceText;
                        row[1] = item.Value;

                        if (expImpHelper.UseLocation)
                        {
                            row[2] = item.Key.ReferenceHost;
                        }
                        expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.ExportFrom.ToString(), item.Key.ReferenceHost));

                        // Uses the same multiTranslateData counter as the other sections, so a
                        // source text warns once in the whole sheet, not once per section.
                        if (multiTranslateData.ContainsKey(item.Key.SourceText))
                        {
                            row[1] = "$_ignore";
                            if (multiTranslateData[item.Key.SourceText] == 1)
                            {
                                if (!ignoreMultiList.Contains(item.Key.SourceText))
                                {
                                    //判断 上次导出里是否已经混译多，忽略警告提示操作（仅当且仅上次没有忽略过）
                                    expImpHelper.SendMessage(MessageLevels.Warning, expImpHelper.CreateResultString(TextTranslationEnum.MultiExport.ToString(), item.Key.SourceText));
                                    expImpHelper.WarningCount += 1;
                                }
                            }

                            multiTranslateData[item.Key.SourceText] += 1;
                        }

                        dataTable.Rows.Add(row);
                        expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.Exported.ToString(), type));
                        IProgressService.Update(internalNameProgressBar, count, item.Key.ReferenceHost);
                        count++;
                    }
                    timeCount++;
                }
            }

            // Writes the entries that are new to this file, or all entries when no file is being
            // appended to.
            if (exportedData.Count > 0)
            {
                // When an earlier start block was rewritten, the new rows are stamped as an
                // addition. Otherwise they open the sheet with a start marker, which reuses the
                // file's start marker when there is one.
                if (isChanged)
                {
                    var newRow = dataTable.NewRow();
                    newRow[0] = expImpHelper.CreateResultString(TextTranslationEnum.ExportAdd.ToString())
                                + exportTime;
                    dataTable.Rows.Add(newRow);
                }
                else
                {
                    var newRow = dataTable.NewRow();
                    if (multiTranslateData.Count > 0 || ignoreMultiList.Count > 0)
                    {
                        newRow[0] = expImpHelper.CreateResultString(TextTranslationEnum.ExportedDiff.ToString(),"$_ignore");
                        dataTable.Rows.Add(newRow);
                    }

                    newRow = dataTable.NewRow();
                    newRow[0] = string.IsNullOrEmpty(startedTime) ? expImpHelper.CreateResultString(TextTranslationEnum.ExportStart.ToString(), "$_ignore") + exportTime : startedTime;

                    dataTable.Rows.Add(newRow);
                }

                foreach (var item in exportedData)
                {
                    var row = dataTable.NewRow();
                    row[0] = item.Key.SourceText;
                    row[1] = item.Value;

                    if (expImpHelper.UseLocation)
                    {
                        row[2] = item.Key.ReferenceHost;
                    }
                    expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.ExportFrom.ToString(), item.Key.ReferenceHost));

                    //添加 忽略规则： 重复一个文本被不同源文本、位置 使用，翻译给用户了
                    //当当前值 = "" ，且之前翻译相同源字符已经出现过， Best Practice : 解决方法，在当前 批量替换值为之前翻译过的文本，或者用户手动批量替换，这种情况比较少,“即便是翻译人员复制、拷贝修改也需要导出译文，不可能发生，除非是在翻译文本的时候一键批量操作”
                    if (translateCollect.ContainsKey(item.Value))
                    {
                        if ((isAdd && translateCollect[item.Value] == 0) || (!isAdd && translateCollect[item.Value] == 1))
                        {
                            expImpHelper.SendMessage(MessageLevels.Warning, expImpHelper.CreateResultString(TextTranslationEnum.TranslationExist.ToString(), item.Value, fileFullPath));
                            expImpHelper.WarningCount += 1;
                        }

                        translateCollect[item.Value]++;
                    }

                    // Same rule as in the sections above: the translation becomes "$_ignore", and
                    // the warning is given once per source text unless the file already marked it.
                    if (multiTranslateData.ContainsKey(item.Key.SourceText))
                    {
                        row[1] = "$_ignore";
                        if (multiTranslateData[item.Key.SourceText] == 1)
                        {
                            if (!ignoreMultiList.Contains(item.Key.SourceText))
                            {
                                //判断 上次导出里是否已经混译多，忽略警告提示操作（仅当且仅上次没有忽略过）
                                expImpHelper.SendMessage(MessageLevels.Warning, expImpHelper.CreateResultString(TextTranslationEnum.MultiExport.ToString(), item.Key.SourceText));
                                expImpHelper.WarningCount += 1;
                            }
                        }

                        multiTranslateData[item.Key.SourceText] += 1;
                    }

                    dataTable.Rows.Add(row);
                    expImpHelper.SendMessage(MessageLevels.Success, expImpHelper.CreateResultString(TextTranslationEnum.Exported.ToString(), type));
                    IProgressService.Update(internalNameProgressBar, count, item.Key.ReferenceHost);

                    count++;
                }
            }


            return dataTable;
        }


        /// <summary>
        /// Handles both the Cancel button and the progress dialog's OnCancel. A click passes plain
        /// EventArgs and closes the dialog with Cancel. CancelEventArgs only sets the flag, which
        /// StartExport checks between files.
        /// </summary>
        private void ButtonCancelClick(object sender, EventArgs e)
        {
            if (e is CancelEventArgs)
            {
                isExportedCanceled = true;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }

        }

        /// <summary>
        /// Keeps the selection button usable only while the text-type checkbox is checked.
        /// </summary>
        private void CheckDisplayCheckedChanged(object sender, EventArgs e)
        {
            this.btn_Display.Enabled = this.check_display.Checked;
        }
    }
}
