// The HMI group's windows (Windows Forms): a dialog, editor form or editor control of the group made by its own
// constructor, shown under Xvfb (xvfb-run -a) for a while, and the controls it shows. A control is shown in a form
// of its own, as the frame would dock it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Start.Jobs
{
    static class HmiWindows
    {
        /// <summary>The windows the start can make: each by the group's constructor, with what the start has to give it.</summary>
        static readonly Dictionary<string, Func<Control>> s_Windows = new Dictionary<string, Func<Control>>
        {
            ["ole-pref"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.OlePrefControl(),
            ["export"] = () => new Siemens.Welrator.Hmi.Utah.Text.TextImportExport.ExportDialog("Project_1"),
            ["tools-options"] = () => new Siemens.Welrator.Hmi.Utah.Framework.Resources.ToolsOptionsForm(new Siemens.Welrator.Hmi.Utah.Framework.Resources.OptionsManager()),
            ["color"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorPaletDialog(),
            ["language"] = () => new Siemens.Welrator.Hmi.Utah.Text.LanguageView(),
            ["password"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.PasswordControl(),
            ["range"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.RangeControl(),
            ["hex-bin-dec"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.HexBinDecControl(),
            ["ip-address"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.IPAddressBox(),
            ["size"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.SizeControl(),
            ["point"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.PointControl(),
            ["time"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.TimeEditControl(),
            ["date-time"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DateTimePickerControl(),
            ["explorer"] = () => new Siemens.Welrator.Hmi.Utah.Common.Utils.HmiObjectExplorer.HmiObjectExplorerForm(null),
            ["culture-text"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.CultureTextControl(),
            ["boolean"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.BooleanControl(),
            ["y-axes"] = () => new Siemens.Welrator.Hmi.Utah.ValueAxis.YAxisListCtrl(false),
            ["gradient"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorGradientVertical(),
            ["gradient-horizontal"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorGradientHorizontal(),
            ["reconnect"] = () => new Siemens.Welrator.Hmi.Utah.Tag.Reconnect(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)),
            ["certificate-password"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.CertificateValidatePasswordDialog(),
            ["object-picker"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker.ObjectPicker(),
            ["spin"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.SpinControl(false),
            ["font-family"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.DefaultFontFamilyPickerControl(),
            ["visible-items"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VisibleItemsControl(),
            // An in-place editor holds the value the property grid starts it with.
            ["value"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ValueControl { Value = 50 },
            ["range-ex"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.RangeControlEx(),
            ["grid-size"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.GridSizeControl(),
            ["text-image-list"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.TextImageListControlInplace(),
            ["image"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.ImageControlInplace(),
            ["internal-image"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.InternalImageControl(),
            ["polygon-movement"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorDynamics.PolygonalMovementControl(),
            ["about"] = () => new Siemens.Welrator.Hmi.Utah.Framework.AboutDialog(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)),
            ["progress"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.ProgressDialog("Progress_1"),
            ["property-view"] = () => new Siemens.Welrator.Hmi.Utah.Framework.PropertyView(),
            // The application's main window, attached as the application attaches it.
            ["workbench-frame"] = () => WorkbenchFrame(AppDomain.CurrentDomain.BaseDirectory).MainFrame,
            // The instance list (080's virtual list view under its own header) started with columns and rows as its owner
            // gives them (Mono's list view neither takes the row count message nor asks for owner-drawn rows: none drawn);
            // the file combo (a folder box with its tool bar) and the file name combo of the open dialog.
            ["instance-list"] = InstanceList,
            ["file-combo"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls.FileComboBox(),
            ["file-name-combo"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls.FileAutoCompleteCombobox(),
            // The transfer's device interface box, its communication settings page started as the transfer snap-in starts
            // it (no device selected).
            ["device-interface"] = () => new Siemens.Welrator.Hmi.Utah.Device.DeviceInterfaceControl(),
            ["device-communication"] = () =>
            {
                var page = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceCommunicationControl();
                page.InitDeviceCommunicationControl(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null), null, false, true, false);
                return page;
            },
            // The USB function package page on the application's snap-in context with its help provider (attached as the
            // context attaches its services) and the manager context (no saved settings or device type service here: no
            // device types listed).
            ["usb-function-package"] = () =>
            {
                var context = new Siemens.Welrator.Hmi.Utah.Framework.SnapInContext(null, null, new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null));
                context.AttachServices(new System.Collections.ArrayList { new Siemens.Welrator.Hmi.Utah.Framework.ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.HmiHelpProvider)) }, true);
                Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext = context;
                var page = new Siemens.Welrator.Hmi.Utah.Transfer.USBFunctionPackageControl();
                page.Disposed += (s, e) => Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext = null;
                return page;
            },
            // The text import's choice of language, as the import dialog opens it (the project's name, the languages of
            // the file read); the text export's choice of text types (the project's name, the text types exported).
            ["import-languages"] = () => new Siemens.Welrator.Hmi.Utah.Text.TextImportExport.ImportDialog("Project_1", new List<string> { "en-US", "de-DE" }, new Siemens.Welrator.Hmi.Utah.Text.TextImportExport.ExpImpHelper()),
            ["export-selection"] = () => new Siemens.Welrator.Hmi.Utah.Text.TextImportExport.ExportSelectionDialog("Project_1", new System.Collections.Specialized.StringCollection { "HmiText", "HmiTextList" }),
            // The options' language page (the frame adds it to Tools/Options); 079's developer form of the project's memory
            // (Ctrl+Alt on the motion navigator).
            ["set-language"] = () => new Siemens.Welrator.Hmi.Utah.Framework.SetLanguage(),
            ["garbage-collector-test"] = () => new GarbageCollectorTest.Form1(),
            // In-place editors of the property grid, as their type editors make them (the radio buttons without the
            // template's button list keep their own texts, the check list has no entries).
            ["boolean-check-box"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.BooleanCheckBoxControl(),
            ["bool-radio"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.BoolRadioButtonControl(null),
            ["checked-list"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.CheckedListControl(null),
            ["container"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.ContainerControl(),
            ["formatted-text"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FormattedTextControl(true),
            ["formatted-text-change-log"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FormattedTextControlChangeLog(true),
            ["single-line-text"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.SingleLineTextControl(true),
            ["spin-prx-limit"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.SpinControlPrxLimit(false),
            ["cycle"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.CycleControl(new[] { Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Cycle }),
            ["object-picker-control"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ObjectPickerControl(),
            // The text editors (a rich text box) started with the text the property grid gives them; the folder tree of
            // the shell's namespace; the check list of the project's message classes (no alarm part here: none listed).
            ["text"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.TextControl { Value = "Text_1" },
            ["hmi-text"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.HmiTextControl { Value = "Text_1" },
            ["folder-browser"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.FolderBrowserControl.FolderBrowser(),
            ["grid-check-list"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.GridCheckList(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)),
            ["device-language-font"] = () => new Siemens.Welrator.Hmi.Utah.Text.DeviceLanguageFontSettingView(),
            ["points"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.PointsControlInplace(),
            ["image-browser"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ImageBrowserControl(),
            // The copy's replacement choice lists the entries of the types being pasted over.
            ["replacement-selection"] = () => new Siemens.Welrator.Hmi.Utah.Framework.ReplacementSelectionControl(new System.Collections.Hashtable
            {
                ["HmiTag"] = new Siemens.Welrator.Hmi.Utah.Common.Services.ReplacementSelectionEntry("HmiTag", true, false),
                ["HmiTextList"] = new Siemens.Welrator.Hmi.Utah.Common.Services.ReplacementSelectionEntry("HmiTextList", true, true),
            }),
            ["object-picker-drop-down"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.ObjectPickerDropDown(typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag), default(Siemens.Welrator.Hmi.Utah.Common.Base.ObjectPickerTypes)),
            ["online-setting-info"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.OnlineSettingInfoBlock(),
            ["os-update"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.ProOSUpdateControl(),
            ["restore"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.ProRestoreControl(),
            ["date-time-setting"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.DeviceDateTimeSetting(),
            ["start-screen-setting"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.DeviceStartScreenSetting(),
            ["ntp-setting"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.NTPSettingControl(),
            ["device-connection"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.DeviceConnectionControl(),
            ["remote-security"] = RemoteSecurity,
            // The colour drop-down's "more colours" dialog, as it opens it: the kind of colour, the colour, the custom
            // colours and the device's theme colours (none: no device here).
            ["color-dialog"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorDialog(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorDialogType.Gradient,
                new Siemens.Welrator.Hmi.Utah.Common.Base.ComplexColor(new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor(System.Drawing.Color.Red)),
                new List<Siemens.Welrator.Hmi.Utah.Common.Base.ComplexColor>(), new List<Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor>()),
            ["font"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.FontDialog(),
            ["table-columns"] = () => new Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnListCtrl(false),
            ["xy-curves"] = () => new Siemens.Welrator.Hmi.Utah.XYCurve.XYCurveListCtrl(false),
            // The version grid started as the version tree starts it, with the list the version service gives (no
            // such service here: an empty list, a grid without columns).
            ["version-info"] = () =>
            {
                var grid = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoControl();
                grid.Start(null, new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null), new System.Collections.ArrayList());
                return grid;
            },
            // The about dialog's version store: the tree and the version grid.
            ["version-store"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FullVersionInfoControl(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)),
            ["multiplex"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.MultiplexList(),
            ["button-list"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.ButtonListControl(),
            ["backup"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.ProBackupControl(),
            // The device maintenance's backup page as the maintenance shows it: on the application's (manager) context with the
            // device type catalogue (the stand-in panel's type alone), for the panel's type; its backup types are the modes the
            // type lists.
            ["backup-modes"] = () =>
            {
                var context = new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null);
                context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeService), new HmiTransferDialog.PanelTypes());
                var application = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext;
                Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext = context;
                var page = new Siemens.Welrator.Hmi.Utah.Transfer.ProBackupControl();
                page.Disposed += (s, e) => Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext = application;
                page.ShowActionControl(null, context, HmiTransferDialog.PanelTypes.Info);
                return page;
            },
            ["password-box"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox.YCSBox(),
            ["authorize"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.ProAuthorizeControl(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)),
            ["vnc-server"] = () => new Siemens.Welrator.Hmi.Utah.Transfer.VNCServerSettingControl(),
            // Those whose controls implement the UI automation provider interfaces (stand-in assemblies under stubs/, as Mono
            // lacks them): the template editor hosts, the options' frame layout page, the property grid, the colour drop-down
            // with its colour panel, the message indicator and text check lists (no alarm or text part gives rows).
            ["template-host"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.TemplateUIEditorHost(),
            ["template-layout"] = () => new Siemens.Welrator.Hmi.Utah.Framework.TemplateLayout(),
            ["formatted-text-host"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FormattedTextControlEditorHost(),
            ["frame-layout"] = () => new Siemens.Welrator.Hmi.Utah.Framework.Resources.FrameLayout(),
            ["property-grid"] = () => new Siemens.Welrator.Hmi.Utah.Framework.PropertyGrid(),
            // The property grid given an object: a tag made through its project's tag manager.
            ["property-grid-object"] = () => new Siemens.Welrator.Hmi.Utah.Framework.PropertyGrid(ProjectTag()),
            ["color-picker"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorPickerDropDown(),
            ["color-picker-started"] = ColorPickerStarted,
            ["message-indicator-check-list"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.MessageIndicatorCheckList(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)),
            ["grid-check-list-text"] = () => new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.GridCheckListText(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null)),
            // The version grid started with a row: the group's assembly, as a version service would list it (its file's name,
            // version, time and size).
            ["version-info-assembly"] = () =>
            {
                var file = new System.IO.FileInfo(typeof(Siemens.Welrator.Hmi.Utah.Framework.Context).Assembly.Location);
                var grid = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoControl();
                grid.Start(null, new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null), new System.Collections.ArrayList
                {
                    new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.AssemblyVersionInfo
                    {
                        Name = file.Name,
                        Version = typeof(Siemens.Welrator.Hmi.Utah.Framework.Context).Assembly.GetName().Version.ToString(),
                        CreationTime = file.CreationTime.ToString(CultureInfo.InvariantCulture),
                        Size = file.Length.ToString(CultureInfo.InvariantCulture),
                    },
                });
                return grid;
            },
            // The instance object picker as a tag property's drop-down makes it on the project open (the application's main
            // project context); the device grid of the transfer settings, started on its context; the about dialog's version
            // store with the version service in its context, the operating system's or the assemblies' node selected.
            ["instance-object-picker"] = InstanceObjectPicker,
            ["device-grid"] = () =>
            {
                var grid = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceGridControl();
                grid.InitializeDeviceGridControl(new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null));
                return grid;
            },
            ["version-store-operating-system"] = () => VersionStore(null),
            ["version-store-assemblies"] = () => VersionStore(3),
            // The transfer's device list, device maintenance and project upload as the transfer snap-ins open them: the
            // project's panel selected, the device type catalogue and the transfer service to the stand-in panel.
            ["device-list"] = HmiDeviceMaintenance.DeviceList,
            ["device-maintenance"] = HmiDeviceMaintenance.Maintenance,
            ["project-upload"] = HmiDeviceMaintenance.ProjectUpload,
            // The source editors of a table column and of an XY curve, as the property grid opens them on the selected one.
            ["table-column-source"] = HmiColumnCurveControls.TableColumnSource,
            ["xy-curve-source"] = HmiColumnCurveControls.XYCurveSource,
        };

        /// <summary>
        /// The instance list started as its owner starts it: the column names and the rows (the cache by row index, a
        /// string a column), the columns made for a folder, the number of rows set.
        /// </summary>
        static Control InstanceList()
        {
            var list = new Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl.InstanceControl
            {
                ColumnsList = new System.Collections.ArrayList { "Name", "Type" },
                ColumnsTable = new System.Collections.Hashtable(),
                VirtualCache = new System.Collections.Hashtable { [0] = new[] { "Tag_1", "Int" }, [1] = new[] { "Tag_2", "Bool" } },
                HashIconTable = new System.Collections.Hashtable(),
                MaxItems = 2,
            };
            list.ChangeColumnHeaders(Guid.Empty);
            list.RefreshControl(false);
            return list;
        }

        /// <summary>A project's manager context (its manager host, the folders and the tags) and a tag made in it by its tag manager.</summary>
        static Siemens.Welrator.Hmi.Utah.Tag.HmiTag ProjectTag()
        {
            var project = new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null);
            var managers = new Siemens.Welrator.Hmi.Utah.Framework.ManagerHost(project);
            project.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost), managers);
            managers.Add(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Folder, new Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectManager(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Folder));
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag), new Siemens.Welrator.Hmi.Utah.Tag.TagManager());
            return (Siemens.Welrator.Hmi.Utah.Tag.HmiTag)managers[typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag)].CreateHmiObject(Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle.Empty, "Tag_1");
        }

        /// <summary>
        /// The colour drop-down as a table column's colour property opens it: its editor's control (made as the editor makes
        /// it, by the property's name), started with the property's type adapter, the column's context and its colour (red);
        /// the column made by its manager under a table view made by its own.
        /// </summary>
        static Control ColorPickerStarted()
        {
            var project = new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null);
            var managers = new Siemens.Welrator.Hmi.Utah.Framework.ManagerHost(project);
            project.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost), managers);
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView), new Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectManager(typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView)));
            managers.Add(Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.TableColumn, new Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnManager());
            var view = managers[typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView)].CreateHmiObject(Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle.Empty, "Table view_1");
            var column = (Siemens.Welrator.Hmi.Utah.TableColumn.HmiTableColumn)managers[Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.TableColumn].CreateHmiObject(view.Handle, "Column_1");
            // Its colour follows its theme colour, which no device gives here: set as its property grid sets it.
            column.UpperLimitColor = System.Drawing.Color.Red;
            const string property = nameof(Siemens.Welrator.Hmi.Utah.TableColumn.HmiTableColumn.UpperLimitColor);
            var picker = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorPickerDropDown(column.Context, null, Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorDialogType.Solid, property, property);
            picker.Start(new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter.UITypeAdapter(null, column.Context, column, property), column.Context, column.UpperLimitColor);
            return picker;
        }

        /// <summary>
        /// The instance object picker of a tag property (e.g. a trend's tag), as the object picker drop-down makes it: on the
        /// application's main project context, which is set as the project is opened (here: a project with a tag).
        /// </summary>
        static Control InstanceObjectPicker()
        {
            Siemens.Welrator.Hmi.Utah.Tag.HmiTag tag = ProjectTag();
            Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext = tag.Context;
            var picker = new Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid.InstanceViewObjectPicker(tag.Context, true, "Tag", Siemens.Welrator.Hmi.Utah.Common.Base.ValidationStyle.Default, null, false, false);
            picker.Disposed += (s, e) => Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.MainProjectContext = null;
            return picker;
        }

        /// <summary>
        /// The about dialog's version store on the application's snap-in context, whose services include the version service
        /// (attached as the context attaches its services); its tree selects the operating system's node as it starts, and
        /// then the node at INDEX under the root where one is given (3: the assemblies).
        /// </summary>
        static Control VersionStore(int? index)
        {
            var context = new Siemens.Welrator.Hmi.Utah.Framework.SnapInContext(null, null, new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null));
            context.AttachServices(new System.Collections.ArrayList { new Siemens.Welrator.Hmi.Utah.Framework.ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.VersionInfoService)) }, true);
            var store = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.FullVersionInfoControl(context);
            if (index != null)
            {
                var tree = store.Controls.OfType<Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.VersionInfoTree>().Single();
                tree.SelectedNode = tree.Nodes[0].Nodes[index.Value];
            }
            return store;
        }

        /// <summary>
        /// The workbench frame as the application starts it: the application's snap-in and manager contexts (set as the application's), the first with
        /// the configuration service (the program's folder DIRECTORY, whose language folders give the frame's cultures; a normal
        /// start, no smart start), and the frame, a global snap-in service, attached to it as the context attaches its services.
        /// </summary>
        internal static Siemens.Welrator.Hmi.Utah.Framework.IWorkbenchFrame WorkbenchFrame(string directory)
        {
            var configuration = new Siemens.Welrator.Hmi.Utah.Framework.ConfigurationService();
            configuration.SetBaseDirectory(directory);
            configuration.SetOtherArgs(new System.Collections.Hashtable());
            configuration.SmartStartState = new Siemens.Welrator.Hmi.Utah.Framework.SmartStartState();
            // The frame switches the cultures (the thread's and new threads') to the user interface's as it is attached: the
            // job's come back as it goes.
            CultureInfo culture = CultureInfo.CurrentCulture, uiCulture = CultureInfo.CurrentUICulture;
            CultureInfo defaultCulture = CultureInfo.DefaultThreadCurrentCulture, defaultUICulture = CultureInfo.DefaultThreadCurrentUICulture;
            var managerContext = new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null);
            var context = new Siemens.Welrator.Hmi.Utah.Framework.SnapInContext(null, null, managerContext);
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IConfiguration), configuration);
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager), new Siemens.Welrator.Hmi.Utah.Common.Services.EventManager());
            Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext = context;
            Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext = managerContext;
            context.AttachServices(new System.Collections.ArrayList { new Siemens.Welrator.Hmi.Utah.Framework.ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.WorkbenchFrame)) }, true);
            var frame = (Siemens.Welrator.Hmi.Utah.Framework.IWorkbenchFrame)context.GetService(typeof(Siemens.Welrator.Hmi.Utah.Framework.IWorkbenchFrame));
            frame.MainFrame.Disposed += (s, e) =>
            {
                Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.ManagerContext = null;
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = uiCulture;
                CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
                CultureInfo.DefaultThreadCurrentUICulture = defaultUICulture;
            };
            return frame;
        }

        [Job("hmi-window", "NAME [MILLISECONDS] - makes one of the HMI group's windows by its own constructor (a dialog or editor form, or an editor control in a form of its own), shows it under xvfb-run -a "
            + "for a while (1000 ms), prints its controls as shown (type, name, text, visible or hidden), a property grid's rows (by category) and a colour drop-down's value, and closes it; "
            + "an unknown NAME lists the names it knows")]
        static string Window(string[] args)
        {
            if (args.Length == 0 || !s_Windows.ContainsKey(args[0]))
            {
                return (args.Length == 0 ? "usage: hmi-window NAME [MILLISECONDS]" : $"no window {args[0]}") + "; the windows: " + string.Join(", ", s_Windows.Keys);
            }
            int milliseconds = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1000;
            return WindowsFormsTools.OnUiThread(() =>
            {
                Control made = s_Windows[args[0]]();
                Form form = made as Form ?? new Form { Text = made.GetType().Name, ClientSize = new System.Drawing.Size(Math.Max(200, made.Width), Math.Max(100, made.Height)) };
                if (form != made)
                {
                    made.Dock = DockStyle.Fill;
                    form.Controls.Add(made);
                }
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new System.Drawing.Point(10, 10);
                using (form)
                {
                    return WindowsFormsTools.ShowFor(form, milliseconds, "window", () =>
                    {
                        var lines = new List<string>();
                        lines.Add($"{made.GetType().FullName}: '{form.Text}' shown for {milliseconds} ms, {form.ClientSize.Width}x{form.ClientSize.Height}");
                        Describe(made, 1, lines);
                        PropertyRows(made, lines);
                        if (made is Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorPickerDropDown picker)
                        {
                            // The colour drop-down's value (none before it is started).
                            lines.Add($"  value {picker.Value}");
                        }
                        return string.Join(Environment.NewLine, lines);
                    });
                }
            });
        }

        /// <summary>
        /// The device maintenance's remote security page, handed what the maintenance hands each of its pages: the
        /// selected device (none: the project is not in this tree), the project's context with the transfer service,
        /// and the device type of the panel (the stand-in panel's). Selected, the page checks that the panel's type
        /// offers remote security (the device type catalogue, which tells, is not here: refused, the page disabled).
        /// </summary>
        static Control RemoteSecurity()
        {
            var context = new Siemens.Welrator.Hmi.Utah.Framework.Context(null, null);
            var service = new Siemens.Welrator.Hmi.Utah.Transfer.TransferService();
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Transfer.ITransferService), service);
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Transfer.ITransferService2), service);
            var page = new Siemens.Welrator.Hmi.Utah.Transfer.RemoteSecurityControl();
            var type = new PanelType();
            page.ShowActionControl(null, context, type);
            // As the maintenance does when the page is selected: the panel as the connection page found it (online, its
            // type and firmware as its device information gives them), then the change of action to this page's.
            page.CurrentDeviceOnlineAccess = new Siemens.Welrator.Hmi.Utah.Transfer.DeviceOnlineAccess { IPAddress = "localhost", Online = true, DeviceType = type.OfficialDeviceName, FWVersion = type.OfficialVersion };
            page.NotifyActionChanged(0, page.TransferAction);
            return page;
        }

        /// <summary>The type of the stand-in panel (stubs/Devices/HmiPanel), as its device information names it; the device type catalogue is not in this tree.</summary>
        sealed class PanelType : Siemens.Welrator.Hmi.Utah.Device.IDeviceTypeInfo
        {
            public Type DeviceType => null;

            public string InternalName => "HMI panel (stand-in)";

            public string InternalVersionAndName => InternalVersion + " " + InternalName;

            public string OfficialDeviceName => "HMI panel (stand-in)";

            public string OfficialDisplayDeviceName => OfficialDeviceName;

            public string OfficialVersion => InternalVersion;

            public string MLFBNumber => "-";

            public bool ProxyExists() => false;

            public string DeliveryVersion => InternalVersion;

            public System.Drawing.Image DeviceImagePreview => null;

            const string InternalVersion = "1.0";
        }

        /// <summary>
        /// The rows of a property grid's body (080's property view data), a line a category: the category row's name, then
        /// its property rows, each its property's caption and value as its cells read them.
        /// </summary>
        static void PropertyRows(Control control, List<string> lines)
        {
            foreach (Control child in control.Controls)
            {
                if (child is Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid grid && grid.Bodies.Count > 0
                    && grid.Bodies[0].GridData is Siemens.Welrator.Hmi.Utah.Framework.GridViewData data)
                {
                    lines.Add($"  {grid.Name} rows: {data.GetRowCount()}");
                    for (int index = 0; index < data.GetRowCount(); index++)
                    {
                        object row = data.RowFromIndex(index);
                        var cells = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.AreaData(data, new[] { row }, new[] { "PropertyName", "PropertyValue", "_categorycolumn_" });
                        if (row is Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.IGridPropertyViewLine)
                        {
                            lines[lines.Count - 1] += $" {cells["PropertyName", row].Content.ReadAttribute()}={Convert.ToString(cells["PropertyValue", row].Content.ReadAttribute(), CultureInfo.InvariantCulture)};";
                        }
                        else
                        {
                            lines.Add($"    [{cells["_categorycolumn_", row].Content.ReadAttribute()}]");
                        }
                    }
                }
                PropertyRows(child, lines);
            }
        }

        /// <summary>The controls of a control, one a line, indented by depth (a list view with its columns).</summary>
        static void Describe(Control control, int depth, List<string> lines)
        {
            foreach (Control child in control.Controls)
            {
                string text = (child.Text ?? "").Replace("\r", "").Replace("\n", " ");
                string columns = child is ListView list && list.Columns.Count > 0 ? " columns " + string.Join(", ", list.Columns.Cast<ColumnHeader>().Select(c => c.Text)) : "";
                lines.Add($"{new string(' ', 2 * depth)}{child.GetType().Name} {(string.IsNullOrEmpty(child.Name) ? "-" : child.Name)} '{(text.Length > 40 ? text.Substring(0, 40) + "…" : text)}' {(child.Visible ? "visible" : "hidden")}{columns}");
                Describe(child, depth + 1, lines);
            }
        }
    }
}
