/*
 * Checks the HMI group's jobs, windows, views and controls. Most tests run a job through Host.Run,
 * which takes a job name and string arguments and gives back the job's output as text. The
 * assertions match that text whole, line by line after splitting on Environment.NewLine, or by
 * part. A job given too few or malformed arguments throws ArgumentException with its usage. Other
 * tests build a control, context or manager directly and check its state. Temporary files and
 * folders go under the temp folder and are deleted in finally blocks. HmiMotionLinkTests, at the
 * end, sits outside the panel collection.
 */
using System;
using System.IO;
using System.Linq;
using Start;
using Xunit;

namespace Tests
{
    // The transfer client is one for the process (its login), so the classes that talk to a stand-in panel run one after another.
    [Collection("Stand-in panel")]
    public class HmiTests
    {
        [Fact]
        public void RepairTextsJobDeletesTheTextsOfAMissingParentNamedTwiceAndRepairsNothingWithoutManagerHost()
        {
            // By the expected output, a parent named twice (a) has its texts deleted, a:plain
            // included, while b keeps its texts. A leading nohost runs the job with no manager
            // host in the context, so nothing is repaired and every text is kept.
            string result = Host.Run("hmi-repair-texts", "a", "a", "a:plain", "b");
            string noHost = Host.Run("hmi-repair-texts", "nohost", "a", "a", "b");

            Assert.Equal("a=deleted a=deleted a:plain=deleted b=kept", result);
            Assert.Equal("no manager host in the context, nothing repaired: a=kept a=kept b=kept", noHost);
        }

        [Fact]
        public void DlcsJobAttachesTheSnapInsToTheProjectContextAndGivesNoneForANameNoSnapInHolds()
        {
            // Two names are looked up: one a snap-in holds (.Transfer.ITransferManager, answered
            // by TransferSnapIn) and one no snap-in holds (the tag manager's full name).
            string result = Host.Run("hmi-dlcs", ".Transfer.ITransferManager", "Siemens.Welrator.Hmi.Utah.Tag.TagManager");

            // The start attaches no DLC class. Each snap-in below is attached for its own type to
            // the project's snap-in context.
            Assert.Contains("DLC classes: 0, attached by the start: 0", result);
            Assert.Contains("  TransferSnapIn: attached for ITransferManager, context the project's snap-in context", result);
            Assert.Contains("  AppTransferSnapIn: attached for IAppTransferManager, context the project's snap-in context", result);
            Assert.Contains("  TextListSnapIn: attached for HmiTextList, context the project's snap-in context", result);
            Assert.Contains("  LanguageSnapIn: attached for HmiProjectLanguage, context the project's snap-in context", result);
            // Its tool bar and buttons are made from its description, over the frame's global selection and focus service.
            Assert.Contains("  FontSnapIn: attached for HmiFontList, context the project's snap-in context", result);
            Assert.Contains(".Transfer.ITransferManager: Siemens.Welrator.Hmi.Utah.Transfer.TransferSnapIn", result);
            Assert.Contains("Siemens.Welrator.Hmi.Utah.Tag.TagManager: no snap-in", result);
        }

        [Fact]
        public void TransferJobTransfersTheProjectFolderAfterTheVersionCheckAndStopsAtAWrongPasswordOrAMissingProject()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Screen_1.xml"), "<Screen />");

                // Arguments are the password and the project folder. A wrong password already
                // stops at the version check with the login error. A folder without the project
                // passes the check and fails in the transfer with PROJECT_FILE_NOT_EXISTS.
                string result = Host.Run("hmi-transfer", "panel", folder);
                string wrong = Host.Run("hmi-transfer", "wrong", folder);
                string missing = Host.Run("hmi-transfer", "panel", Path.Combine(folder, "missing"));

                // The output opens with the password request, ahead of the device information and
                // the version check.
                Assert.StartsWith("asked for the password", result);
                Assert.Contains("Device Name: HMI panel (stand-in)", result);
                // TransferAllowed, which the motion link's online manager names TransferSuccess (one value, two names).
                Assert.Contains("version check: " + Siemens.Welrator.Hmi.Utah.Transfer.TransferResults.TransferAllowed, result);
                Assert.Contains("DOWNLOAD_PROJECT_SUCCESSFUL 100%", result);
                Assert.EndsWith("finished: succeeded", result);
                Assert.Contains("asked for the password after LOGIN_ERROR wrong user or password", wrong);
                Assert.EndsWith("version check: TransferError, LOGIN_ERROR wrong user or password", wrong);
                Assert.EndsWith("transfer: TransferError, PROJECT_FILE_NOT_EXISTS", missing);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void XYCurveJobCopiesCurvesIntoTheTrendViewUpToSixteenAndRefusesMore()
        {
            // The argument is the view's limit of 16 curves. The made Curve_1 and 15 copies fill
            // it, so copy 16 is refused. lines[0] is the header and lines[k] reports copy k.
            string result = Host.Run("hmi-xycurve", "16");

            string[] lines = result.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("XY trend view_1 (sub type XYTrendView): Curve_1 made, at most 16 curves", lines[0]);
            Assert.Equal("copy 1: Curve_1_1, the view holds 2 curves", lines[1]);
            Assert.Equal("copy 15: Curve_1_15, the view holds 16 curves", lines[15]);
            Assert.Equal("copy 16: refused, the view holds 16 curves", lines[16]);
        }

        [Fact]
        public void TagJobTakesValuesWithinTheTagsRulesAndRefusesOthersWithTheirReason()
        {
            // The settings apply in order. ScalingOSHigh=1e39 is taken while linear scaling is
            // off. Once LinearScaling=true is taken, the same value is refused with the scaling
            // range reason.
            string result = Host.Run("hmi-tag", "Motor_1", "ScalingOSHigh=1e39", "LinearScaling=true", "ScalingOSHigh=1e39", "ArrayCount=0", "ArrayCount=1");

            string[] lines = result.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("tag Motor_1: made by the TagManager, context the project's managers'", lines[0]);
            Assert.StartsWith("ScalingOSHigh=1e39: taken", lines[1]);
            Assert.StartsWith("LinearScaling=true: taken", lines[2]);
            Assert.StartsWith("ScalingOSHigh=1e39: refused: Invalid_ScalingParamterRange", lines[3]);
            // ArrayCount takes 1 to 5000, so 0 is refused with that range and 1 is taken.
            Assert.Equal("ArrayCount=0: refused: Invalid_ScalingParamterRange (1 to 5000) (limits none)", lines[4]);
            Assert.Equal("ArrayCount=1: taken (limits none)", lines[5]);
        }

        [Fact]
        public void ColorDialogJobWorksOutTheHueOfTheValuesSetAndGivesTheColourOnOk()
        {
            // B 300 lies past the box's 0 to 255 and is refused, and the colour ends as R 0, G
            // 128, B 1. For these, the usual HSL formulas give a hue of 60 × (2 + 1/128) ≈ 120.5°
            // of 360, which is 80 on the dialog's 0 to 239 scale. They give a luminance of (128 +
            // 0) / 2 = 64 of 255, about 60 of 240.
            string result = Host.Run("hmi-color-dialog", "0", "128", "300", "200");

            Assert.Contains("dialog 'Color dialog' shown, tabs Standart, User", result);
            Assert.Contains("  B 300: refused by the box", result);
            Assert.Contains("  G: 128 (0 to 255)", result);
            Assert.Contains("  Hue: 80 (0 to 239)", result);
            Assert.Contains("  Lum: 60 (0 to 240)", result);
            Assert.EndsWith("OK pressed: colour R 0 G 128 B 1", result);
        }

        [Fact]
        public void ColorDialogTakesTheEditModeCheckedWhileDeleteIsChecked()
        {
            // The dialog is built directly, with the gradient type, a red colour and empty colour
            // lists. Its check buttons and palette are found by name anywhere in its control tree.
            using (var dialog = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorDialog(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorDialogType.Gradient,
                new Siemens.Welrator.Hmi.Utah.Common.Base.ComplexColor(new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor(System.Drawing.Color.Red)),
                new System.Collections.Generic.List<Siemens.Welrator.Hmi.Utah.Common.Base.ComplexColor>(), new System.Collections.Generic.List<Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor>()))
            {
                var edit = (DevExpress.XtraEditors.CheckButton)dialog.Controls.Find("chkEdit", true).Single();
                var delete = (DevExpress.XtraEditors.CheckButton)dialog.Controls.Find("chkDelete", true).Single();
                var palette = (Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorBoxPalette)dialog.Controls.Find("colorBoxPalette", true).Single();
                // Delete is checked first, then Edit. Checking Edit unchecks Delete and puts the
                // palette into Edit mode, so the two buttons act as one choice.
                delete.Checked = true;
                edit.Checked = true;

                Assert.True(edit.Checked);
                Assert.False(delete.Checked);
                Assert.Equal(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorBoxPalette.OperationMode.Edit, palette.CurrentOperationMode);
            }
        }

        [Fact]
        public void ValueAxisJobTakesARangeAndRefusesAReversedOne()
        {
            // Arguments are start, end and tick interval. 0 to 100 by 25 is valid. 100 to 0 is
            // refused as a start above its end, and 150 as an interval past the range's maximum.
            string valid = Host.Run("hmi-value-axis", "0", "100", "25");
            string reversed = Host.Run("hmi-value-axis", "100", "0", "150");

            Assert.Contains("AxisTickInterval=25: valid (limits 0 to 999999999999)", valid);
            Assert.Contains("AxisStart=100: invalid: InvalidMessage_StartBiggerThanEnd", reversed);
            Assert.Contains("AxisTickInterval=150: invalid: InvalidMessage_IntervalOutOfMaximumRange", reversed);
        }

        [Fact]
        public void UdtNameJobRefusesPunctuationDataTypeNamesAndTheSystemPrefix()
        {
            // Each name gets its own line. The hyphen, the data type name DWord and the SYS_
            // prefix are all refused with the same InvalidChars_Description reason, while Motor_1
            // passes.
            string result = Host.Run("hmi-udt-name", "Motor_1", "Motor-1", "DWord", "SYS_Motor");

            Assert.Equal(string.Join(Environment.NewLine,
                "Motor_1: valid",
                "Motor-1: invalid: InvalidChars_Description",
                "DWord: invalid: InvalidChars_Description",
                "SYS_Motor: invalid: InvalidChars_Description"), result);
        }

        [Fact]
        public void TextListReadJobImportsListsWithEntriesAndTextsAndRefusesWhatTheMapperRefuses()
        {
            string file = Path.GetTempFileName();
            try
            {
                // The first line names seven columns. A row with a ListRange starts a list (R
                // shows as Range, B as MaskedBits). Rows with a Value add entries to the list of
                // their name, and * marks the default entry.
                File.WriteAllText(file, "//Name\tListRange\tComment\tValue\tEntry[en-US]\tEntry[de-DE]\tEntry[fr-FR]\n"
                    + "PumpState\tR\tstates of the pump\t\t\t\t\n"
                    + "PumpState\t\t\t1\trunning\tläuft\tmarche\n"
                    + "PumpState\t\t\t0\toff\taus\t\textra\n"
                    + "PumpState\t\t\t2 - 3\tfault\t\t\n"
                    + "PumpState\t\t\t*\tunknown\t\t\n"
                    + "Valve\tB\t\t\t\t\t\n"
                    + "Valve\t\t\t*\tshut\t\t\n"
                    + "Valve\t\t\t*\topen\t\t\n"
                    + "Gate\t\t\t2\topen\t\t\n");

                // The fourth line of the file has 8 cells against the header's 7 columns (the
                // extra tab before extra), so it fails as a whole. Of the nine rows after the
                // header, five are taken: the two list rows, PumpState's 1 and its default, and
                // Valve's first default. Four fail: that line, 2 - 3, Valve's second default and
                // Gate. This gives imported: 5, failed: 4.
                string result = Host.Run("hmi-textlist-read", file);

                // The bad line, the range a Range list refuses, the second default and the entry of no list.
                Assert.StartsWith("Error: line 4: 8 cells, 7 columns" + Environment.NewLine + "Error: BadValue", result);
                Assert.Contains("Error: DuplicateDefault", result);
                Assert.Contains("Error: NoTextlistForTheListEntry", result);
                Assert.EndsWith(string.Join(Environment.NewLine,
                    "imported: 5, failed: 4",
                    "text list PumpState (Range) 'states of the pump'",
                    "  1: de-DE=<text>läuft</text> en-US=<text>running</text>",
                    "  default: de-DE=<text /> en-US=<text>unknown</text>",
                    "text list Valve (MaskedBits)",
                    "  default: de-DE=<text /> en-US=<text>shut</text>"), result);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void WindowJobShowsTheExportDialogsChoicesAndListsTheWindowsForAnUnknownName()
        {
            // The second argument is how long the window is shown, 200 ms by the output. An
            // unknown name lists the known windows instead.
            string result = Host.Run("hmi-window", "export", "200");
            string unknown = Host.Run("hmi-window", "screen");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Text.TextImportExport.ExportDialog: 'Project_1' shown for 200 ms", result);
            Assert.Contains("  RadioButton - 'Overwrite' visible", result);
            Assert.Contains("  RadioButton - 'Add' visible", result);
            Assert.Contains("    Button - 'Cancel' visible", result);
            Assert.StartsWith("no window screen; the windows: ole-pref, export, tools-options, color", unknown);
        }

        [Fact]
        public void WindowJobShowsTheRemoteSecurityPageRefusingAPanelWhoseTypeIsNotKnownToOfferRemoteSecurity()
        {
            // The panel's type is not known to offer remote security, so the page shows its
            // targetWrongVersio control alongside the password check box.
            string result = Host.Run("hmi-window", "remote-security", "200");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Transfer.RemoteSecurityControl: 'RemoteSecurityControl' shown for 200 ms", result);
            Assert.Contains("      CheckBox chkPasswordState '' visible", result);
            Assert.Contains("    targetWrongVersio", result);
        }

        [Fact]
        public void WindowJobShowsTheWorkbenchFrameAttachedToTheApplicationsContextWithItsTitleBar()
        {
            // The frame registers its window messages as it is made and is attached (as a loadable service) before it is shown.
            string result = Host.Run("hmi-window", "workbench-frame", "200");

            // The title varies, so only the frame's type and the opening quote are matched, then
            // its tool bar and MDI client.
            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Framework.WorkbenchFrame: '", result);
            Assert.Contains("  ToolbarFormControlX - '' visible", result);
            Assert.Contains("  MdiClient - '' visible", result);
        }

        [Fact]
        public void UITextViewJobShowsAUITextsRowWithAColumnPerCultureOfTheFramesLanguageFolders()
        {
            // The frame's language controller gives the specific cultures of the program folder's language folders; a neutral
            // culture's folder gives none (the UI culture's language, the first, is made by the language settings).
            string result = Host.Run("hmi-view", "ui-texts", "en-US,de-DE,fr-FR", "Start", "de-DE=Halt");
            // With only en-US and the neutral de, the row holds en-US and ReferenceHost and
            // nothing more. Appending a newline to both sides makes the match end right after
            // ReferenceHost.
            string neutral = Host.Run("hmi-view", "ui-texts", "en-US,de", "Start");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Text.UITextView: shown", result);
            // The two text arguments, Start and de-DE=Halt, give the two rows HmiUIText_1 and
            // HmiUIText_2.
            Assert.Contains("TableControl body 0: 2 rows: HmiUIText_1, HmiUIText_2", result);
            Assert.Contains("TableControl body 0 columns: en-US, ReferenceHost, de-DE, fr-FR", result);
            Assert.Contains("TableControl body 0 columns: en-US, ReferenceHost" + Environment.NewLine, neutral + Environment.NewLine);
        }

        [Fact]
        public void LanguageControllerTakesTheSpecificCulturesOfFoldersHoldingSatelliteAssemblies()
        {
            string directory = Path.Combine(Path.GetTempPath(), "languages-" + Guid.NewGuid().ToString("N"));
            try
            {
                foreach (string folder in new[] { "de-DE", "fr-FR", "de", "Tools" })
                {
                    Directory.CreateDirectory(Path.Combine(directory, folder));
                    File.WriteAllText(Path.Combine(directory, folder, "HmiGroup.resources.dll"), "");
                }
                Directory.CreateDirectory(Path.Combine(directory, "it-IT"));

                // Only de-DE and fr-FR are read. de is a neutral culture, Tools names no culture,
                // and it-IT holds no satellite assembly. The names are sorted ordinally before
                // comparing, so the folders' listing order does not matter.
                var cultures = Siemens.Welrator.Hmi.Utah.Framework.LanguageController.ReadCulturesFromSatelliteAssemblies(directory);

                Assert.Equal(new[] { "de-DE", "fr-FR" }, Array.ConvertAll(cultures, c => c.Name).OrderBy(n => n, StringComparer.Ordinal));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void WindowJobShowsTheTextEditorsTextAndTheGridCheckListsGridAndClosesThem()
        {
            // The rich text box reads its text from its window; the check list's grid keeps its test id as a window property.
            string text = Host.Run("hmi-window", "text", "200");
            string checkList = Host.Run("hmi-window", "grid-check-list", "200");

            Assert.Contains("  RichTextBox textBox1 'Text_1' visible", text);
            Assert.Contains("  Grid grid1 '' visible", checkList);
        }

        [Fact]
        public void TextEditorGoesBackToTheTextItWasStartedWithOnEscape()
        {
            using (var editor = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.HmiTextControl { Value = "Text_1" })
            {
                // ProcessDialogKey is protected on Control, so it is reached by reflection to
                // press Escape as a form would pass it on.
                typeof(System.Windows.Forms.Control).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(editor, new object[] { System.Windows.Forms.Keys.Escape });

                Assert.Equal("Text_1", editor.Value);
            }
        }

        [Fact]
        public void PasswordEditorGoesBackToThePasswordItWasStartedWithOnEscape()
        {
            using (var editor = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.PasswordControl { Value = "panel" })
            {
                // The inner box is typed into before Escape, so the value going back to panel
                // shows that Escape drops the typed wrong.
                editor.Controls[0].Text = "wrong";
                typeof(System.Windows.Forms.Control).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(editor, new object[] { System.Windows.Forms.Keys.Escape });

                Assert.Equal("panel", editor.Value);
            }
        }

        [Fact]
        public void RangeEditorShowsTheBoundsOfANegativeAlarmRangeInTheirBoxes()
        {
            // Both bounds are negative, -5 to -3, and each shows as typed in its own box.
            using (var editor = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.RangeControl { Value = new Siemens.Welrator.Hmi.Utah.Text.Range(null, -5, -3) })
            {
                Assert.Equal("-5", editor.Controls["fromTextBox"].Text);
                Assert.Equal("-3", editor.Controls["toTextBox"].Text);
            }
        }

        [Fact]
        public void WindowJobShowsTheColourDropDownsPanelAndTheVersionGridStartedWithARow()
        {
            // Both implement or hold the UI automation provider interfaces (stand-in assemblies); the version grid's row
            // sets up its columns and cell editors through the grid adapter.
            string colors = Host.Run("hmi-window", "color-picker", "200");
            string versions = Host.Run("hmi-window", "version-info-assembly", "200");

            Assert.Contains("  ColorPanel colorPanel '' visible", colors);
            Assert.Contains("  MoreColorsButton moreColorsButton '' visible", colors);
            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoControl: 'VersionInfoControl' shown for 200 ms", versions);
            Assert.Contains("  Grid grid '' visible", versions);
        }

        [Fact]
        public void VersionGridTakesItsColumnsFromTheKindOfItsFirstRowAndHasNoneWithoutRows()
        {
            // Start gets a null first argument, the context and the rows. The grid is each
            // control's first child.
            var context = new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null);
            using (var assemblies = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoControl())
            using (var empty = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoControl())
            {
                assemblies.Start(null, context, new System.Collections.ArrayList
                {
                    new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.AssemblyVersionInfo { Name = "HmiGroup.dll", Version = "1.0.0.0", CreationTime = "-", Size = "1" },
                });
                empty.Start(null, context, new System.Collections.ArrayList());

                var grid = (Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid)assemblies.Controls[0];
                var none = (Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid)empty.Controls[0];
                // One AssemblyVersionInfo row brings the assembly columns Version and Size but no
                // ReleaseNumber. An empty list gives not even a Version column.
                Assert.NotNull(grid.Bodies[0].Columns["Version"]);
                Assert.NotNull(grid.Bodies[0].Columns["Size"]);
                Assert.Null(grid.Bodies[0].Columns["ReleaseNumber"]);
                Assert.Null(none.Bodies[0].Columns["Version"]);
            }
        }

        [Fact]
        public void VersionTreeSelectsItsNodesWithTheVersionServiceOfItsContextAndNoneWithoutIt()
        {
            // The version service, attached as the context attaches its services, is registered under its interface.
            var context = new Siemens.Welrator.Hmi.Utah.Framework.SnapInContext(null, null, new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null));
            // AttachServices takes startup entries naming service types. The service is then
            // fetched by its interface, IVersionInfoService.
            context.AttachServices(new System.Collections.ArrayList { new Siemens.Welrator.Hmi.Utah.Framework.ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.VersionInfoService)) }, true);
            var service = (Siemens.Welrator.Hmi.Utah.Common.Services.IVersionInfoService)context.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IVersionInfoService));
            using (var store = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FullVersionInfoControl(context))
            using (var none = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FullVersionInfoControl(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)))
            {
                var tree = System.Linq.Enumerable.Single(System.Linq.Enumerable.OfType<Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoTree>(store.Controls));
                var versions = System.Linq.Enumerable.Single(System.Linq.Enumerable.OfType<Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoControl>(store.Controls));
                // With the service, the tree starts on the first child of its root, and the grid's
                // rows bring a Description column. Selecting the fourth child switches the grid to
                // rows with a Size column.
                Assert.Same(tree.Nodes[0].Nodes[0], tree.SelectedNode);
                Assert.NotNull(((Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid)versions.Controls[0]).Bodies[0].Columns["Description"]);
                tree.SelectedNode = tree.Nodes[0].Nodes[3];
                Assert.NotNull(((Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid)versions.Controls[0]).Bodies[0].Columns["Size"]);
                // The control made on a context without the service selects no node at start.
                Assert.Null(System.Linq.Enumerable.Single(System.Linq.Enumerable.OfType<Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoTree>(none.Controls)).SelectedNode);
            }
            // The service's own lists include HmiGroup.dll among the assemblies and HmiGroup among
            // the components. The operating system part gives three entries.
            Assert.Contains(System.Linq.Enumerable.Cast<Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.AssemblyVersionInfo>(service.GetUtahAssemblyVersionInfo()), a => a.Name == "HmiGroup.dll");
            Assert.Contains(System.Linq.Enumerable.Cast<Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.ComponentVersionInfo>(service.GetComponentVersionInfos()), c => c.Name == "HmiGroup");
            Assert.Equal(3, service.GetOSVersionInfo().Count);
        }

        [Fact]
        public void VersionTreeWithoutTheVersionServiceLoadsNothingForACategoryNode()
        {
            using (var none = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FullVersionInfoControl(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)))
            {
                var tree = System.Linq.Enumerable.Single(System.Linq.Enumerable.OfType<Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoTree>(none.Controls));
                // Without the service, selecting the fourth child loads nothing, yet the selection
                // still moves to that node.
                tree.SelectedNode = tree.Nodes[0].Nodes[3];

                Assert.Same(tree.Nodes[0].Nodes[3], tree.SelectedNode);
            }
        }

        [Fact]
        public void WindowJobShowsTheDeviceGridWithItsColumnHeaderAndTheObjectPickerOnTheProjectOpen()
        {
            // Each window is shown for 200 ms and its control tree printed.
            string devices = Host.Run("hmi-window", "device-grid", "200");
            string picker = Host.Run("hmi-window", "instance-object-picker", "200");

            // The leading spaces set each control's place in the printed tree, so these matches
            // also fix how deep the header and button sit.
            Assert.Contains("        GridColumnHeader GridColumnHeader '' visible", devices);
            Assert.Contains("  FloatingButton floatingButton '' visible", picker);
            // Showing these windows leaves no main project context set on the application.
            Assert.Null(Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext);
        }

        [Fact]
        public void WindowAndViewJobsShowTheDeviceLanguageFontGridAndTheTextsGridWithTheirColumnAndRowHeaders()
        {
            // 088's grids set the stock layouts Click and RowHeader (then Body): both with a row header the views read.
            string fonts = Host.Run("hmi-window", "device-language-font", "200");
            // The texts view gets one text, Motor on, and reports how many column and row headers
            // it shows.
            string texts = Host.Run("hmi-view", "texts", "Motor on");

            Assert.Contains("    GridColumnHeader GridColumnHeader '' visible", fonts);
            Assert.Contains("    GridRowHeader GridRowHeader '' visible", fonts);
            Assert.Contains("TableControl headers shown: 1 column, 1 row", texts);
        }

        [Fact]
        public void WindowJobShowsTheInstanceListsColumnsAndTheFileCombosAndClosesThem()
        {
            // The list view's handle, destroyed as the window closes, unselects its rows by a list-view message (marshalled
            // into fresh memory); the file name combo finds no edit window to hand the shell's completion off Windows.
            string list = Host.Run("hmi-window", "instance-list", "200");
            // Three windows: the instance list, the file combo and the file name combo. The file
            // name combo is only checked to open and close.
            string combo = Host.Run("hmi-window", "file-combo", "200");
            string names = Host.Run("hmi-window", "file-name-combo", "200");

            Assert.Contains("  VirtualListView virtualListView '' visible columns Name, Type", list);
            Assert.Contains("  HeaderControl OwnerDrawHeader '' visible", list);
            Assert.Contains("    TextBox textBox '' visible", combo);
            Assert.Contains("  ToolBar fileBrowseToolBar '' visible", combo);
            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls.FileAutoCompleteCombobox: 'FileAutoCompleteCombobox' shown for 200 ms", names);
        }

        [Fact]
        public void WindowJobShowsTheTransferPagesTheTextExportAndImportChoicesAndInPlaceEditors()
        {
            // Seven windows, each shown for 200 ms. The checks pick one control of each by type,
            // name, text and depth.
            string page = Host.Run("hmi-window", "device-communication", "200");
            string types = Host.Run("hmi-window", "export-selection", "200");
            string radio = Host.Run("hmi-window", "bool-radio", "200");
            string container = Host.Run("hmi-window", "container", "200");
            string usb = Host.Run("hmi-window", "usb-function-package", "200");
            string languages = Host.Run("hmi-window", "import-languages", "200");
            string options = Host.Run("hmi-window", "set-language", "200");

            Assert.Contains("          GridColumnHeader GridColumnHeader '' visible", page);
            Assert.Contains("      CheckBox cacheCheckBox '' visible", page);
            Assert.Contains("    Button - 'Cancel' visible", types);
            Assert.Contains("  RadioButton rbOne 'True' visible", radio);
            Assert.Contains("    Label label2 'FileName' visible", container);
            Assert.Contains("  ComboBox cmbDeviceType '' visible", usb);
            Assert.Contains("  ComboBox comboBox1 'en-US' visible", languages);
            Assert.Contains("    UITypeControl uiTypeControl4 '' visible", options);
            // Showing them leaves no snap-in context set on the application.
            Assert.Null(Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext);
        }

        [Fact]
        public void TableColumnsJobCopiesColumnsUpToTheViewsLimitNumbersThemAnewAfterADeleteAndChecksEachSource()
        {
            // The limit is 8: Column_1 and copies 1 to 7 fill it, so copy 8 is refused. Deleting
            // Column_1_3 leaves seven columns numbered anew 0 to 6, in lines[11] to lines[17].
            // Number 3 is now Column_1_4 and the last, 6, is Column_1_7. Each has no tag and fails
            // the tag check.
            string result = Host.Run("hmi-table-columns", "8", "Column_1_3", "Column_9");
            // With archive and 1, the single column is checked as an archive column and fails for
            // its empty archive.
            string archive = Host.Run("hmi-table-columns", "archive", "1");

            string[] lines = result.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("Table view_1 (PulseTriggeredRealTime, sub type TableView): Column_1 made by the TableColumnManager, at most 8 columns", lines[0]);
            Assert.Equal("copy 7: Column_1_7, the view holds 8 columns", lines[7]);
            Assert.Equal("copy 8: refused, the view holds 8 columns", lines[8]);
            Assert.Equal("delete Column_1_3: deleted", lines[9]);
            Assert.Equal("delete Column_9: no such column", lines[10]);
            Assert.Equal("  3: Column_1_4, Tag invalid: InvalidMessage_TagCannotBeEmpty", lines[14]);
            Assert.EndsWith("  6: Column_1_7, Tag invalid: InvalidMessage_TagCannotBeEmpty", result);
            Assert.EndsWith("Column_1_1, Archive invalid: InvalidMessage_ArchiveCannotBeEmpty", archive);
        }

        [Fact]
        public void TableColumnFollowsItsViewsSourceTypeAndDropsItsTagWhenTheViewShowsALog()
        {
            // The managers are wired by hand. The host is added to the context as IManagerHost,
            // then one manager per object type. Objects are made through them by parent handle and
            // name, the column under the view.
            var context = new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null);
            var managers = new Siemens.Welrator.Hmi.Utah.Framework.ManagerHost(context);
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost), managers);
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag), new Siemens.Welrator.Hmi.Utah.Tag.TagManager());
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView), new Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectManager(typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView)));
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.TableColumn.HmiTableColumn), new Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnManager());
            var view = (Siemens.Welrator.Hmi.Utah.TableColumn.TableView)managers[typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView)].CreateHmiObject(Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle.Empty, "Table view_1");
            var column = (Siemens.Welrator.Hmi.Utah.TableColumn.HmiTableColumn)managers[typeof(Siemens.Welrator.Hmi.Utah.TableColumn.HmiTableColumn)].CreateHmiObject(view.Handle, "Column_1");
            var tag = managers[typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag)].CreateHmiObject(Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle.Empty, "Motor_1");

            column.Tag = tag.Handle;
            Assert.Equal(tag.Handle, column.Tag);
            // The pulse and source type are set on the view. The column made under it reads both
            // back, and the switch to Archive leaves its tag handle empty.
            view.Pulse = 2.5m;
            view.SourceType = Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnType.Archive;

            Assert.Equal(Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnType.Archive, column.SourceType);
            Assert.Equal(2.5m, column.Pulse);
            Assert.True(column.Tag.IsEmpty);
        }

        [Fact]
        public void TextListJobAddsEntriesFlagsOverlappingRangesAndRefusesRangesTheListsKindDoesNotAllow()
        {
            // In the Dynamic list, 1 - 3 and 3 - 4 share 3, so both entries are flagged, while 5
            // and the default are valid. 7-6 has its bounds reversed and makes no entry, so the
            // default becomes entry 4.
            string dynamic = Host.Run("hmi-textlist", "Dynamic", "1-3", "5", "3-4", "7-6", "Default");
            // A Free list takes single values and refuses Default.
            string free = Host.Run("hmi-textlist", "Free", "0", "1", "Default");
            // In the graphic list, 10 lies inside 9 - 12, so entry 2 is flagged as overlapping,
            // just as 0 - 9 meets 9 - 12 at 9.
            string graphic = Host.Run("hmi-textlist", "image", "Dynamic", "0-9", "10", "9-12");

            Assert.Equal(string.Join(Environment.NewLine,
                "text list HmiTextList_1 (Dynamic): made by the TextListManager",
                "1-3: entry 1, range 1 - 3",
                "5: entry 2, range 5",
                "3-4: entry 3, range 3 - 4",
                "7-6: refused, no range as typed",
                "Default: entry 4, range default",
                "entry 1 (1 - 3): invalid, InvalidRange.InvalidReason, its range overlaps another",
                "entry 2 (5): valid",
                "entry 3 (3 - 4): invalid, InvalidRange.InvalidReason, its range overlaps another",
                "entry 4 (default): valid"), dynamic);
            Assert.Contains("Default: refused, not a range of a Free list", free);
            Assert.EndsWith("entry 2 (1): valid", free);
            Assert.StartsWith("graphic list HmiImageList_1 (Dynamic): made by the ImageListManager", graphic);
            Assert.Contains("entry 2 (10): invalid, InvalidRange.InvalidReason, its range overlaps another", graphic);
        }

        [Fact]
        public void RepairTrendViewJobNumbersTheResolvedCurvesInListOrderSkippingAnUnresolvedHandleAndRepairsNothingWithoutManagerHost()
        {
            // Each number is a curve handle. 5, 3 and 9 resolve and are numbered 0, 1 and 2 in
            // list order, while x does not resolve and prints as - without taking a number. With
            // nohost the handles stay as given.
            string result = Host.Run("hmi-repair-trend-view", "5", "3", "x", "9");
            string noHost = Host.Run("hmi-repair-trend-view", "nohost", "5", "3", "x", "9");

            Assert.Equal("Trend view_1 (sub type TrendView): 0 1 - 2", result);
            Assert.Equal("Trend view_1 (sub type TrendView): no manager host in the context, nothing repaired: 5 3 - 9", noHost);
        }

        [Fact]
        public void TrendViewPropertiesJobConvertsTheAxisValuesCurvesAndButtonsThroughTheirConvertersAndRefusesACurveAsAxisValueAndACurveOfNoTag()
        {
            // tag:Tag_1 makes the tag the later values name. Each setting then gives one line in
            // order, lines[2] for ValueAxis1Begin=10.
            string result = Host.Run("hmi-trend-view-properties", "tag:Tag_1", "ValueAxis1Begin=10", "ValueAxis1End=Tag_1", "Curves=Curve_1,Curve_2:Tag_1",
                "ButtonBarStyle=32", "ButtonBarElements=1,3", "ValueAxis1Begin=@Curve_1", "Curves=Curve_3:Missing", "Curves=Curve_3", "Curves=Curve_1:Tag_1");

            string[] lines = result.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // A number becomes a constant value and a tag's name the tag. @Curve_1 names a curve,
            // which an axis value refuses.
            Assert.Equal("ValueAxis1Begin=10 (TrendViewAxisValueTypeConverter): \"10\" (HmiConstValue)", lines[2]);
            Assert.Equal("ValueAxis1End=Tag_1 (TrendViewAxisValueTypeConverter): \"Tag_1\" (HmiTag)", lines[3]);
            Assert.Equal("Curves=Curve_1,Curve_2:Tag_1 (TrendViewCurvesTypeConverter): \"Trend view_1\\Curve_1, Trend view_1\\Curve_2 (TrendTag)\"", lines[4]);
            // ButtonBarElements takes no text. Under button style 32, its value 1,3 prints as
            // Start/Stop and Scroll backward.
            Assert.Equal("ButtonBarElements=1,3 (TrendViewButtonBarElementsTypeConverter): takes no text, set by its editor; \"Start/Stop, Scroll backward\"", lines[6]);
            Assert.StartsWith("ValueAxis1Begin=@Curve_1 (TrendViewAxisValueTypeConverter): refused: ", lines[7]);
            Assert.Contains("HmiCurve", lines[7]);
            // A curve naming a tag the project lacks is refused. A curve without a tag is taken
            // with no tag.
            Assert.Equal("Curves=Curve_3:Missing (TrendViewCurvesTypeConverter): refused: curve Curve_3: no tag Missing in the project", lines[8]);
            Assert.Equal("Curves=Curve_3 (TrendViewCurvesTypeConverter): \"Trend view_1\\Curve_3\"", lines[9]);
            // A set replaces the value: the curves it held are gone, their names free again.
            Assert.Equal("Curves=Curve_1:Tag_1 (TrendViewCurvesTypeConverter): \"Trend view_1\\Curve_1 (TrendTag)\"", lines[10]);
        }

        [Fact]
        public void TrendViewPropertiesJobListsNoButtonsOutsideTheButtonStyleAndClearsAnAxisValueOnEmptyText()
        {
            string result = Host.Run("hmi-trend-view-properties", "ButtonBarElements=1,3", "ValueAxis1Begin=10", "ValueAxis1Begin=");

            string[] lines = result.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Without ButtonBarStyle=32 set first, the same elements list no buttons, and an empty
            // text leaves the axis value empty.
            Assert.Equal("ButtonBarElements=1,3 (TrendViewButtonBarElementsTypeConverter): takes no text, set by its editor; \"\"", lines[1]);
            Assert.Equal("ValueAxis1Begin= (TrendViewAxisValueTypeConverter): \"\" (empty)", lines[3]);
        }

        [Fact]
        public void RepairTagsJobWorksOutAConvertedProjectsTagFlagsAgainAndRepairsNothingUnconvertedOrWithoutManagerHost()
        {
            // converted makes a converted project, and a=IsArray,IsStructureElement gives tag a
            // those flags. The flags are worked out again and both go from True to False, while
            // RepairHmiTag changes nothing.
            string converted = Host.Run("hmi-repair-tags", "converted", "a=IsArray,IsStructureElement", "b");
            string unconverted = Host.Run("hmi-repair-tags", "a=IsArray");
            string noHost = Host.Run("hmi-repair-tags", "nohost", "converted", "a=IsArray");

            Assert.Equal(string.Join(Environment.NewLine, "made: a IsArray, a IsStructureElement", "RepairHmiTag: nothing changed",
                "RepairHmiTagFlags: a IsArray True -> False, a IsStructureElement True -> False"), converted);
            Assert.EndsWith("RepairHmiTagFlags: nothing changed", unconverted);
            // With nohost the flag repair still reports that nothing changed, and the job ends
            // noting that no manager host was found.
            Assert.EndsWith("RepairHmiTagFlags: nothing changed" + Environment.NewLine + "no manager host in the context: nothing repaired", noHost);
        }

        [Fact]
        public void RepairLanguagesJobMovesUITextsToTheProjectsNameOfTheirCultureFillsTheDevicesLanguageFoldersAndRepairsNothingWithoutManagerHost()
        {
            // The project languages are de-DE and zh-Hans. A UI text's zh-CHS, the older .NET name
            // of Chinese (Simplified), moves to zh-Hans, while fr-FR, no project language, stays
            // as it is. Panel_1's online languages get de-DE, and its font settings get both
            // project languages.
            string result = Host.Run("hmi-repair-languages", "de-DE,zh-Hans", "Panel_1", "zh-CHS=Start,de-DE=Anfang", "fr-FR=Fin", "text:zh-CHS=Tor");
            string noHost = Host.Run("hmi-repair-languages", "nohost", "de-DE,zh-Hans", "Panel_1", "zh-CHS=Start");

            string[] lines = result.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("project languages: de-DE, zh-Hans (editing de-DE)", lines[0]);
            Assert.Equal("RepairUITexts: HmiUIText_1 de-DE=Anfang zh-Hans=Start; HmiUIText_2 fr-FR=Fin", lines[2]);
            Assert.Equal("RepairTexts: HmiText_1 zh-Hans=Tor", lines[3]);
            Assert.Equal("RepairOnlineLanguages: Panel_1 HmiOnlineLanguage: de-DE", lines[4]);
            Assert.Equal("RepairDeviceLanguageFontSettings: Panel_1 HmiDeviceLanguageFontSetting: de-DE, zh-Hans", lines[5]);
            Assert.Contains("RepairUITexts: HmiUIText_1 zh-CHS=Start", noHost);
            Assert.Contains("RepairOnlineLanguages: Panel_1 HmiOnlineLanguage: none", noHost);
            // Without a manager host or culture mapping, the UI text keeps zh-CHS and the panel
            // gets no online language.
            Assert.EndsWith("no manager host or culture mapping in the context: nothing repaired", noHost);
        }

        [Fact]
        public void RepairTagArraysJobKeepsOneElementOfAnIndexRenamesTheOthersToTheArraysNamesMakesShadowCopyElementsAnewAndRepairsNothingWithoutManagerHost()
        {
            // a=3 makes array a of count 3, and name@index gives its elements. At index 1, both x
            // and a[1] sit, so x is destroyed, and y at index 2 is renamed a[2].
            string result = Host.Run("hmi-repair-tag-arrays", "a=3", "a[0]@0", "x@1", "a[1]@1", "y@2");
            string single = Host.Run("hmi-repair-tag-arrays", "b=1", "x@0", "y@0");
            // With shadowcopy, the second repair destroys the array's elements and makes them
            // anew, so a[1] given twice ends as one new a[1].
            string shadowCopy = Host.Run("hmi-repair-tag-arrays", "shadowcopy", "a=3", "a[0]@0", "a[1]@1", "a[1]@1");
            string noHost = Host.Run("hmi-repair-tag-arrays", "nohost", "shadowcopy", "a=3", "x@1", "a[1]@1");

            Assert.Equal(string.Join(Environment.NewLine, "a (array count 3): a[0]@0 x@1 a[1]@1 y@2",
                "RepairHmiTagArrayElements: x@1 -> destroyed, y@2 -> a[2]@2", "RepairTagArrayElements: nothing changed", "elements after the repairs: a[0]@0 a[1]@1 a[2]@2"), result);
            // b=1 with x and y both at index 0 changes nothing in either repair.
            Assert.Contains("RepairHmiTagArrayElements: nothing changed" + Environment.NewLine + "RepairTagArrayElements: nothing changed", single);
            Assert.EndsWith("RepairTagArrayElements: a[0]@0 -> destroyed, a[1]@1 -> destroyed" + Environment.NewLine + "elements after the repairs: a[0]@0 (new) a[1]@1 (new)", shadowCopy);
            Assert.EndsWith("RepairHmiTagArrayElements: nothing changed" + Environment.NewLine + "RepairTagArrayElements: nothing changed"
                + Environment.NewLine + "elements after the repairs: x@1 a[1]@1" + Environment.NewLine + "no manager host in the context: nothing repaired", noHost);
        }

        [Fact]
        public void RepairStructuresJobNumbersAStructuresEntriesInOrderAndGivesItsInstanceTagsTheMissingMembersOnlyInAnEngineeringProjectWithManagerHost()
        {
            // UDT_1's entries are numbered again in order: a keeps 0, b goes from 2 to 1, c stays
            // 2, d goes from 5 to 3. The + leaves g out of t, the instance tag of UDT_2, as made
            // (t:e,f), so the instance repair adds g.
            string result = Host.Run("hmi-repair-structures", "UDT_1=a@0,b@2,c@2,d@5", "UDT_2=e@0,f@1,+g@2", "t:UDT_2");
            // runtime makes a project of the runtime target, where both repairs change nothing.
            string runtime = Host.Run("hmi-repair-structures", "runtime", "UDT_1=a@0,b@2,+c@3", "t:UDT_1");
            string noHost = Host.Run("hmi-repair-structures", "nohost", "UDT_1=a@0,b@2,+c@3", "t:UDT_1");

            Assert.Equal(string.Join(Environment.NewLine, "made (engineering project): UDT_1.a@0 UDT_1.b@2 UDT_1.c@2 UDT_1.d@5 UDT_2.e@0 UDT_2.f@1 UDT_2.g@2 t:e,f",
                "RepairHmiStructure: UDT_1.b@2 -> UDT_1.b@1, UDT_1.d@5 -> UDT_1.d@3", "RepairHmiStructureInstanceTags: t:e,f -> t:e,f,g"), result);
            Assert.Contains("RepairHmiStructure: nothing changed" + Environment.NewLine + "RepairHmiStructureInstanceTags: nothing changed", runtime);
            // The job ends by naming why nothing was repaired: the runtime target here, no manager
            // host below.
            Assert.EndsWith("a project of the runtime target: nothing repaired", runtime);
            Assert.Contains("RepairHmiStructure: nothing changed" + Environment.NewLine + "RepairHmiStructureInstanceTags: nothing changed", noHost);
            Assert.EndsWith("no manager host in the context: nothing repaired", noHost);
            // An instance tag of a structure that was not made, UDT_9, throws ArgumentException.
            Assert.Throws<ArgumentException>(() => Host.Run("hmi-repair-structures", "UDT_1=a@0", "t:UDT_9"));
        }

        [Fact]
        public void MotionTreeJobPlacesEachItemAfterItsParentAndSiblingsRefusesAHeldIdAndDropsDescendants()
        {
            // HMI holds place 1, so Panel_1 goes to 2, then Tags and Motion under it to 3 and 4.
            // Motor_1, a child of Tags, goes right after Tags at 4 and pushes Motion to 5. Tags
            // again is refused as an id already held, and removing Motion, which has no children,
            // leaves four items.
            string result = Host.Run("hmi-motion-tree", "Panel_1=device", "Tags@Panel_1", "Motion@Panel_1", "Motor_1=tag@Tags", "Tags@Panel_1", "-Motion");

            Assert.Equal(string.Join(Environment.NewLine, "Panel_1=device: added at 2", "Tags@Panel_1: added at 3", "Motion@Panel_1: added at 4",
                "Motor_1=tag@Tags: added at 4", "Tags@Panel_1: refused by the list", "-Motion: removed with 0 descendants",
                "1: HMI (project) under the workbench, deletable", "2: Panel_1 (device folder) under HMI, deletable, renamable",
                "3: Tags (folder) under Panel_1, deletable, renamable", "4: Motor_1 (instance) under Tags, deletable, renamable"), result);
        }

        [Fact]
        public void MotionTreeJobMapsEveryTopLevelFolderOfASymbolicProjectUnderTheDeviceFolderAndRefusesAProjectWithoutOne()
        {
            // In a symbolic project, the top-level folders Tags and Screens go under the device
            // folder, which takes place 1 under the workbench with no HMI item. Without a device
            // folder they are not mapped and stay under HMI.
            string mapped = Host.Run("hmi-motion-tree", "symbolic", "Panel_1=device", "Tags", "Screens", "Motor_1=tag@Tags");
            string noDevice = Host.Run("hmi-motion-tree", "symbolic", "Tags");

            Assert.Contains("1: Panel_1 (device folder) under the workbench", mapped);
            Assert.Contains("Tags (folder) under Panel_1", mapped);
            Assert.Contains("Screens (folder) under Panel_1", mapped);
            Assert.EndsWith("4: Motor_1 (instance) under Tags, deletable, renamable", mapped);
            Assert.Contains("top-level folders not mapped: root or device is incorrect", noDevice);
            Assert.EndsWith("1: Tags (folder) under HMI, deletable, renamable", noDevice);
        }

        [Fact]
        public void ViewJobShowsTheSelectedTextOrGraphicListsEntriesInTheListEditorsRightGrid()
        {
            // The left grid's selection is handed on to the entries grid through the rows the left grid shows.
            string lists = Host.Run("hmi-view", "text-lists", "List_1", "List_2");
            string images = Host.Run("hmi-view", "image-lists", "Images_1");

            // The entries grid shows range 0 of List_1 and of Images_1, each the first list given.
            Assert.Contains("GridTitle body 0: 1 rows: range 0 of List_1", lists);
            Assert.Contains("GridTitle body 0: 1 rows: range 0 of Images_1", images);
        }

        [Fact]
        public void ViewJobShowsTheColumnListsTextListAndTextEditorsRowsAndListsTheViewsForAnUnknownKind()
        {
            // The grids' view data read the managers' collections, which follow the managers' events (delayed events).
            string columns = Host.Run("hmi-view", "table-columns", "Column_1", "Column_2");
            string lists = Host.Run("hmi-view", "text-lists", "List_1", "List_2");
            string texts = Host.Run("hmi-view", "texts", "Motor on");
            string unknown = Host.Run("hmi-view", "screens");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnListCtrl: shown", columns);
            Assert.Contains("grid body 0: 2 rows: Column_1, Column_2", columns);
            Assert.Contains("GridTitle body 0: 2 rows: List_1, List_2", lists);
            Assert.Contains("TableControl body 0: 1 rows: HmiText_1", texts);
            // An unknown view kind lists the known views instead of showing one.
            Assert.StartsWith("no view screens; the views: table-columns, xy-curves, multiplex, text-lists, image-lists, texts", unknown);
        }

        [Fact]
        public void PropertiesJobOpensNoDialogForAnObjectNoSnapInGivesSheetsAndTheWindowHidesItsTreeForMoreThan500Objects()
        {
            // Arguments are kind, name, object count and ms shown. 501 text lists pass the limit
            // of 500, so the property tree is hidden, while one tag leaves it visible.
            string tag = Host.Run("hmi-properties", "tag", "Tag_1", "1", "200");
            string many = Host.Run("hmi-properties", "text-list", "Text list_1", "501", "200");
            string unknown = Host.Run("hmi-properties", "screen", "Screen_1");

            Assert.StartsWith("HmiTag Tag_1 made by TagManager (sub type HmiTag); its property categories: ", tag);
            Assert.Contains("  snap-in for PropertySnapIn: PropertySnapIn gives no sheets (no IPropertyViewSupport)", tag);
            // The snap-ins give no property sheets for lack of IPropertyViewSupport, so no
            // property dialog opens.
            Assert.Contains("property dialog: Tag_1 supports no property view, not opened", tag);
            Assert.Contains("    PropertyTree propertyTree '' visible", tag);
            Assert.Contains("  snap-in for HmiTextList: TextListSnapIn gives no sheets (no IPropertyViewSupport)", many);
            Assert.Contains("    PropertyTree propertyTree '' hidden", many);
            Assert.StartsWith("no kind screen; the kinds: tag, text-list, image-list", unknown);
            Assert.Null(Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext);
        }

        [Fact]
        public void WindowJobShowsATagsPropertiesByCategoryInThePropertyGridAndNoRowsWithoutAnObject()
        {
            // The grid's right margin is painted with a clone of the value column's painter on a cell without data.
            string tag = Host.Run("hmi-window", "property-grid-object", "200");
            string empty = Host.Run("hmi-window", "property-grid", "200");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Framework.PropertyGrid: 'PropertyGrid' shown for 200 ms", tag);
            // A property prints under its category in brackets, as NAME=VALUE ending in ';'.
            Assert.Contains("    [Addressing] Address=", tag);
            Assert.Contains(" AccessMode=Any;", tag);
            Assert.Contains(" FullName=Tag_1;", tag);
            Assert.DoesNotContain("rows:", empty);
        }

        [Fact]
        public void WindowJobShowsTheColourDropDownStartedOnATableColumnsColourWhichKeepsItsValueWhenGivenNone()
        {
            string started = Host.Run("hmi-window", "color-picker-started", "200");
            string unstarted = Host.Run("hmi-window", "color-picker", "200");

            Assert.Contains("  ColorPanel colorPanel '' visible", started);
            Assert.EndsWith("  value Color [Red]", started);
            Assert.EndsWith("  value ", unstarted);
            // Setting null keeps Blue: the drop-down holds its last colour when given none.
            using (var picker = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorPickerDropDown(null, null, Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorDialogType.Solid))
            {
                picker.Value = System.Drawing.Color.Blue;
                picker.Value = null;
                Assert.Equal(System.Drawing.Color.Blue, picker.Value);
            }
        }

        [Fact]
        public void WindowJobShowsTheBackupPagesTypesAsThePanelsTypeListsThemAndNoneWithoutTheDeviceTypeCatalogue()
        {
            string modes = Host.Run("hmi-window", "backup-modes", "200");
            string none = Host.Run("hmi-window", "backup", "200");

            // With the device type catalogue, the backup type box shows FULL. Without it, the box
            // stays empty.
            Assert.Contains("    ComboBox cbBackupType 'FULL' visible", modes);
            Assert.Contains("    ComboBox cbBackupType '' visible", none);
        }

        [Fact]
        public void JobsGivenTooFewOrMalformedArgumentsPrintTheirUsage()
        {
            // Too few or malformed arguments throw ArgumentException carrying the job's usage.
            // panel-setting's message names the argument that lacks NAME=VALUE.
            Assert.StartsWith("usage: hmi-tag ", Assert.Throws<ArgumentException>(() => Host.Run("hmi-tag", "Motor_1", "LinearScaling")).Message);
            Assert.StartsWith("usage: hmi-repair-structures ", Assert.Throws<ArgumentException>(() => Host.Run("hmi-repair-structures", "UDT_1=a")).Message);
            Assert.Equal("usage: panel-transfer [--panel ADDRESS] PASSWORD PROJECT [SOURCE]", Assert.Throws<ArgumentException>(() => Host.Run("panel-transfer", "panel")).Message);
            Assert.StartsWith("usage: panel-info ", Assert.Throws<ArgumentException>(() => Host.Run("panel-info", "--panel")).Message);
            Assert.Equal("'NetworkDiscovery': NAME=VALUE expected", Assert.Throws<ArgumentException>(() => Host.Run("panel-setting", "panel", "NetworkDiscovery")).Message);
        }

        [Fact]
        public void ViewJobShowsTheValueAxisListWithTheCellsOfARangeItsAxesRefuse()
        {
            // 093's list as its editor opens it on an XY trend view's axes; the grid marks the cells the axis's validation refuses.
            string axes = Host.Run("hmi-view", "y-axes", "Axis_1", "Axis_2:100:100");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.ValueAxis.YAxisListCtrl: shown", axes);
            Assert.Contains("grid body 0: 2 rows: Axis_1, Axis_2", axes);
            // Axis_2:100:100 gives an axis whose start equals its end, so both cells are marked
            // InvalidMessage_SameValues. With only two axes, the input row for new ones is still
            // offered.
            Assert.Contains("grid body 0: invalid: Axis_2.AxisStart (InvalidMessage_SameValues), Axis_2.AxisEnd (InvalidMessage_SameValues); new axes: the input row offered", axes);
        }

        [Fact]
        public void ViewJobShowsTheLanguageViewWithTheCulturesAddedAndNotANameOfNoCulture()
        {
            // xx-YY is no installed culture and is not added. en-US stays the editing and
            // reference language.
            string languages = Host.Run("hmi-view", "languages", "de-DE", "xx-YY");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Text.LanguageView: shown", languages);
            Assert.Contains("project languages: en-US, de-DE (editing en-US, reference en-US)", languages);
            Assert.Contains("2 checked: English (United States), German (Germany)", languages);
            Assert.Contains("xx-YY: not added (no installed culture)", languages);
        }

        [Fact]
        public void ViewJobShowsTheObjectPickersInstancesOfTheFolderSelectedAndTheValueAxisListRefusesASeventhAxis()
        {
            // The picker's grid gets its view data (InstanceGridViewData) as the drop-down selects a folder node; a name
            // taken in the folder gets a number, as the tags' names are unique.
            string instances = Host.Run("hmi-view", "instances", "Tag_1", "Tag_2", "Tag_1");
            // Six axes fill the list, so there is no input row for a seventh.
            string axes = Host.Run("hmi-view", "y-axes", "A1", "A2", "A3", "A4", "A5", "A6");

            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid.InstanceViewObjectPicker: shown", instances);
            // The second Tag_1 is made as Tag_1_1, so the folder shows three rows.
            Assert.Contains("InstanceGridViewData of HmiTag: 3 rows: Tag_1, Tag_1_1, Tag_2", instances);
            Assert.Null(Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext);
            Assert.Contains("grid body 0: 6 rows: A1, A2, A3, A4, A5, A6", axes);
            Assert.Contains("new axes: refused, no input row", axes);
        }

        [Fact]
        public void TextExportJobWritesTheProjectTextsWithTheirTranslationsToAWorkbookAndRefusesAFolderThatIsNoRootedPath()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                // Each text argument is one text with its translations. Start has an empty de-DE
                // and goes out with Start as its translation, so rows 2 and 3 of the sheet's 4
                // hold the texts.
                string result = Host.Run("hmi-text-export", folder, "en-US:de-DE", "en-US=Start,de-DE=", "en-US=Stop,de-DE=Halt");
                // out is no rooted path, so the dialog shows an error box, stays open and is
                // cancelled, and no file is written.
                string relative = Host.Run("hmi-text-export", "out", "en-US:de-DE", "en-US=Start");
                // The folder holds Others.xls now: the dialog asks whether to overwrite or add, and the job cancels.
                string again = Host.Run("hmi-text-export", folder, "en-US:de-DE", "en-US=Start");

                // The dialog takes the folder, the .xls format and en-US as source out of the two
                // languages.
                Assert.Contains("dialog ExportTextDialog 'Project': folder '" + folder + "', format .xls, source en-US (of 2), target de-DE; OK", result);
                Assert.Contains("output: Success: SettingValue 9(1) English (United States) 7(1) German (Germany)", result);
                Assert.Contains("file Others.xls" + Environment.NewLine + "  sheet Others: 4 rows" + Environment.NewLine + "  languages: 9(1) English (United States) | 7(1) German (Germany)", result);
                // An untranslated text goes out with its source text as translation.
                Assert.Contains("  row 2: Start | Start" + Environment.NewLine + "  row 3: Stop | Halt", result);
                Assert.Contains("  message box (ErrorNonFatal) 'MessageTitle': ExportPathValid out; OK" + Environment.NewLine + "  refused by the dialog (it stays open); Cancel", relative);
                Assert.EndsWith("no file written", relative);
                Assert.Contains("dialog ExportDialog 'Project' shown; Cancel", again);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TextImportJobSetsTheTranslationsOfTheFileAddsItsTargetLanguageAndRefusesAFileThatIsNoWorkbook()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                // The CSV holds the language row, an ExportStart marker row and two translations.
                // Go has none and stays en-US only, reported as NoTranslation, while de-DE is
                // added to the project.
                File.WriteAllLines(Path.Combine(folder, "Others.csv"), new[] { "9(1) English (United States),7(1) German (Germany)", "ExportStart 14.12.26 06:44:50,", "Start,Anfang", "Stop,Halt" });
                // Others.xls is not a workbook. Without csv the import reads it, reports
                // ContainInvalidLanguage and leaves the project's languages as they were.
                File.WriteAllText(Path.Combine(folder, "Others.xls"), "not a workbook");

                string result = Host.Run("hmi-text-import", folder, "csv", "en-US=Start", "en-US=Stop", "en-US=Go");
                string noWorkbook = Host.Run("hmi-text-import", folder, "en-US=Start");

                Assert.Contains("project: languages en-US (editing en-US)", result);
                Assert.Contains("output: Info: LanguageSetting 9(1) English (United States) 7(1) German (Germany)", result);
                Assert.Contains("output: Error: NoTranslation", result);
                Assert.Contains("project languages: de-DE, en-US" + Environment.NewLine + "HmiText_1 de-DE=Anfang en-US=Start" + Environment.NewLine + "HmiText_2 de-DE=Halt en-US=Stop"
                    + Environment.NewLine + "HmiText_3 en-US=Go", result);
                Assert.Contains("output: Error: ContainInvalidLanguage " + Path.Combine(folder, "Others.xls"), noWorkbook);
                Assert.EndsWith("project languages: en-US" + Environment.NewLine + "HmiText_1 en-US=Start", noWorkbook);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TextExportFileHoldsTheLanguageRowAndTheImportReadsTranslationsWithoutMarkerOrIgnoredRows()
        {
            var helper = new Siemens.Welrator.Hmi.Utah.Text.TextImportExport.ExpImpHelper();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
            try
            {
                // The sheet gets the language row, then a marker row and a $_ignore translation.
                // After CheckImportFile, Start reads Anfang and Stop reads no translation.
                var table = helper.CreateTemplateTable("Others", "9(1) English;7(1) German", ".xls");
                table.Rows.Add("ExportStart 14.12.26", "");
                table.Rows.Add("Start", "Anfang");
                table.Rows.Add("Stop", "$_ignore");
                helper.NPOICreateTable(table, "Others", file);

                string settings = helper.CreateExcelData("Others", file, out string source, out var targets);
                helper.GetSourceAndTargetCultures(settings, out var sourceCulture, out var targetCultures);
                // Parts without a culture the helper can read, English alone and x(1) German, give
                // null for source and target.
                helper.GetSourceAndTargetCultures("English;x(1) German", out var noSource, out var noTarget);
                var workbook = helper.ImportExcel.Single();
                workbook.DataTable = helper.CheckImportFile(workbook.DataTable, file);

                Assert.Equal("9(1) English;7(1) German", settings);
                Assert.Equal("en-US", sourceCulture.Name);
                Assert.Equal("de-DE", targetCultures.Single().Name);
                Assert.Null(noSource);
                Assert.Null(noTarget.Single());
                Assert.Equal("Anfang", helper.GetTranslationText("Others", "Start", null));
                Assert.Null(helper.GetTranslationText("Others", "Stop", null));
                // A sheet the workbook does not hold, Screens, gives null.
                Assert.Null(helper.GetTranslationText("Screens", "Start", null));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void WindowJobOpensTheTransfersDeviceListMaintenanceAndProjectUploadWithThePanelSelectedAndClosesThem()
        {
            // Three transfer windows are opened on the panel and closed, each after 200 ms.
            string list = Host.Run("hmi-window", "device-list", "200");
            string maintenance = Host.Run("hmi-window", "device-maintenance", "200");
            string upload = Host.Run("hmi-window", "project-upload", "200");

            // The panel's interface shown; the device browser hidden (it is for MPI, and the panel's type identifies no device).
            Assert.Contains("  DeviceInterfaceControl deviceSettingsCtl '' visible" + Environment.NewLine + "    ComboBox - 'ETHERNET' visible", list);
            Assert.Contains("  DeviceGridControl deviceGridControl '' hidden", list);
            // The connection page selected, the others hidden until their action is.
            Assert.Contains("      DeviceCommunicationControl deviceCommunicationControl '' visible", maintenance);
            Assert.Contains("      ProRestoreControl proRestoreSetting '' hidden", maintenance);
            Assert.Contains("  DeviceCommunicationControl deviceCommunicationControl '' visible", upload);
        }

        [Fact]
        public void DeviceMaintenanceJobRestoresThePanelFromItsBackupAndNotAtAWrongPassword()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".psb");
            try
            {
                // A backup of the start's panel, made first, is the file the maintenance job
                // restores.
                Assert.EndsWith("backed up to " + file, Host.Run("panel-backup", "panel", "settingbackup", file));

                string restored = Host.Run("hmi-device-maintenance", "panel", file);
                // A wrong password shows the password dialog with the login error and fails the
                // restore. A missing file is reported before any password is asked.
                string wrong = Host.Run("hmi-device-maintenance", "wrong", file);
                string missing = Host.Run("hmi-device-maintenance", "panel", file + ".missing");

                // The maintenance job lists its actions and the panel's connection string before
                // the restore steps.
                Assert.Contains("actions: DeviceCommunicationControl, ProBackupControl, ProRestoreControl, ProOSUpdateControl, DeviceDateTimeSetting, DeviceStartScreenSetting, NTPSettingControl", restored);
                Assert.Contains(";INTERFACE=ETHERNET;PARAMS=IPADDRESS#127.", restored);
                Assert.Contains(" / RESTORING_DATA / RESTORED_SUCCESSFULLY", restored);
                Assert.DoesNotContain("RestoreFailed", restored);
                Assert.Contains("password dialog 'Password' shown: 'LOGIN_ERROR wrong user or password'", wrong);
                Assert.EndsWith("output: Debug: RestoreFailed", wrong);
                Assert.Contains("message box (error) 'Restore': PathNotFound; OK", missing);
                Assert.DoesNotContain("password dialog", missing);
                // Without the file argument, the job throws ArgumentException.
                Assert.Throws<ArgumentException>(() => Host.Run("hmi-device-maintenance", "panel"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DeviceOnlineAccessTakesAnAddressAndAMaskOfItsSubnetWhileNoGatewayIsSet()
        {
            // As the device communication page makes it: an address and a mask, no gateway.
            var access = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceOnlineAccess { IPAddress = "192.168.0.10", LocalSubnetMask = "255.255.255.0" };

            Assert.True(access.DoIsValid("IPAddress", "192.168.0.20", true, out var reason));
            Assert.Null(reason);
            Assert.True(access.DoIsValid("LocalSubnetMask", "255.255.0.0", true, out reason));
        }

        [Fact]
        public void TextExportServiceGroupsTheTextTypesIntoFilesAndRefusesTheSameOrAMissingLanguage()
        {
            var service = new Siemens.Welrator.Hmi.Utah.Text.TextImportExport.TextExportImportService(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null));

            // Text types are grouped by file: MessagesInfoText goes to Messages and Others stays
            // Others. SimpleSystemMessageText and Alarms belong to no file.
            Assert.Equal("Messages", service.ConvertUtahTextTypeToPrimaryTextType("MessagesInfoText"));
            Assert.Equal("Others", service.ConvertUtahTextTypeToPrimaryTextType("Others"));
            Assert.Null(service.ConvertUtahTextTypeToPrimaryTextType("SimpleSystemMessageText"));
            Assert.Null(service.ConvertUtahTextTypeToPrimaryTextType("Alarms"));
            Assert.Equal(new[] { "Screens" }, service.ConvertPrimaryTextTypeToUtahTextType(new System.Collections.Specialized.StringCollection { "Screens" }).Cast<string>());
            // Source and target must both be given and must differ.
            Assert.True(service.CheckSourceAndTargetCultures(new System.Globalization.CultureInfo("en-US"), new System.Globalization.CultureInfo("de-DE")));
            Assert.False(service.CheckSourceAndTargetCultures(new System.Globalization.CultureInfo("en-US"), new System.Globalization.CultureInfo("en-US")));
            Assert.False(service.CheckSourceAndTargetCultures(new System.Globalization.CultureInfo("en-US"), null));
            Assert.Equal(0, service.GetAllTextExportImportCollection().Count);
            // With no project, the collection is empty, and the resource manager gives the key
            // itself back as its text.
            Assert.Equal("NoTextObjectsForExport", service.ResourceManager.GetString("NoTextObjectsForExport"));
        }

        [Fact]
        public void WindowJobOpensTheSourceEditorsOfATableColumnAndAnXYCurveWithTheirSourcesFields()
        {
            string column = Host.Run("hmi-window", "table-column-source", "200");
            string curve = Host.Run("hmi-window", "xy-curve-source", "200");

            // A real-time column: its tag and pulse fields; a curve of tags: its values, display names and update cycle.
            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnControl:", column);
            Assert.Contains("    UITypeControl uiTCTag '' visible", column);
            Assert.Contains("    UITypeControl uiTCPulse ''", column);
            Assert.StartsWith("Siemens.Welrator.Hmi.Utah.XYCurve.XYCurveControl:", curve);
            Assert.Contains("    UITypeControl uiTypeControl_xValues '' visible", curve);
            Assert.Contains("    UITypeControl uiTypeControl_xUpdateCycle '' visible" + Environment.NewLine + "      TypeControlTextBox - '1' visible", curve);
            // A curve of tags has no data-log field.
            Assert.DoesNotContain("uiTypeControl_dataLog", curve);
        }
    }

    /// <summary>
    /// Runs the motion link job. It takes --project, --password, device names (HMI_2=offline gives
    /// one that does not go online), then actions in the order given: check, compile, online,
    /// offline, download, drop= and delete=.
    /// </summary>
    public class HmiMotionLinkTests
    {
        [Fact]
        public void MotionLinkJobChecksCompilesAndTakesTheProjectOnlineAndOfflineTakesTheDropOfAnHmiItemAndDeletesADeviceFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Screen_1.xml"), "<Screen />");

                // HMI_1 goes online and HMI_2 does not. drop=HMI_1 copies an item the link takes,
                // and delete=HMI_2 runs the workbench's delete command on its navigator item.
                string result = Host.Run("hmi-motion-link", "--project", folder, "--password", "panel", "HMI_1", "HMI_2=offline",
                    "check", "compile", "online", "offline", "drop=HMI_1", "delete=HMI_2");

                // The job first reports that it connected each manager of the link.
                Assert.StartsWith("connected: tree handler True, online manager True (1 interface registered), compile manager True, drag-and-drop manager True", result);
                Assert.Contains("check: OK", result);
                Assert.Contains("output: Info: HMI project: consistent", result);
                Assert.Contains("output: Info: compile: 1 files compiled into", result);
                Assert.Contains("  online state of HMI_1: OnlineSuccessful" + Environment.NewLine + "  online state of HMI_2: OnlineWillNotNotGoOnline", result);
                Assert.Contains("  online state of HMI_2: OnlineStopped", result);
                // Going offline reports progress to 100% and finishes with code 0 before the abort
                // button is released.
                Assert.Contains("  progress 100%" + Environment.NewLine + "  finished: OK (0)" + Environment.NewLine + "offline: OK" + Environment.NewLine + "  abort button: released", result);
                Assert.Contains("drop HMI_1 (copy): effect Copy, taken by the HMI link", result);
                Assert.Contains("  workbench command 57632 (Delete): navigator item HMI_2 deleted", result);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MotionLinkJobFindsTheProjectInconsistentAndTheDeviceNotOnlineAtAWrongPasswordFailsACompileWithoutProjectAndRefusesADropOfNoHmiItem()
        {
            // With no project and a wrong password, the check and the compile fail with codes 1
            // and 2, and HMI_1 cannot go online. Nothing, no item of the link, is neither taken on
            // its drop, asked as a move, nor deleted.
            string result = Host.Run("hmi-motion-link", "--password", "wrong", "HMI_1", "check", "compile", "online", "drop=Nothing,move", "delete=Nothing");

            Assert.Contains("  finished: E_CM_CHECK_CONSISTENCY_ERROR (1)" + Environment.NewLine + "check: E_CM_CHECK_CONSISTENCY_ERROR", result);
            Assert.Contains("  finished: E_CM_COMPILE_ERROR (2)", result);
            Assert.Contains("  online state of HMI_1: OnlineNotPossibleTransferError", result);
            Assert.Contains("drop Nothing (move): effect Move, not taken by the HMI link", result);
            Assert.Contains("delete Nothing: not an item of the HMI link", result);
            // A device name with no actions throws ArgumentException.
            Assert.Throws<ArgumentException>(() => Host.Run("hmi-motion-link", "HMI_1"));
        }

        [Fact]
        public void MotionLinkJobReportsTheOnlineFinishDownloadsTheCompiledProjectAndStopsTheDownloadAtAWrongPasswordOrWithoutCompile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Screen_1.xml"), "<Screen />");

                // The download needs a compiled project and the right password. A wrong one shows
                // the password dialog and gives ServerChecksNotExecuted. Without a compile, no
                // project file is found and the download finishes with code 3.
                string online = Host.Run("hmi-motion-link", "--project", folder, "--password", "panel", "HMI_1", "compile", "online", "download");
                string wrong = Host.Run("hmi-motion-link", "--project", folder, "--password", "wrong", "HMI_1", "compile", "download");
                string noCompile = Host.Run("hmi-motion-link", "--project", folder, "--password", "panel", "HMI_1", "download");

                // The version check's end is the online finish.
                Assert.Contains("  finished: OK (0)" + Environment.NewLine + "  online state of HMI_1: OnlineSuccessful" + Environment.NewLine + "online: OK", online);
                // With both in place, the download finishes with code 0 and reports
                // DOWNLOAD_PROJECT_SUCCESSFUL.
                Assert.Contains("  finished: OK (0)" + Environment.NewLine + "download: OK", online);
                Assert.Contains("output: Information: DOWNLOAD_PROJECT_SUCCESSFUL", online);
                Assert.DoesNotContain("no finish reported", online);
                Assert.Contains("  password dialog 'Password' shown: 'LOGIN_ERROR wrong user or password'", wrong);
                Assert.Contains("download: ServerChecksNotExecuted", wrong);
                Assert.Contains("  finished: ServerChecksNotExecuted (3)" + Environment.NewLine + "download: ServerChecksNotExecuted", noCompile);
                Assert.Contains("output: Error: PROJECT_FILE_NOT_EXISTS", noCompile);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
