// Jobs of the hardware configuration's business logic part (part 002), over configuration objects made through
// part 001's facade (see HwConfigurationPN): the power balance of a rack, as its power usage page lists and validates
// it; the PLC communication settings of a CPU (secure-only switch and communication certificate) as the security
// wizard's page and view model hold them; the classic PLCs' password policy of the project, as scripting sets it;
// the certificate management page, shown in a form; the redundant OPC server page's address and the self-signed certificate
// it has made for it; the detailed compare's lean method that finds a module's compare editors. The part's classes are
// internal: the jobs reach them by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Start.Entries;

namespace Start.Jobs
{
    static class HwConfigurationXd
    {
        const string PartName = "002_SiemensWelratorHwConfigurationXd";
        const string Namespace = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.";

        /// <summary>The part's assembly, as the start loaded it.</summary>
        static Assembly Part()
        {
            Host.Load();
            return Host.Parts.FirstOrDefault(p => p.GetName().Name == PartName) ?? throw new InvalidOperationException($"part {PartName} is not in the build");
        }

        static object New(string typeName, params object[] args)
        {
            Type type = Part().GetType(Namespace + typeName, true);
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, CultureInfo.InvariantCulture);
        }

        static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A new device item of the kind (its "DeviceItemType" bits), an element of the parent.</summary>
        internal static IConfigObject NewDeviceItem(HwcnBasicsFacade facade, ICoreContext context, ICoreObject parent, string configType, string name, long deviceItemType)
        {
            ICoreObject coreObject = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, parent, new CreateParams { ChildRelationId = DeviceItemData.Elements });
            CoreAttributeAccess.SetAttribute(coreObject, "ConfigObjectTypeName", null, configType);
            CoreAttributeAccess.SetAttribute(coreObject, "Name", null, name);
            IConfigObject configObject = facade.GetConfigObject(coreObject);
            configObject.AttributeAccess.SetAnyAttribute("DeviceItemType", deviceItemType);
            return configObject;
        }

        // The "DeviceItemType" bits of a rack, a module, a submodule, a CPU and a power supply module.
        internal const long Rack = 1, Module = 2, Submodule = 4, Cpu = 8, PowerSupply = 64;

        [Job("hw-xd-power-usage", "MODULE:SLOT:SUPPLY:CONSUMPTION... - a rack of the modules (watts fed into and taken from the backplane bus; a module that "
            + "supplies power is a power supply and starts a power segment), and the rows of its power usage page: each module's balance, then the rack's; "
            + "a row of a segment that takes more than is fed into it fails the page's validation (\"overloaded\")")]
        static string PowerUsage(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "Station_1");
            IConfigObject rack = NewDeviceItem(facade, context, device, "Rack", "Rack_0", Rack);
            var lines = new List<string>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split(':');
                if (parts.Length != 4 || !int.TryParse(parts[1], out int slot)
                    || !double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double supply)
                    || !double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double consumption))
                {
                    lines.Add($"{arg}: not MODULE:SLOT:SUPPLY:CONSUMPTION");
                    continue;
                }
                IConfigObject module = NewDeviceItem(facade, context, rack.CoreObject, "Module", parts[0], supply > 0 ? Module | PowerSupply : Module);
                module.AttributeAccess.SetAnyAttribute("TypeName", parts[0]);
                module.AttributeAccess.SetAnyAttribute("PositionNumber", slot);
                module.AttributeAccess.SetAnyAttribute("PowerSupply", supply);
                module.AttributeAccess.SetAnyAttribute("PowerConsumption", consumption);
            }

            object calculator = New("Acf.PowerUsageCalculation.PowerUsageCalculator");
            var rows = (IList<IBrowsable>)Call(calculator, "GetBrowsablesOfPluggedModuleDetails", rack);
            foreach (IPropertyContainer row in rows.Cast<IPropertyContainer>())
            {
                IPropertyAdapter supplyCell = row["SupplyConsumption"];
                var validation = (IPropertyValidateValue)supplyCell.GetService(typeof(IPropertyValidateValue));
                var error = new ErrorInfo();
                bool valid = validation.ValidateValue(supplyCell.PropertyValue, null, CultureInfo.InvariantCulture, error);
                string slot = (string)row["Slot"].PropertyValue;
                lines.Add($"{(slot.Length == 0 ? "rack" : "slot " + slot)} {row["Module"].PropertyValue}: {supplyCell.PropertyValue}{(valid ? string.Empty : " (overloaded)")}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hw-xd-communication", "STEP... - the PG/PC and HMI communication settings of a new CPU (its CPU common submodule, slot 5), through the view model "
            + "the security wizard's page binds: secure-only | legacy sets the page's switch, mode=N writes the mode the business logic stores (0 secure and legacy, "
            + "1 secure only); after each step the switch, the stored mode and the communication certificate's id. A mode that is no unsigned number is refused")]
        static string Communication(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            // The project is open in the project manager (its telemetry id is read with the settings).
            var projectManager = (Siemens.Automation.ProjectManager.ProjectTelemetryIdProvider)Dlc.Load<Siemens.Automation.ProjectManager.IProjectTelemetryIdProvider>();
            projectManager.ProjectPath = projectManager.ProjectPath ?? "Project_1";
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "S71500_1");
            IConfigObject rack = NewDeviceItem(facade, context, device, "Rack", "Rack_0", Rack);
            IConfigObject cpu = NewDeviceItem(facade, context, rack.CoreObject, "Cpu", "PLC_1", Module | Cpu);
            IConfigObject cpuCommon = NewDeviceItem(facade, context, cpu.CoreObject, "CpuCommon", "PLC_1 common", Submodule);
            cpuCommon.AttributeAccess.SetAnyAttribute("PositionNumber", 5);

            object viewModel = Call(New("Acf.OmsCommunication.ViewModel.OmsViewModelFactory", cpuCommon.CoreObject), "GetOmsCommunicationViewModel");
            Type viewModelType = Part().GetType(Namespace + "Acf.OmsCommunication.ViewModel.IOmsCommunicationViewModel", true);
            var mode = (IPropertyAdapter)viewModelType.GetProperty("OmsCommunicationModeAdapter").GetValue(viewModel);
            var certificate = (IPropertyAdapter)viewModelType.GetProperty("OmsCertificateIdAdapter").GetValue(viewModel);
            // The business logic's own adapters, as the certificate commands read them.
            object commands = New("Acf.OmsCommunication.Commands.OmsCertificatesCommandHandler", cpuCommon.CoreObject);
            var settings = (IPropertyContainer)Part().GetType(Namespace + "Acf.OmsCommunication.Commands.IOmsCertificatesCommandHandler", true)
                .GetMethod("CallCommandGetProperties").Invoke(commands, new object[] { new[] { "OmsCommunicationMode" } });

            var lines = new List<string> { "new: " + Show(mode, certificate, cpuCommon) };
            foreach (string step in args)
            {
                string result;
                try
                {
                    if (step == "secure-only" || step == "legacy")
                    {
                        mode.PropertyValue = step == "secure-only";
                    }
                    else if (step.StartsWith("mode=", StringComparison.Ordinal))
                    {
                        settings["OmsCommunicationMode"].PropertyValue = step.Substring(5);
                    }
                    else
                    {
                        throw new FormatException("a step is secure-only, legacy or mode=N");
                    }
                    result = Show(mode, certificate, cpuCommon);
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
                {
                    result = $"refused, {e.GetType().Name}: {e.Message}";
                }
                lines.Add($"{step}: {result}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        static string Show(IPropertyAdapter mode, IPropertyAdapter certificate, IConfigObject cpuCommon)
        {
            return $"secure only {mode.PropertyValue}, stored mode {cpuCommon.AttributeAccess.GetAnyAttribute<uint>("OmsCommunicationMode", new AttributeAccessCode(), 0)}, "
                + $"certificate {certificate.PropertyValue}";
        }

        [Job("hw-xd-password-policy", "STEP... - the classic PLCs' password policy of the open project, set as the scripting interface does (on the project's "
            + "attributes): on | off, length=N (the minimum length), digits=N, special=N, case=on|off; after each step the policy. A minimum length shorter "
            + "than the characters it requires (digits, special characters, and 2 for upper and lower case) is refused, as are settings while the policy is off")]
        static string PasswordPolicy(string[] args)
        {
            HwConfigurationPN.Facade(out ICoreContext context);
            // The project is open: its root object holds the project's attributes.
            if (context.EnvironmentRootObject == null)
            {
                HwConfigurationPN.NewObject(context, Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, "Project", "Project_1");
            }
            var factory = (Siemens.Automation.Basics.IAttachable)New("PasswordPolicy.SecuritySettingsPasswordPolicyServiceFactory");
            factory.Attach(Dlc.WorkingContext);
            Type factoryInterface = Part().GetType(Namespace + "Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator.ISecuritySettingsPasswordPolicyServiceFactory", true);
            Type policyType = Part().GetType(Namespace + "ProtectionPasswordValidator.PasswordPolicyType", true);
            object service = factoryInterface.GetMethod("Create").Invoke(factory, new[] { Enum.Parse(policyType, "Classic") });
            Type setter = Part().GetType(Namespace + "PasswordPolicy.ISecuritySettingsPasswordPolicyService", true);
            Type getter = Part().GetType(Namespace + "PasswordPolicy.ISecuritySettingsPasswordPolicyGetService", true);
            Func<string, object> get = name => getter.GetMethod(name).Invoke(service, null);
            Func<string> show = () => $"policy {((bool)get("IsPasswordPolicyEnable") ? "on" : "off")}, length {get("GetMinimumLength")}, digits {get("GetMinimumNumericCharacterLength")}, "
                + $"special {get("GetMinimumSpecialCharacterLength")}, case {((bool)get("IsCapitalSmallCaseEnable") ? "on" : "off")}";

            var lines = new List<string>();
            foreach (string step in args)
            {
                string[] parts = step.Split('=');
                string result;
                try
                {
                    switch (parts[0])
                    {
                        case "on":
                        case "off":
                            Call(service, setter, "SetPasswordPolicyEnable", parts[0] == "on");
                            break;
                        case "case":
                            Call(service, setter, "SetCapitalSmallCaseEnable", parts.Length == 2 && parts[1] == "on");
                            break;
                        case "length":
                        case "digits":
                        case "special":
                            ushort value = parts.Length == 2 && ushort.TryParse(parts[1], out ushort number) ? number : throw new FormatException($"{parts[0]}=N, N a number");
                            Call(service, setter, parts[0] == "length" ? "SetMinimumLength" : parts[0] == "digits" ? "SetMinimumNumericCharacterLength" : "SetMinimumSpecialCharacterLength", value);
                            break;
                        default:
                            throw new FormatException("a step is on, off, length=N, digits=N, special=N or case=on|off");
                    }
                    result = show();
                }
                catch (Siemens.Welrator.HwConfiguration.Basics.Services.Openness.ConfigOpennessUserException e)
                {
                    result = $"refused, {e.MessageId}; {show()}";
                }
                catch (FormatException e)
                {
                    result = $"refused, {e.Message}";
                }
                lines.Add($"{step}: {result}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The certificate pages' factory's page ids and the windows of hw-window that make them.</summary>
        static readonly Dictionary<string, string> s_CertificatePages = new Dictionary<string, string>
        {
            ["CertificateManagement"] = "certificate-management",
            ["OpcUaServerCertificate"] = "opc-ua-server-certificate",
            ["CurrentCertificateManager"] = "current-certificate-manager",
            ["PartnerCertificateManager"] = "partner-certificate-manager",
            ["OpcUaTrustedClients"] = "opc-ua-trusted-clients",
            ["CertificateAuthentification"] = "certificate-authentication",
        };

        [Job("hw-xd-certificate-page", "[PAGE] [MILLISECONDS] - the certificate pages' factory creates the page (CertificateManagement if none is named) for a new CPU "
            + "and the page is handed what the frame hands it (as hw-window does), shown in a form for a while (1000 ms, under xvfb-run -a) and its switch \"use the "
            + "global security settings\", where it has one, is clicked; prints the page, the switch and the CPU's setting then. A page the factory does not know gives none")]
        static string CertificatePage(string[] args)
        {
            string pageId = args.Length > 0 ? args[0] : "CertificateManagement";
            int milliseconds = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1000;
            if (!s_CertificatePages.TryGetValue(pageId, out string window))
            {
                return $"no page '{pageId}'";
            }
            return WindowsFormsTools.OnUiThread(() =>
            {
                var page = HwWindows.MakeView(window, null, out IConfigObject cpuCommon);
                using (var form = new System.Windows.Forms.Form { Text = pageId, ClientSize = new System.Drawing.Size(500, 200) })
                {
                    form.Controls.Add(page);
                    string shown = null;
                    var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, milliseconds) };
                    timer.Tick += (sender, e) =>
                    {
                        timer.Stop();
                        var checkBox = page.Controls.OfType<System.Windows.Forms.CheckBox>().FirstOrDefault(box => box.AccessibleName == "UseGlobalSecuritySettings");
                        // The user clicks the switch.
                        if (checkBox != null)
                        {
                            checkBox.Checked = !checkBox.Checked;
                        }
                        shown = $"page '{pageId}' shown for {milliseconds} ms" + Environment.NewLine
                            + (checkBox == null ? "no switch" : $"switch '{checkBox.Text}' {(checkBox.Enabled ? "enabled" : "disabled")}, clicked: {(checkBox.Checked ? "on" : "off")}") + Environment.NewLine
                            + $"UseGlobalSecuritySettings of {cpuCommon.CoreObject.GetName()}: {cpuCommon.AttributeAccess.GetAnyAttribute("UseGlobalSecuritySettings", new AttributeAccessCode(), false)}";
                        form.Close();
                    };
                    form.Shown += (sender, e) => timer.Start();
                    try
                    {
                        System.Windows.Forms.Application.Run(form);
                    }
                    finally
                    {
                        timer.Dispose();
                    }
                    return shown;
                }
            });
        }

        [Job("hw-xd-opc-certificate", "IP... - the redundant OPC server page of a PC station's OPC UA server: each IP is typed into its redundancy group's IP "
            + "address box; the page's check refuses an address that is invalid, empty or a loopback one, else the address is stored and the page has 001's "
            + "certificate manager (BouncyCastle) make a new self-signed certificate of the server; prints its subject, alternative names, key, digest, "
            + "validity and whether its signature verifies with its own key")]
        static string OpcCertificate(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "PC", "PC-System_1");
            IConfigObject rack = NewDeviceItem(facade, context, device, "Rack", "Rack_0", Rack);
            IConfigObject server = NewDeviceItem(facade, context, rack.CoreObject, "OpcServer", "OPC server", Module);
            // The page as the ACF's dialog controller builds it for the property view (the controller keeps no service provider).
            object controller = New("Acf.RedundantOPC.RedundantOpcDialogController", server, null);
            var page = new ConfigPropertyContainer();
            controller.GetType().GetMethod("CreatePropertyAdapters", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, new object[] { page });
            IPropertyAdapter address = page["PcOpcUaRedundancyGroupIp"];
            var validation = (IPropertyValidateValue)address.GetService(typeof(IPropertyValidateValue));

            var lines = new List<string>();
            foreach (string ip in args)
            {
                var error = new ErrorInfo();
                if (!validation.ValidateValue(ip, null, CultureInfo.InvariantCulture, error))
                {
                    lines.Add($"{ip}: refused, {error.ErrorState}: {error.ErrorDescription}");
                    continue;
                }
                address.PropertyValue = ip;
                string stored = server.AttributeAccess.GetAnyAttribute("PcOpcUaCertificate", new AttributeAccessCode(), string.Empty);
                var certificate = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(Convert.FromBase64String(stored));
                var key = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)certificate.GetPublicKey();
                string names = string.Join(", ", certificate.GetSubjectAlternativeNames().Select(name => ((int)name[0] == 2 ? "DNS:" : "URI:")
                    + System.Text.RegularExpressions.Regex.Replace(name[1].ToString(), "\\{[0-9a-f-]{36}\\}$", "{GUID}")));
                bool verifies;
                try
                {
                    certificate.Verify(key);
                    verifies = true;
                }
                catch (Org.BouncyCastle.Security.InvalidKeyException)
                {
                    verifies = false;
                }
                catch (Org.BouncyCastle.Security.Certificates.CertificateException)
                {
                    verifies = false;
                }
                lines.Add($"{ip}: certificate {certificate.SubjectDN}, {names}; RSA {key.Modulus.BitLength} bit, {certificate.SigAlgName}, "
                    + $"valid {certificate.NotAfter.Year - certificate.NotBefore.Year} years, self-signed {(verifies ? "verified" : "not verified")}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hw-xd-compare-menu-ids", "STEP... - the lean method GetCompareMenuIds of a new module, as the detailed compare asks it for the editors it compares "
            + "the module's settings in: MENU=EDITOR:LABEL gives the module's device description the menu MENU with its first editor, parameters=MENU and "
            + "commissioning=MENU are the method's arguments; prints the editor ids and titles found and whether both arguments were given")]
        static string CompareMenuIds(string[] args)
        {
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "Station_3");
            IConfigObject rack = NewDeviceItem(facade, context, device, "Rack", "Rack_0", Rack);
            IConfigObject module = NewDeviceItem(facade, context, rack.CoreObject, "Module", "Drive_1", Module);
            var arguments = new Dictionary<string, object>();
            foreach (string step in args)
            {
                int equals = step.IndexOf('=');
                string name = equals < 0 ? step : step.Substring(0, equals), value = equals < 0 ? string.Empty : step.Substring(equals + 1);
                if (name == "parameters" || name == "commissioning")
                {
                    arguments[name == "parameters" ? "ParameterizationPropertyViewMenuId" : "CommissioningPropertyViewMenuId"] = value;
                }
                else if (equals > 0 && value.Contains(':'))
                {
                    // The menu's items: the first editor, its entry and the entry's LABEL.
                    string[] editor = value.Split(new[] { ':' }, 2);
                    var label = new CompositeAttribute("LABEL", editor[1], null);
                    var items = new CompositeAttribute("ITEMS", null, new[] { new CompositeAttribute(editor[0], null, new[] { new CompositeAttribute("ENTRY", null, new[] { label }) }) });
                    module.AttributeAccess.SetAnyAttribute<ICompositeAttribute>("Xdd:" + name + "/ITEMS", items);
                }
                else
                {
                    return $"{step}: a step is MENU=EDITOR:LABEL, parameters=MENU or commissioning=MENU";
                }
            }
            var provider = (ILeanMethodProvider)Dlc.Load(Namespace + "Compare.DetailedCompareLeanMethodProvider");
            var method = new MethodData { Name = PublicConstants.s_LeanBLMethodGetCompareMenuIds, ConfigObject = module };
            bool executed = provider.TryExecute(new LeanProviderContext(typeof(bool), arguments), method);
            return $"executed {executed}, both menus given {method.ReturnValue}" + Environment.NewLine
                + $"parameters: editor '{method.Arguments[PublicConstants.s_GetCompareMenuIdsArgumentNameParametersId]}', title '{method.Arguments[PublicConstants.s_GetCompareMenuIdsArgumentNameParametersTitle]}'" + Environment.NewLine
                + $"commissioning: editor '{method.Arguments[PublicConstants.s_GetCompareMenuIdsArgumentNameCommissioningId]}', title '{method.Arguments[PublicConstants.s_GetCompareMenuIdsArgumentNameCommissioningTitle]}'";
        }

        /// <summary>Calls the method of the interface the object implements (explicitly, as the part's classes do).</summary>
        static void Call(object target, Type declaringInterface, string method, object argument)
        {
            try
            {
                declaringInterface.GetMethod(method).Invoke(target, new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>The error state a validation reports.</summary>
        sealed class ErrorInfo : IErrorInfo
        {
            public string ErrorDescription { get; set; }

            public ErrorState ErrorState { get; set; }
        }
    }
}
