// The hardware configuration's windows (Windows Forms, part 002): a view of the part made as the frame makes it, by the
// part's user control factory (a DLC, loaded by its name) for the view's id, or else by the view's own constructor;
// shown in a form of its own under Xvfb (xvfb-run -a) for a while, with the controls it shows. The part's classes are
// internal: the job reaches them by name. Part 001 has no Windows Forms view class of its own: its domain dialogs are
// the frame's property views, which its controllers fill (hw-sync-bandwidth shows the sync domain's bandwidth picture).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Start.Entries;

namespace Start.Jobs
{
    static partial class HwWindows
    {
        const string PartName = "002_SiemensWelratorHwConfigurationXd";
        const string Namespace = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.";

        /// <summary>The windows the start can make: by the part's factory and the view's id, or by the view's constructor; the
        /// security wizard's pages by their page factories for a new CPU (their texts, which the wizard's resources don't hold here,
        /// show empty).</summary>
        static readonly Dictionary<string, Func<Control>> s_Windows = new Dictionary<string, Func<Control>>
        {
            ["certificate-management"] = () => ByFactory("OpcUaServerCertificate.OpcUaServerCertificateFactory", "CertificateManagement"),
            ["start-security-wizard"] = () => ByFactory("SecurityWizard.StartPvc.PvcStartSecurityWizardFactory", "StartSecurityWizard"),
            ["user-defined-logo"] = () => (Control)New("FrontPanelDisplay.UserDefinedLogoPage"),
            ["opc-ua-server-certificate"] = () => ByFactory("OpcUaServerCertificate.OpcUaServerCertificateFactory", "OpcUaServerCertificate"),
            ["opc-ua-user-management"] = () => ByFactory("OpcUaUserManagement.OpcUserManagementFactory", "UserManagement"),
            ["channels-overview"] = () => ByFactory("ChannelsOverview.Factories.ChannelsOverviewFactory", "ChannelsOverviewMenu"),
            ["protection-grid"] = () => ByFactory("ProtectionGrid.ProtectionWrapperFactory", "ProtectionGrid"),
            ["ncm-protection-grid"] = NcmProtectionGrid,
            ["protection-password"] = ProtectionPassword,
            ["protection-grid-password"] = ProtectionGridPassword,
            ["current-certificate-manager"] = () => ByFactory("OpcUaServerCertificate.OpcUaServerCertificateFactory", "CurrentCertificateManager"),
            ["partner-certificate-manager"] = () => ByFactory("OpcUaServerCertificate.OpcUaServerCertificateFactory", "PartnerCertificateManager"),
            ["opc-ua-trusted-clients"] = () => ByFactory("OpcUaServerCertificate.OpcUaServerCertificateFactory", "OpcUaTrustedClients"),
            ["wizard-anonymous-user"] = () => WizardPage("AnonymousUserAuthenticationFactory"),
            ["wizard-overview"] = () => WizardPage("OverviewSecurityWizardPageFactory", s_Protection),
            ["wizard-master-secret"] = () => WizardPage("MasterSecretSecurityWizardPageFactory"),
            ["wizard-protection-password"] = () => WizardPage("ProtectionPasswordSecurityWizardFactory", s_Protection),
            ["wizard-plc-access"] = () => WizardPage("PlcAccessProtectionPageFactory", s_Protection),
            ["wizard-administrator"] = () => WizardPage("AdministratorSetUpSecurityWizardPageFactory"),
            ["wizard-connection-server"] = () => WizardPage("ConnectionServerFactory"),
            ["wizard-communication-mode"] = () => WizardPage("CommunicationModeWizardPageFactory"),
            ["wizard-user-management"] = () => WizardPage("UserManagementFactory"),
            ["wizard-legacy-access"] = () => WizardPage("LegacyAccessControlSecurityWizardFactory", s_Protection),
            ["umc-connection"] = () =>
            {
                ServePartServices();
                return ByFactory("ConnectionToUmcServer.ConnectionToUmcServerPageFactory", "ConnectionToUmcServerId");
            },
        };

        /// <summary>The dialogs the start can open: each shown modally by its own method, as its caller does, given the
        /// dialog's mode (INITDATA).</summary>
        static readonly Dictionary<string, Action<string>> s_Dialogs = new Dictionary<string, Action<string>>
        {
            ["master-secret-password"] = MasterSecretPassword,
            ["full-access-users"] = FullAccessUsers,
            ["new-user"] = NewUser,
            ["certificate-runtime"] = CertificateRuntime,
        };

        /// <summary>The protection of a new CPU, as its common submodule holds it: full access (1), no password configured.</summary>
        static readonly Dictionary<string, object> s_Protection = new Dictionary<string, object>
        {
            ["AccessLevelProtection"] = 1u,
            ["IsAccessLevelPasswordConfigured"] = false,
        };

        /// <summary>The attributes of the common submodule that a view is handed as property adapters, with the value an attribute
        /// not set reads as (the frame makes the adapters from the property page's definition, which is not here).</summary>
        static readonly Dictionary<string, Dictionary<string, object>> s_Attributes = new Dictionary<string, Dictionary<string, object>>
        {
            ["certificate-management"] = new Dictionary<string, object> { ["UseGlobalSecuritySettings"] = false },
            ["opc-ua-server-certificate"] = new Dictionary<string, object> { ["ServerCertificateId"] = 0u },
            ["opc-ua-user-management"] = new Dictionary<string, object> { ["OpcUaUserContainer"] = null },
            ["protection-grid"] = s_Protection,
            ["ncm-protection-grid"] = new Dictionary<string, object> { ["ProtectionLevel"] = 1u, ["EncryptedPassword1"] = null, ["EncryptedPassword2"] = null },
            ["current-certificate-manager"] = new Dictionary<string, object> { ["CurrentDeviceCertificateManagementIds"] = null },
            ["partner-certificate-manager"] = new Dictionary<string, object> { ["PartnerDeviceCertificateManagementIds"] = null, ["UseGlobalSecuritySettings"] = false },
            ["opc-ua-trusted-clients"] = new Dictionary<string, object> { ["TrustedClientCertificatesIds"] = null, ["AutoAcceptClient"] = false },
            ["umc-connection"] = new Dictionary<string, object> { ["UmcServerAddress"] = string.Empty, ["UmcServerID"] = string.Empty, ["UmcTrustedCertificateIds"] = string.Empty },
        };

        /// <summary>The init data of a view's section in the property page's definition (INITDATA), where it needs one: the
        /// certificate usage of the server certificate page, the channels grid's layout of the channels overview.</summary>
        static readonly Dictionary<string, string> s_InitData = new Dictionary<string, string>
        {
            ["opc-ua-server-certificate"] = "CertificateUsage_OpcUA_Server",
            ["channels-overview"] = "HasGrouping-false;Rows-4;Columns-3",
        };

        /// <summary>The property adapters of a view over the attributes of the configuration object.</summary>
        static List<IPropertyAdapter> Adapters(string name, IConfigObject configObject)
        {
            var adapters = new List<IPropertyAdapter>();
            if (!s_Attributes.TryGetValue(name, out Dictionary<string, object> attributes))
            {
                return adapters;
            }
            foreach (KeyValuePair<string, object> attribute in attributes)
            {
                adapters.Add(new ThinPropertyAdapter(configObject, configObject.CoreObject)
                {
                    PropertyName = attribute.Key,
                    PropertyType = attribute.Value?.GetType() ?? typeof(object),
                    GetHandler = adapter => configObject.AttributeAccess.GetAnyAttribute(attribute.Key, new AttributeAccessCode(), attribute.Value),
                    SetHandler = (adapter, value) => configObject.AttributeAccess.SetAnyAttribute(attribute.Key, value)
                });
            }
            return adapters;
        }

        /// <summary>The part's assembly, as the start loaded it.</summary>
        static Assembly Part()
        {
            Host.Load();
            return Host.Parts.FirstOrDefault(p => p.GetName().Name == PartName) ?? throw new InvalidOperationException($"part {PartName} is not in the build");
        }

        /// <summary>The view the part's user control factory makes for the id.</summary>
        static Control ByFactory(string factoryName, string userControlId)
        {
            Part();
            var factory = (IUserControlFactory)Dlc.Load(Namespace + factoryName);
            return factory.CreateUserControl(userControlId) as Control ?? throw new InvalidOperationException($"the factory {factoryName} made no view '{userControlId}'");
        }

        /// <summary>Serves the part's services the security pages ask the working context for (UMC data access and manager, access
        /// control data access, the notification service, the password type editor factory), attached, as the frame's DLC
        /// configuration serves them, and the modules framework's UMC and protection access command handlers; once.</summary>
        static void ServePartServices()
        {
            if (!s_PartServicesServed)
            {
                foreach (string service in s_PartServices)
                {
                    var attachable = (Siemens.Automation.Basics.IAttachable)New(service);
                    attachable.Attach(Dlc.WorkingContext);
                    Dlc.AddService(attachable);
                }
                Dlc.AddService(new HwUmcCommandHandler());
                Dlc.AddService(new HwProtectionAccess());
                s_PartServicesServed = true;
            }
        }

        /// <summary>The part's services (its classes, by name) that the working context serves to the security pages.</summary>
        static readonly string[] s_PartServices =
        {
            "ProtectionAndSecurity.UMC.UmcDataAccessFactory",
            "ProtectionAndSecurity.UMC.UmcManagerFactory",
            "ProtectionAndSecurity.AccessControl.AccessControlConfigurationDataAccessFactory",
            "ModulesFramework.HwcnNotificationService",
            "ProtectionPasswordValidator.PasswordConfigurationTypeEditorFactory",
        };

        static bool s_PartServicesServed;

        /// <summary>The content of the security wizard's page that the page factory (attached to the project's working context, as
        /// the wizard's DLC resolver does) makes for a new CPU, its common submodule holding the attributes given.</summary>
        static Control WizardPage(string factoryName, Dictionary<string, object> attributes = null)
        {
            object factory = New("SecurityWizard.Plugins.Factories." + factoryName);
            ((Siemens.Automation.Basics.IAttachable)factory).Attach(Dlc.WorkingContext);
            ServePartServices();
            // The project is open in the project manager (the pages' telemetry reads its id).
            var projectManager = (Siemens.Automation.ProjectManager.ProjectTelemetryIdProvider)Dlc.Load<Siemens.Automation.ProjectManager.IProjectTelemetryIdProvider>();
            projectManager.ProjectPath = projectManager.ProjectPath ?? "Project_1";
            IConfigObject cpuCommon = NewCpuCommon();
            // The CPU's common submodule, at its position (the page factories look for it by its subtype).
            cpuCommon.AttributeAccess.SetAnyAttribute("Subtype", "CpuCommon");
            cpuCommon.AttributeAccess.SetAnyAttribute("PositionNumber", 5);
            foreach (KeyValuePair<string, object> attribute in attributes ?? new Dictionary<string, object>())
            {
                cpuCommon.AttributeAccess.SetAnyAttribute(attribute.Key, attribute.Value);
            }
            object page = Call(factory, "CreateSecurityWizardPage", cpuCommon.CoreObject.GetParent());
            return (Control)page?.GetType().GetProperty("ContentControl").GetValue(page) ?? throw new InvalidOperationException($"the factory {factoryName} made no page");
        }

        /// <summary>The master secret's password dialog in the mode named (NewPassword when none is), without password policies,
        /// laid out as its layout selector lays out that mode.</summary>
        static void MasterSecretPassword(string mode)
        {
            const string Dialog = "Acf.MasterSecret.View.PasswordDialog.";
            Type modes = Part().GetType(Namespace + "Acf.MasterSecret.View.MasterSecretDialogMode", true);
            object dialogMode = Enum.Parse(modes, mode ?? "NewPassword");
            object window = Call(New(Dialog + "PasswordDialogWindowFactory"), "CreatePasswordDialog", Dlc.WorkingContext, false);
            object layout = Call(New(Dialog + "LayoutDefinitionSelector"), "GetLayoutDefinitions", dialogMode);
            Call(window, "ShowDialog", dialogMode, layout);
        }

        /// <summary>The security wizard's dialog that gives users full access to a new CPU (the administrator setup page's
        /// "select or add user"), as that page opens it.</summary>
        static void FullAccessUsers(string initData)
        {
            ICoreObject cpu = NewCpuCommon().CoreObject.GetParent();
            Call(New("SecurityWizard.Plugins.View.AdminSetupPage.AssignFullAccessToUserDialog.UserFullAccessDialogWindow", cpu, Dlc.WorkingContext), "ShowDialog");
        }

        /// <summary>The security wizard's dialog that adds a user to the project for a new CPU, as the command processor runs its
        /// command target (the full access users dialog's "new" command).</summary>
        static void NewUser(string initData)
        {
            ICoreObject cpu = NewCpuCommon().CoreObject.GetParent();
            var target = (Siemens.Automation.CommonServices.ICommandTarget)Dlc.Load(Namespace + "SecurityWizard.Plugins.View.AdminSetupPage.CommandTarget.AddNewUserFromWizardCommandTarget");
            target.Execute(new Siemens.Automation.CommonServices.Command(target.GetType().FullName) { Arguments = new Siemens.Automation.Basics.NameObjectCollection { ["Cpu"] = cpu } });
        }

        /// <summary>The runtime certificate management's warning, as the dynamic certificates' page opens it when runtime management is
        /// switched on, over the names of the modules that support it (INITDATA).</summary>
        static void CertificateRuntime(string moduleNames)
        {
            var window = (Form)New("Acf.DynamicCertificate.View.CertificateManagementRuntimeWindow", new Siemens.Automation.Basics.MultiLanguageString(moduleNames ?? string.Empty));
            window.StartPosition = FormStartPosition.CenterParent;
            window.ShowDialog();
        }

        /// <summary>Calls the method of the name (an interface's, implemented explicitly, too) on the target.</summary>
        static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetInterfaces().Concat(new[] { target.GetType() })
                .SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .First(m => (m.Name == name || m.Name.EndsWith("." + name, StringComparison.Ordinal)) && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>The common submodule of a new CPU in the rack of a new device.</summary>
        static IConfigObject NewCpuCommon()
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "S71500_1");
            IConfigObject rack = HwConfigurationXd.NewDeviceItem(facade, context, device, "Rack", "Rack_0", HwConfigurationXd.Rack);
            IConfigObject cpu = HwConfigurationXd.NewDeviceItem(facade, context, rack.CoreObject, "Cpu", "PLC_1", HwConfigurationXd.Module | HwConfigurationXd.Cpu);
            return HwConfigurationXd.NewDeviceItem(facade, context, cpu.CoreObject, "CpuCommon", "PLC_1 common", HwConfigurationXd.Submodule);
        }

        /// <summary>A view (or its view model) by its own constructor.</summary>
        static object New(string typeName, params object[] args)
        {
            Type type = Part().GetType(Namespace + typeName, true);
            try
            {
                return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, CultureInfo.InvariantCulture);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        [Job("hw-window", "NAME [MILLISECONDS] [INITDATA] - makes one of the hardware configuration's Windows Forms views (part 002) as the frame does, by the part's user control "
            + "factory for the view's id (or by the view's own constructor), handed the attributes of a new CPU's common submodule it edits and the "
            + "init data of its section (INITDATA, e.g. the channels overview's grid layout 'Rows-4;Columns-3'), shows it in a form of its own under xvfb-run -a for a while (1000 ms), prints its controls "
            + "as shown (type, name, text, visible or hidden) and closes it; a dialog (master-secret-password, full-access-users, new-user, certificate-runtime) is shown modally by its own "
            + "method, the master secret's password dialog in the mode INITDATA names (NewPassword, ChangePassword, ResetPassword, ProtectAllPlcConfigDataMode), the runtime "
            + "certificate warning over the module names INITDATA gives; an unknown NAME lists the names it knows")]
        static string Window(string[] args)
        {
            if (args.Length == 0 || !s_Windows.ContainsKey(args[0]) && !s_Dialogs.ContainsKey(args[0]))
            {
                return (args.Length == 0 ? "usage: hw-window NAME [MILLISECONDS] [INITDATA]" : $"no window {args[0]}") + "; the windows: " + string.Join(", ", s_Windows.Keys.Concat(s_Dialogs.Keys));
            }
            int milliseconds = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1000;
            if (s_Dialogs.TryGetValue(args[0], out Action<string> dialog))
            {
                return WindowsFormsTools.OnUiThread(() =>
                {
                    // The dialog runs its own modal loop: the timer, ticking in it, describes the dialog shown and closes it.
                    var lines = new List<string>();
                    using (var timer = new Timer { Interval = Math.Max(1, milliseconds) })
                    {
                        timer.Tick += (s, e) =>
                        {
                            timer.Stop();
                            Form shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                            if (shown != null)
                            {
                                lines.Add($"{shown.GetType().FullName}: '{shown.Text}' shown for {milliseconds} ms, {shown.ClientSize.Width}x{shown.ClientSize.Height}");
                                Describe(shown, 1, lines);
                                shown.Close();
                            }
                        };
                        timer.Start();
                        dialog(args.Length > 2 ? args[2] : null);
                    }
                    return string.Join(Environment.NewLine, lines);
                });
            }
            return WindowsFormsTools.OnUiThread(() =>
            {
                Control made = MakeView(args[0], args.Length > 2 ? args[2] : null, out IConfigObject _);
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
                        return string.Join(Environment.NewLine, lines);
                    });
                }
            });
        }

        /// <summary>The view of the window NAME as the frame makes it (on the UI thread), handed what the property page hands it: the
        /// configuration object it edits (the common submodule of a new CPU), the working context, not read-only, the init data of its
        /// section (INITDATA, else the view's own) and its property adapters, in a property container for a custom-init view.</summary>
        internal static Control MakeView(string name, string initData, out IConfigObject configObject)
        {
            Control made = s_Windows[name]();
            configObject = null;
            var parameters = new Siemens.Automation.Basics.NameObjectCollection { ["WorkingContext"] = Dlc.WorkingContext, ["ReadOnly"] = false };
            if (initData != null || s_InitData.ContainsKey(name))
            {
                parameters["INITDATA"] = initData ?? s_InitData[name];
            }
            if (made is IUserControlInit init)
            {
                configObject = NewCpuCommon();
                parameters["ConfigObject"] = configObject;
                init.Initialize(Adapters(name, configObject), parameters);
            }
            else if (made is ICustomControlInitialize customInit)
            {
                configObject = s_ConfigObjects.TryGetValue(name, out Func<IConfigObject> configObjectOf) ? configObjectOf() : NewCpuCommon();
                parameters["ConfigObject"] = configObject;
                var container = new ConfigPropertyContainer();
                Adapters(name, configObject).ForEach(container.Add);
                customInit.Initialize(container, parameters);
            }
            return made;
        }

        /// <summary>The controls of a control, one a line, indented by depth.</summary>
        static void Describe(Control control, int depth, List<string> lines)
        {
            foreach (Control child in control.Controls)
            {
                string text = child.Text.Replace("\r", "").Replace("\n", " ");
                lines.Add($"{new string(' ', 2 * depth)}{child.GetType().Name} {(string.IsNullOrEmpty(child.Name) ? "-" : child.Name)} '{(text.Length > 40 ? text.Substring(0, 40) + "…" : text)}' {(child.Visible ? "visible" : "hidden")}");
                Describe(child, depth + 1, lines);
            }
        }
    }
}
