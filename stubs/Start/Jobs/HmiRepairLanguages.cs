// Job of the HMI group's languages (087): the project's repair steps of the UI texts' cultures, of the devices' online
// languages and of their language font settings, run on a project made through the project's managers, as the host
// runs them when a project is opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Start.Jobs
{
    static class HmiRepairLanguages
    {
        [Job("hmi-repair-languages", "[nohost] LANGUAGE[,LANGUAGE...] [DEVICE | [text:]CULTURE=TEXT[,CULTURE=TEXT...]]... - makes a project through its managers: its languages LANGUAGE "
            + "(the first the user interface's, the editing one), a device DEVICE with the system folders of its online languages and language font settings "
            + "(empty, as made while those managers were not loaded), a UI text (text: a text of the screens) with a text in each CULTURE (stored as an older project holds them), "
            + "then runs the project's repairs as the host runs them on opening the project and prints what each changed: RepairUITexts (the project's culture mapping moves "
            + "a text of another name of a language's culture, e.g. zh-CHS of zh-Hans, to the language), RepairTexts (the same for the texts of the screens), RepairOnlineLanguages (loads the devices' online languages: "
            + "an empty folder gets the editing language), RepairDeviceLanguageFontSettings (loads the devices' font settings: one for each language); "
            + "with nohost the repairs are given a context without the project's managers and services and repair nothing")]
        static string RepairLanguages(string[] args)
        {
            bool noHost = args.Length > 0 && args[0] == "nohost";
            args = args.Skip(noHost ? 1 : 0).ToArray();
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-repair-languages [nohost] LANGUAGE[,LANGUAGE...] [DEVICE | [text:]CULTURE=TEXT[,CULTURE=TEXT...]]...");
            }
            string[] languages = args[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // The user interface's language, as the workbench sets it: the project's first language is made in it.
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(languages[0]);
            try
            {
                return Repair(noHost, languages, args.Skip(1));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        static string Repair(bool noHost, string[] languages, IEnumerable<string> projectArgs)
        {
            // The project's manager context with its configuration, culture mapping and manager host: the folders, the
            // devices, the languages and their settings, the UI texts, the online languages and the font settings.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            context.AddService(typeof(IConfiguration), new EngineeringConfiguration());
            var cultureMapping = new CultureMappingService();
            context.AddService(typeof(ICultureMappingService), cultureMapping);
            managers.Add(TypeResolver.Folder, new SystemFolderManager());
            var folders = (SystemFolderManager)managers[TypeResolver.Folder];
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.Device.HmiDevice), new HmiObjectManager(typeof(Siemens.Welrator.Hmi.Utah.Device.HmiDevice)));
            var languageManager = new HmiProjectLanguageManager();
            var settingsManager = new HmiProjectLanguageSettingsManager();
            var uiTextManager = new UITextManager();
            var onlineLanguageManager = new OnlineLanguageManager();
            var fontSettingManager = new DeviceLanguageFontSettingManager();
            managers.Add(TypeResolver.TextLanguage, languageManager);
            managers.Add(TypeResolver.TextLanguageSettings, settingsManager);
            managers.Add(TypeResolver.UITextObject, uiTextManager);
            managers.Add(TypeResolver.TextObject, new TextManager());
            managers.Add(TypeResolver.OnlineLanguage, onlineLanguageManager);
            managers.Add(TypeResolver.DeviceLanguageFontSetting, fontSettingManager);

            // The project's system folders of the languages and their settings.
            folders.AddSystemFolder(HmiObjectHandle.Empty, languageManager, FolderTypes.Project);
            folders.AddSystemFolder(HmiObjectHandle.Empty, settingsManager, FolderTypes.TypeDefaultOneTime);
            // The languages: the first is made by the language manager as it starts (in the user interface's culture,
            // the editing language), the others by the user.
            var languageObjects = (IHmiObjects)managers[TypeResolver.TextLanguage];
            ((ILanguageManager)languageObjects).GetLanguages();
            foreach (string language in languages.Skip(1))
            {
                languageObjects.CreateHmiObject(languageManager.FolderHandle, language);
            }
            var lines = new List<string> { $"project languages: {string.Join(", ", Names(languageObjects.GetStaticCollection(null, null, false)))} (editing {languageManager.EditingLanguageName})" };

            var devices = new List<IHmiObject>();
            var texts = new List<BaseText>();
            var screenTexts = new List<BaseText>();
            foreach (string arg in projectArgs)
            {
                if (!arg.Contains("="))
                {
                    IHmiObject device = managers[typeof(Siemens.Welrator.Hmi.Utah.Device.HmiDevice)].CreateHmiObject(HmiObjectHandle.Empty, arg);
                    folders.AddSystemFolder(device.Handle, onlineLanguageManager, FolderTypes.System);
                    folders.AddSystemFolder(device.Handle, fontSettingManager, FolderTypes.System);
                    devices.Add(device);
                    continue;
                }
                // A UI text (text: a text of the screens) is made from the manager's prototype with its texts by culture.
                bool screenText = arg.StartsWith("text:", StringComparison.Ordinal);
                var table = new Hashtable();
                foreach (string entry in arg.Substring(screenText ? 5 : 0).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = entry.Split('=');
                    table[parts[0]] = parts[1];
                }
                IHmiObjects textObjects = managers[screenText ? TypeResolver.TextObject : TypeResolver.UITextObject];
                (screenText ? screenTexts : texts).Add((BaseText)textObjects.CopyHmiObject(textObjects.GetHmiPrototype(), HmiObjectHandle.Empty, null, new Hashtable { ["formattedTextHashtable"] = new Hashtable(), ["plainTextHashtable"] = table }));
            }
            // The project's language manager has the culture mapping note the cultures of its languages and of the user
            // interface as it starts on a project that has languages.
            cultureMapping.ExploreProjectCultures(languageObjects);
            cultureMapping.ExploreUICultures();

            IContext repairContext = noHost ? new Context(null, null) : context;
            lines.Add("before: " + string.Join("; ", texts.Concat(screenTexts).Select(Table).Concat(devices.Select(d => DeviceObjects(folders, d)))));
            foreach (IProjectRepairService repair in new IProjectRepairService[] { new RepairUITexts(), new RepairTexts(), new RepairOnlineLanguages(), new RepairDeviceLanguageFontSettings() })
            {
                repair.Repair(repairContext, false, null, null);
                IEnumerable<string> state = repair is RepairUITexts ? texts.Select(Table) : repair is RepairTexts ? screenTexts.Select(Table)
                    : devices.Select(d => DeviceObjects(folders, d, repair is RepairOnlineLanguages ? onlineLanguageManager.HmiType : fontSettingManager.HmiType));
                lines.Add($"{repair.GetType().Name}: {string.Join("; ", state.DefaultIfEmpty("-"))}");
            }
            if (noHost)
            {
                lines.Add("no manager host or culture mapping in the context: nothing repaired");
            }
            return string.Join(Environment.NewLine, lines);
        }

        static IEnumerable<string> Names(IEnumerable objects) => objects.Cast<IHmiObject>().Select(o => o.Name);

        static string Table(BaseText text) => text.Name + " " + string.Join(" ", text.TextTable.Keys.Cast<string>().OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + text.TextTable[k]));

        static string DeviceObjects(SystemFolderManager folders, IHmiObject device) => string.Join("; ", new[] { TypeResolver.OnlineLanguage, TypeResolver.DeviceLanguageFontSetting }.Select(t => DeviceObjects(folders, device, t)));

        /// <summary>The names of the objects in the device's system folder of the type.</summary>
        static string DeviceObjects(SystemFolderManager folders, IHmiObject device, Type hmiType)
        {
            IHmiFolder folder = folders.GetStaticCollection(null, null, false).Cast<IHmiFolder>().First(f => f.Parent == device.Handle && f.SourceHmiType == hmiType);
            string[] names = Names(folder.GetSubHmiObjects(hmiType)).Where(n => n != null).ToArray();
            return $"{device.Name} {hmiType.Name}: {(names.Length == 0 ? "none" : string.Join(", ", names))}";
        }

        /// <summary>
        /// The project's folders: a system folder holds the objects of one manager's type (on a device, or the project's
        /// own), named by the manager's default folder name, as the project tree makes them from the managers' folder
        /// information.
        /// </summary>
        internal sealed class SystemFolderManager : HmiObjectManager
        {
            private Type sourceHmiType;
            private FolderTypes folderType;

            public SystemFolderManager() : base(TypeResolver.Folder)
            {
            }

            public IHmiObject AddSystemFolder(HmiObjectHandle parent, HmiObjectManager manager, FolderTypes type)
            {
                sourceHmiType = manager.HmiType;
                folderType = type;
                return CreateHmiObject(parent, manager.GetDefaultFolderName(null));
            }

            protected override IInternalHmiObject DoCreateHmiObject(IPropertyTable data) => new HmiFolder(sourceHmiType, 0, folderType, false);
        }

        /// <summary>The configuration the engineering runs with (given by the application as it starts): the start's directory, the default mode, no template creation.</summary>
        internal sealed class EngineeringConfiguration : IConfiguration
        {
            public IVersionInfo VersionInfo => null;
            public ISmartStartState SmartStartState => null;
            public ApplicationModes ApplicationMode => ApplicationModes.Default;
            public string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;
            public bool SilentMode { get; set; } = true;
            public bool IsRestrictedExecutionMode => false;
            public bool IsExportImport => false;
            public bool ConversionActive => false;
            public bool TemplateCreation => false;
            public bool ProjectWizardDisabled => true;
            public bool IsProjectWizardRunning => false;
            public int MaxPathLength => 260;
            public int MaxFileNameLength => 255;
            public int NumberOfAttachTries => 1;
            public IDictionary OtherArgs { get; } = new Hashtable();
            public ISynchronizeInvoke SynchronizeInvoke => null;
            public bool IsFeatureSupported(string feature) => false;
            public string GetSubdirectory(string baseDirectory, string id) => Path.Combine(baseDirectory, id);
            public string GetFilename(string baseDirectory, string id, string name) => Path.Combine(baseDirectory, id, name);
            public string GetSubdirectory(string id) => GetSubdirectory(BaseDirectory, id);
            public string GetFilename(string id, string name) => GetFilename(BaseDirectory, id, name);
            public bool CreateDirIfNotExist(string dir) => Directory.CreateDirectory(dir).Exists;
        }
    }
}
