/*
 * Lets the user pick a folder and a format (CSV or Excel), then loads one file per primary text
 * type from that folder into the shared ExpImpHelper, checks each file's source and target
 * languages, and reports every step through the helper's messages and counters. ButtonOkClick
 * drives the flow: CheckThePathAndTextTypes validates the folder and resets the helper's state,
 * ReadAndCheckFile loads the files and gathers languages, ImportDialog picks one target when
 * several are found, and CheckExistFile clears or deduplicates translations per sheet. The
 * helper's ImportExcel list, counters and DocumentPath are the shared state, so
 * CheckThePathAndTextTypes must run before the other steps. Cancelling the progress dialog sets a
 * flag that each file loop checks before its next iteration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	public partial class ImportTextDialog : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.SimpleDialog
	{
		#region Fields

		private ExpImpHelper expImp;
		private IContext context;
		private IProgressDialogService progressService;
		/// <summary>
		/// Key for the progress dialog; Create, Init, Update and Close must all use this same name
		/// to address one dialog.
		/// </summary>
		private const string INTERNAL_NAME_PROGRESS_BAR = "TextImportProgressDialog";

		// Is import cancelled
		private bool isImportCanceled = false;
		/// <summary>
		/// Taken from the application manager context, not from the context passed to the
		/// constructor.
		/// </summary>
		private IUIErrorService msgService = null;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ImportTextDialog"/> class.
		/// </summary>
		public ImportTextDialog(IContext context, ExpImpHelper expImp)
		{
			this.expImp = expImp;
			// Must run before ApplyResource and InitialData, which work on the controls it
			// creates.
			this.InitializeComponent();
   
			this.Font = FontMetrics.DefaultFont;
		
			TextImExportClient.ApplyResource(this);
			this.context = context;
			this.InitialData();
			this.StartPosition = FormStartPosition.CenterScreen;

			// Appends the project name to the title text set by the resources.
			this.Text = this.Text+ this.context.Project.Name;
			progressService= context.GetService(typeof(IProgressDialogService))as IProgressDialogService;
			this.KeyPreview = true;
			this.msgService = UtahApplication.ManagerContext.GetService(typeof(IUIErrorService)) as IUIErrorService;
		}

		#endregion

		#region Methon

		/// <summary>
		/// Initial data
		/// </summary>
		private void InitialData()
		{
			// The stored directory list; because CheckThePathAndTextTypes inserts the latest path
			// at index 0 and ButtonOkClick saves the list, index 0 is the most recently used
			// folder.
			var pathList = CachedSettingsHelper.GetSetting(ResourcesStringDefinitions.StoreTextExportImportDirectory, context, false) as Array;
			if (pathList!=null)
			{
				foreach (var item in pathList)
				{
					cbx_Location.Items.Add(item.ToString());
				}
				cbx_Location.SelectedIndex = 0;
			}
			// Key is the localized label shown in the list; Value is the extension appended to
			// each text type name when building file paths.
			var source = new List<KeyValuePair<string, string>>{
				new KeyValuePair<string, string>(expImp.CreateResultString(TextTranslationEnum.CSVFormat.ToString()), ".csv"),
				new KeyValuePair<string, string>(expImp.CreateResultString(TextTranslationEnum.ExcelFormat.ToString()), ".xls")
			};
			cbx_format.DataSource = source;
			cbx_format.DisplayMember = "Key";
			cbx_format.ValueMember = "Value";
			// Index 1 preselects the Excel entry (".xls").
			cbx_format.SelectedIndex = 1;
		}

		#endregion

		/// <summary>
		/// Check the Path and the Text Types are Right
		/// </summary>
		/// <returns></returns>
		private bool CheckThePathAndTextTypes()
		{
			// Check the Path is right and has fles
			if (Path.IsPathRooted(this.cbx_Location.Text))
			{
				// Only a rooted path to an existing directory passes; a relative path goes to the
				// else branch and is rejected.
				if (!Directory.Exists(this.cbx_Location.Text))
				{
					this.msgService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.Error, expImp.CreateResultString(TextTranslationEnum.MessageTitle.ToString()), expImp.CreateResultString(TextTranslationEnum.ImportPathNotExist.ToString()));
					return false;
				}
			}
			else
			{
				this.msgService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.Error, expImp.CreateResultString(TextTranslationEnum.MessageTitle.ToString()), expImp.CreateResultString(TextTranslationEnum.ImportPathValid.ToString(), this.cbx_Location.Text));
				return false;
			}
			var fileFullPath = this.cbx_Location.Text;
			// Moves the path to the top without duplicating it, e.g. list [A, B] with B entered
			// becomes [B, A].
			if (this.cbx_Location.Items.Contains(this.cbx_Location.Text)) 
			{
				this.cbx_Location.Items.Remove(this.cbx_Location.Text);
			}
			this.cbx_Location.Items.Insert(0,fileFullPath);
			this.cbx_Location.SelectedIndex = 0;
			// The counters and loaded sheets are reset only after the path checks pass, so each
			// accepted OK press starts from an empty import state.
			expImp.ErrorCount = 0;
			expImp.WarningCount = 0;
			expImp.ImportExcel.Clear();
			expImp.DocumentPath = fileFullPath;
			string exstension = this.cbx_format.SelectedValue.ToString();

			var existingFileCount = 0;
			// Counts files named text type plus extension, e.g. type X with ".csv" looks for
			// "X.csv" in the folder.
			foreach (var item in expImp.PrimaryTextTypes)
			{
				if (isImportCanceled) break;
				if (System.IO.File.Exists(System.IO.Path.Combine(expImp.DocumentPath, item + exstension)))
				{
					existingFileCount = existingFileCount + 1;
				}
			}
			// At least one matching file must exist; otherwise the dialog stays open with a
			// message.
			if (existingFileCount == 0)
			{
				this.msgService.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.Error, expImp.CreateResultString(TextTranslationEnum.MessageTitle.ToString()), expImp.CreateResultString(TextTranslationEnum.MessageInfo.ToString()));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Loads each text type's file and, when its cultures resolve, adds an entry keyed by text
		/// type whose list holds the source language first and then the target languages.
		/// sourceList and targetList gather distinct languages across files in first-seen order.
		/// Returns true when at least one file was accepted.
		/// </summary>
		private bool ReadAndCheckFile(string suffixName, out Dictionary<string, List<string>> existFile, out List<string> targetList, out List<string> sourceList)
		{
			var breakFlag = false;
			targetList = new List<string>();
			sourceList = new List<string>();
			existFile = new Dictionary<string, List<string>>();
			foreach (var item in expImp.PrimaryTextTypes)
			{
				if (isImportCanceled) break;
				var path = Path.Combine(expImp.DocumentPath, item + suffixName);
				if (File.Exists(path))
				{
					try
					{
						var sourceStr = expImp.CreateExcelData(item, path, out var sourceLanguage, out var targetLanguages);
						expImp.GetSourceAndTargetCultures(sourceStr, out var sourceCulture, out var targetCultures);
						// A file is accepted only with a resolved source culture and at least one
						// target culture; otherwise one error plus an info line naming the
						// unresolved source, or "0(0)" when no target resolved.
						if (sourceCulture != null && targetCultures.Count > 0)
						{
							// CanContinue rejects the file when any target culture is unresolved;
							// such a file is skipped and not added to existFile.
							if (!CanContinue(path, targetLanguages, targetCultures)) continue;
							var targets = new List<string> { sourceLanguage }.Concat(targetLanguages);
							existFile.Add(item, targets.ToList());
							if (!sourceList.Contains(sourceLanguage))
							{
								sourceList.Add(sourceLanguage);
							}
							foreach (var targetLanguage in targetLanguages)
							{
								if (!targetList.Contains(targetLanguage))
								{
									targetList.Add(targetLanguage);
								}
							}
							breakFlag = true;
						}
						else
						{
							expImp.SendMessage(MessageLevels.Error, expImp.CreateResultString(TextTranslationEnum.ContainInvalidLanguage.ToString(), path), 1);
							expImp.ErrorCount++;
							if (sourceCulture == null)
							{
								expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.RightArrow.ToString(), sourceLanguage), 1);
							}
							else
							{
								expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.RightArrow.ToString(), "0(0)"), 1);
							}
						}
					}
					catch (Exception ex)
					{
						// The exception is classified by its source or message text, counted as
						// one error, and the loop moves on to the next text type.
						if (ex.Source.StartsWith("NPOI.Core"))
						{
							expImp.SendMessage(MessageLevels.Error, expImp.CreateResultString(TextTranslationEnum.ContainInvalidLanguage.ToString(), path), 1);
						}
						else if (ex.Message.EndsWith("used by another process.", StringComparison.InvariantCultureIgnoreCase))
						{
							expImp.SendMessage(MessageLevels.Error, expImp.CreateResultString(TextTranslationEnum.IOException.ToString(), path), 1);
						}
						else
						{
							expImp.SendMessage(MessageLevels.Error, ex.Message, 1);
						}
						expImp.ErrorCount++;
					}
				}
				else
				{
					// A missing file is only a warning, since CheckThePathAndTextTypes already
					// required at least one file.
					expImp.SendMessage(MessageLevels.Warning, expImp.CreateResultString(TextTranslationEnum.UnableToFindFile.ToString(), path), 1);
					expImp.WarningCount++;
				}
			}
			return breakFlag;
		}

		/// <summary>
		/// targets and targetSource are read as parallel by index, so targets[i] names the language
		/// whose culture is null. Only the first null is reported: targets [a, b] with cultures [c,
		/// null] logs "b" once and returns false.
		/// </summary>
		private bool CanContinue(string filePath, List<string> targets, List<CultureInfo> targetSource)
		{
			var allTargetsKnown = true;
			for (int i = 0; i < targetSource.Count; i++)
			{
				if (targetSource[i] == null)
				{
					expImp.SendMessage(MessageLevels.Error, expImp.CreateResultString(TextTranslationEnum.ContainInvalidLanguage.ToString(), filePath), 1);
					expImp.ErrorCount++;
					expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.RightArrow.ToString(), targets[i]), 1);
					allTargetsKnown = false;
					break;
				}
			}
			return allTargetsKnown;
		}


		/// <summary>
		/// For each accepted file it updates progress, then clears the sheet's translations when
		/// the selected language is absent or removes conflicting duplicate rows when present.
		/// processIndex is a value parameter, so its increments stay local. Afterwards TextTypen is
		/// set from how many text types were accepted.
		/// </summary>
		private void CheckExistFile(Dictionary<string, List<string>> existFile, int processIndex, string suffixName, string targetLanguageSetting)
		{
			foreach (var file in existFile)
			{
				if (isImportCanceled) break;
				var path = Path.Combine(expImp.DocumentPath, file.Key + suffixName);
				progressService.Update(INTERNAL_NAME_PROGRESS_BAR, processIndex, file.Key + suffixName);
				processIndex++;
				// Index 0 is the source language placed first by ReadAndCheckFile; indices from 1
				// up are targets.
				var sourceLanguage = file.Value[0];

				var targets = new List<string>();
				var allTargetsEmpty = true;
				// allTargetsEmpty stays true only when every target entry is null or empty. In that case the
				// file is skipped with a warning about the target language.
				for (int i = 1; i < file.Value.Count; i++)
				{
					if (!string.IsNullOrEmpty(file.Value[i]))
					{
						allTargetsEmpty = false;
					}
					targets.Add(file.Value[i]);
				}
				if (sourceLanguage == null || allTargetsEmpty)
				{
					expImp.SendMessage(MessageLevels.Warning, expImp.CreateResultString(TextTranslationEnum.LanguageNotSupport.ToString(), sourceLanguage == null ? expImp.CreateResultString(TextTranslationEnum.Source.ToString()) : expImp.CreateResultString(TextTranslationEnum.Target.ToString())), 1);
					continue;
				}
				var lacksSelectedLanguage = false;
				// When the file does not list the chosen language, every translation in its sheet
				// is emptied and the file is reported with targets[0] instead.
				if (!targets.Contains(targetLanguageSetting))
				{
					lacksSelectedLanguage = true;
					ResetTranslation(file.Key);
					expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.Tested.ToString(), path), 1);
					expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.LanguageSetting.ToString(), sourceLanguage, targets[0]), 1);
				}
				else
				{
					RemoveUnTranslation(file.Key, path);
					expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.Read.ToString(), path), 1);
					expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.LanguageSetting.ToString(), sourceLanguage, targetLanguageSetting), 1);
				}

				if (lacksSelectedLanguage)
				{
					expImp.SendMessage(MessageLevels.Warning, expImp.CreateResultString(TextTranslationEnum.NoContainSelectedLanguage.ToString(), path,targetLanguageSetting), 1);
					expImp.WarningCount++;
				}
			}
			// All primary types accepted gives one marker string; a partial set gives a header,
			// one key per line ending in "\r\n", and a closing marker; with no accepted files
			// TextTypen is left unchanged.
			if (existFile.Count == expImp.PrimaryTextTypes.Count)
			{
				expImp.TextTypen = "$_AllOfTypA";
			}
			else if (existFile.Count > 0)
			{
				StringBuilder st = new StringBuilder();
				st.Append("$_TypA ");
				foreach (var item in existFile)
				{
					st.Append(item.Key + "\r\n");
				}
				st.Append("$_End");
				expImp.TextTypen = st.ToString();
			}
		}
		/// <summary>
		/// Button OK Click
		/// </summary>
		/// <param name="sender">source</param>
		/// <param name="e">event parameter</param>
		private void ButtonOkClick(object sender, EventArgs e)
		{
			// A failed check returns with the dialog still shown so the user can correct the path
			// or format.
			if (!CheckThePathAndTextTypes()) {
				return;
			}
			try
			{
				// The dialog is hidden while importing; setting DialogResult afterwards closes it.
				Hide();
				var exstension = this.cbx_format.SelectedValue.ToString();

				expImp.SendMessage(MessageLevels.Info, context.Project.Name, 1);
				var dateTime = DateTime.Now;
				expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.DateTime.ToString(), dateTime.Date.ToString("dd.MM.yy"), dateTime.ToString("HH:mm:ss")), 1);
				var progressDialog = progressService.Create(INTERNAL_NAME_PROGRESS_BAR, expImp.CreateResultString(TextTranslationEnum.ProgressImport.ToString()));
				progressDialog.AllowCancel = true;
				// Links the progress dialog's cancel button to isImportCanceled.
				progressDialog.OnCancel += this.OnImportCancel;
				// The progress maximum is the number of primary text types; position 0 shows the
				// preparation text before files are read.
				progressService.Init(INTERNAL_NAME_PROGRESS_BAR, expImp.PrimaryTextTypes.Count);

				int processIndex = 0;
				progressService.Update(INTERNAL_NAME_PROGRESS_BAR, processIndex, expImp.CreateResultString(TextTranslationEnum.ImportPrepare.ToString()));
				// existFile is the bool returned by ReadAndCheckFile; the file entries arrive in
				// existPrimaryTextType.
				var existFile = this.ReadAndCheckFile(exstension, out var existPrimaryTextType, out var allTargetLanguage, out var allSourceLanguage);
				expImp.TargetCultureInfo = null;
				// The directory list is saved before the acceptance check, so the entered path is
				// remembered even when no file is accepted.
				if (context.GetService(typeof(ICustomizationService)) is ICustomizationService customizationService)
				{
					var paths = this.cbx_Location.Items.Cast<string>().ToArray();
					customizationService.SaveSetting(CustomizationTypes.User, ResourcesStringDefinitions.StoreTextExportImportDirectory, paths);
				}
				if (!existFile)
				{
					progressService.Close(INTERNAL_NAME_PROGRESS_BAR);
					DialogResult = DialogResult.Cancel;
					return;
				}
				// Defaults to the first collected language, or an empty string when none was
				// found.
				var sourceStr = allSourceLanguage.Any() ? allSourceLanguage[0] : string.Empty;
				string selectedLanguage = allTargetLanguage.Any() ? allTargetLanguage[0] : string.Empty;
				// Marks sheets rebuilt through CreateNewTable so the later CheckImportFile pass
				// skips them.
				var importComplete = new Dictionary<string, bool>();
				foreach (var item in existPrimaryTextType)
				{
					importComplete.Add(item.Key, false);
				}
				if (!isImportCanceled)
				{
					// More than one distinct source language across the files aborts the whole
					// import as an error.
					if (allSourceLanguage.Count > 1)
					{
						expImp.SendMessage(MessageLevels.Error, expImp.CreateResultString(TextTranslationEnum.DifferentLanguages.ToString()), 1);
						expImp.ErrorCount++;
						DialogResult = DialogResult.Cancel;
						progressService.Close(INTERNAL_NAME_PROGRESS_BAR);
						return;
					}

					// Several distinct target languages across the files require the user to
					// choose one; declining cancels the import.
					if (allTargetLanguage.Count > 1)
					{
						expImp.SendMessage(MessageLevels.Warning, expImp.CreateResultString(TextTranslationEnum.OnlyOneLanguage.ToString()), 1);
						expImp.WarningCount++;
						using (var importLanguageDialog = new ImportDialog(this.Text, allTargetLanguage, expImp))
						if (importLanguageDialog.ShowDialog(this) == DialogResult.OK)
						{
							selectedLanguage = importLanguageDialog.SelectedTargetLanguage;
							expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.SelectedImportLanguage.ToString(), selectedLanguage), 1);
							foreach (var item in existPrimaryTextType)
							{
								// Position in the entry's list, where 0 is the source; a result of
								// 1 or less falls back to column 1. For [s, a, b], choosing b
								// gives 2, while a language not in the list gives -1 and so 1.
								var index = item.Value.IndexOf(selectedLanguage);
								var path = Path.Combine(expImp.DocumentPath, item.Key + exstension);
								expImp.CreateNewTable(item.Key, path, index > 1 ? index : 1);
								importComplete[item.Key] = true;
							}
						}
						else
						{
							expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.ImportCancel.ToString()), 1);
							expImp.ErrorCount++;
							DialogResult = DialogResult.Cancel;
							progressService.Close(INTERNAL_NAME_PROGRESS_BAR);
							return;
						}
					}
				}
				if (!isImportCanceled)
				{
					// Sheets not rebuilt above have their DataTable replaced by the result of
					// CheckImportFile for the same file.
					foreach (var file in existPrimaryTextType)
					{
						if (!importComplete[file.Key])
						{
							var path = Path.Combine(expImp.DocumentPath, file.Key + exstension);
							var hmiWorkbook = expImp.ImportExcel.FirstOrDefault(x => x.SheetName == file.Key);
							var lightImportTable = expImp.CheckImportFile(hmiWorkbook?.DataTable, path);
							hmiWorkbook.DataTable = lightImportTable;
						}
					}
				}
				// Runs even after a cancel, but its loop stops on the flag at the first file.
				CheckExistFile(existPrimaryTextType, processIndex, exstension, selectedLanguage);
				progressService.Close(INTERNAL_NAME_PROGRESS_BAR);

				if (!isImportCanceled)
				{
					// Builds "source;target" from the first space-separated token of each
					// language, e.g. "a b" and "c d" give "a;c".
					this.expImp.GetSourceAndTargetCultures($"{sourceStr.Split(new char[] { ' ' })[0]};{selectedLanguage.Split(new char[] { ' ' })[0]}", out var customizedSourceCulture, out var customizedTargetCulture);

					expImp.SourceCultureInfo = customizedSourceCulture;
					// The first target culture resolved from the combined string becomes the
					// import target.
					expImp.TargetCultureInfo = customizedTargetCulture[0];

					DialogResult = DialogResult.OK;
				}
				else
				{
					expImp.SendMessage(MessageLevels.Info, expImp.CreateResultString(TextTranslationEnum.ImportCancel.ToString()), 1);
					expImp.ErrorCount++;
					DialogResult = DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				// Any exception during the import is logged, counted as one error, and closes the
				// dialog with Cancel.
				expImp.SendMessage(MessageLevels.Error, ex.Message, 1);
				expImp.ErrorCount++;
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Button Cancel Click Event
		/// </summary>
		/// <param name="sender">source</param>
		/// <param name="e">event Argument</param>
		private void ButtonCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}


		/// <summary>
		/// Button Browser Button Click
		/// </summary>
		/// <param name="sender">Source</param>
		/// <param name="e">Event Argument</param>
		private void ButtonBrowseClick(object sender, EventArgs e)
		{
			using (var dlg = new FolderBrowserDialog())
			{
				// The folder browser opens at the current path when one is typed.
				if (!string.IsNullOrEmpty(cbx_Location.Text))
				{
					dlg.SelectedPath = cbx_Location.Text;
				}
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					cbx_Location.Text = dlg.SelectedPath;
				}
			}
		}

		/// <summary>
		/// Groups rows by column 0 and collects the distinct column 1 values for each key; every
		/// key with two or more distinct values loses all its rows and gets one warning. Rows
		/// (K,"a"), (K,"b"), (L,"c") keep only L, while (K,"a"), (K,"a") are both kept.
		/// </summary>
		private void RemoveUnTranslation(string sheetName, string path)
		{
			var sheetHmiWorkBook = expImp.ImportExcel.FirstOrDefault(x => x.SheetName == sheetName);
			if (sheetHmiWorkBook != null)
			{
				var duplicateData = new Dictionary<string, List<string>>();
				foreach (DataRow row in sheetHmiWorkBook.DataTable.Rows)
				{
					var key = row[0].ToString();
					var value = row[1].ToString();
					if (!duplicateData.TryGetValue(key, out var values))
					{
						duplicateData.Add(key, new List<string> { value });
					}
					else if (!values.Contains(value))
					{
						values.Add(value);
					}
				}
				if (duplicateData.Count > 0)
				{
					for (int i = 0, count = sheetHmiWorkBook.DataTable.Rows.Count; i < count; i++)
					{
						var keys = sheetHmiWorkBook.DataTable.Rows[i][0].ToString();
						if (duplicateData[keys] != null && duplicateData[keys].Count > 1)
						{
							sheetHmiWorkBook.DataTable.Rows.RemoveAt(i);
							// Stepping i and count back after RemoveAt makes the loop examine the
							// row that moved into position i.
							i--;
							count--;
						}
					}

					foreach (var key in duplicateData.Where(x => x.Value.Count > 1).Select(x => x.Key).ToList())
					{
						expImp.SendMessage(MessageLevels.Warning, expImp.CreateResultString(TextTranslationEnum.MultiImport.ToString(), key, sheetName), 1);
						expImp.WarningCount++;
					}
				}
			}
		}

		/// <summary>
		/// Empties column 1 in every row of the sheet, keeping the keys in column 0.
		/// </summary>
		private void ResetTranslation(string sheetName)
		{
			var sheetHmiWorkBook = expImp.ImportExcel.FirstOrDefault(x => x.SheetName == sheetName);
			if (sheetHmiWorkBook != null)
			{
				foreach (DataRow row in sheetHmiWorkBook.DataTable.Rows)
				{
					if (!string.IsNullOrEmpty(row[1].ToString()))
					{
						row[1] = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Only sets the flag; a file already being processed finishes, and the loops stop at their
		/// next check.
		/// </summary>
		private void OnImportCancel(object sender, CancelEventArgs e)
		{
			isImportCanceled = true;
		}

	}
}
