// Jobs of the PLC languages' named value types (036's types, read by 021's ident manager): a named value type
// read from the ident XML a document carries for it, with the parse constants of the block logic extraction
// (004's BlockLogicExtraction, attached by the start) as the ident manager hands them to its XML reader; and
// 038's access control of the right to modify a PLC program, as its DLC follows projects opened and users
// signed in (the user management's stand-ins: a deny token registry, a logon service, a check facade).
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.UserManagement.Authentication;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Start.Jobs
{
    static class LangLibrary
    {
        [Job("nvt-read", "XML - reads the Ident element XML (an Access holding a NamedValueType with Type, TypeRId, AccessQualifier and an optional DefaultValue with Type, Format, FormatFlags, SourceDefaultValue and Value as 8 bytes BinHex, little-endian) as the ident manager's V15.0.0.1 XML reader does, and prints the named value type's name, scope, type, type id, access and default value (signed where its format is); a NamedValueType without a known Type is refused")]
        static string ReadNamedValueType(string[] args)
        {
            if (args.Length != 1)
            {
                throw new ArgumentException("usage: nvt-read XML");
            }
            // GeneralIdentManagerXml.GetVersionSpecificIdentXmlReader: the current reader on the extraction interface
            // of the ident manager, outside create-syslib mode, with no type factory of its own.
            IParseConstants parseConstants = Entries.Dlc.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>();
            IdentXmlType ident = new IdentXmlReaderV15_0_0_1(parseConstants, false, null).ReadIdentData(args[0]);
            if (!(ident.Access?.Item is NamedValueTypeXmlType type))
            {
                return $"{ident.Name} ({ident.Scope}): no named value type but {ident.Access?.ItemBL.ToString() ?? "no access"}";
            }
            string defaultValue = type.DefaultValue == null ? "none"
                : $"{type.DefaultValue.DataType} {(type.DefaultValue.ConstantFormat == Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.DecSigned ? unchecked((long)type.DefaultValue.Value64).ToString() : type.DefaultValue.Value64.ToString())} ({type.DefaultValue.ConstantFormat}{(type.SourceDefaultValue == null ? "" : ", source " + type.SourceDefaultValue)})";
            return string.Join(Environment.NewLine,
                $"{ident.Name} ({ident.Scope}, ref {ident.RefId})",
                $"type: {type.Type}, type id {type.TypeRId}, access {type.AccessQualifier}",
                $"default value: {defaultValue}");
        }

        const string ModifyPlcProgramAccessControlId = "Siemens.Welrator.PlcLanguages.TechnologicalService.Umac.ModifyPlcProgramAccessControlDlc";
        static readonly object s_Lock = new object();

        [Job("plc-modify-right", "EVENT... - attaches 038's modify-PLC-program access control (ModifyPlcProgramAccessControlDlc) to the user management and the project manager, then for each EVENT (open:PROJECT, open-library:LIBRARY, user:NAME, signout) prints the deny tokens it keeps registered; the signed-in user holds no right (the check facade's answer), so opening a project or signing in denies the modification, a library or a sign-out changes nothing; at the end the DLC is unloaded, which lifts its deny")]
        static string ModifyPlcProgramRight(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: plc-modify-right open:PROJECT|open-library:LIBRARY|user:NAME|signout...");
            }
            lock (s_Lock)
            {
                IAccessControlManagerFactory factory = Service<IAccessControlManagerFactory>(() => new AccessControlManagerFactory());
                var logon = (LogonServiceFacade)Service<ILogonServiceFacade>(() => new LogonServiceFacade());
                var projects = (TiaProjectManager)Service<ITiaProjectManager>(() => new TiaProjectManager());
                Service<IAccessControlCheckFacade>(() => new AccessControlCheckFacade());
                var manager = (AccessControlManager)factory.GetGlobalInstance();
                // The DLC subscribes in PostAttach, where the user management is there: attached anew now it is.
                Entries.Dlc.Unload(Entries.Dlc.Load(ModifyPlcProgramAccessControlId));
                object dlc = Entries.Dlc.Load(ModifyPlcProgramAccessControlId) ?? throw new InvalidOperationException("ModifyPlcProgramAccessControlDlc not loaded");
                var lines = new List<string>();
                var opened = new List<ITiaProject>();
                try
                {
                    foreach (string e in args)
                    {
                        int colon = e.IndexOf(':');
                        string kind = colon < 0 ? e : e.Substring(0, colon), name = colon < 0 ? null : e.Substring(colon + 1);
                        switch (kind)
                        {
                            case "open":
                            case "open-library":
                                opened.Add(kind == "open" ? projects.Open(name, System.IO.Path.GetTempPath()) : projects.OpenLibrary(name, System.IO.Path.GetTempPath()));
                                break;
                            case "user":
                                logon.SignIn(new GenericIdentity(name));
                                break;
                            case "signout":
                                logon.SignIn(null);
                                break;
                            default:
                                throw new ArgumentException($"not an event: {e}");
                        }
                        lines.Add($"{e}: {Denied(manager)}");
                    }
                }
                finally
                {
                    opened.ForEach(project => project.Close(null));
                    Entries.Dlc.Unload(dlc);
                }
                lines.Add($"unloaded: {Denied(manager)}");
                return string.Join(Environment.NewLine, lines);
            }
        }

        static string Denied(AccessControlManager manager)
        {
            string[] denied = manager.DeniedAccesses.ToArray();
            return denied.Length == 0 ? "nothing denied" : "denied " + string.Join(", ", denied);
        }

        /// <summary>The framework's service of the project's context, handed in by the start where none is.</summary>
        static T Service<T>(Func<T> create) where T : class
        {
            T service = Entries.Dlc.WorkingContext.DlcResolver.Get<T>();
            if (service == null)
            {
                Entries.Dlc.AddService(service = create());
            }
            return service;
        }
    }
}
