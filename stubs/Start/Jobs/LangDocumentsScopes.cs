// Jobs of the document services by scope (part 018): a project's software devices, their units and
// documents, and the documents a service created for a scope passes on.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;

namespace Start.Jobs
{
    static class LangDocumentsScopes
    {
        [Job("doc-scope", "DEVICE[:UNIT...],... DOC,... project|target|units|units-nomap|unit [DEVICE[/UNIT] [TYPE]] - the documents (DEVICE/UNIT/TYPE/Name) a service created for the scope passes on; a device without units has no program units folder; TYPE Any or Types (default)")]
        static string Scope(string[] args)
        {
            var context = new CoreContext();
            var devices = new Dictionary<string, ICoreObject>(StringComparer.OrdinalIgnoreCase);
            var units = new Dictionary<string, ICoreObject>(StringComparer.OrdinalIgnoreCase);
            foreach (string[] device in args[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.Split(':')))
            {
                ICoreObject target = devices[device[0]] = Create(context, null, device[0], null);
                if (device.Length > 1)
                {
                    ICoreObject folder = Create(context, target, "Program units", "ProgramUnitsFolder");
                    foreach (string unit in device.Skip(1))
                    {
                        units[device[0] + "/" + unit] = Create(context, folder, unit, null);
                    }
                }
            }

            var factory = new SplDocumentServiceScopeFactory(new SplDocumentServiceFactory());
            ISplDocumentService project = factory.CreateGlobalService();
            foreach (string[] doc in args[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.Split('/')))
            {
                project.CreateDocument(doc.Last(), doc.Take(doc.Length - 1).ToArray());
            }

            var type = (SplDocumentType)Enum.Parse(typeof(SplDocumentType), args.Length > 4 ? args[4] : "Types", true);
            ISplDocumentScope scope;
            switch (args[2])
            {
                case "project": scope = SplDocumentScope.AllDocumentsInProject; break;
                case "target": scope = SplDocumentScope.Target(Find(devices, args[3]), type); break;
                case "units": scope = SplDocumentScope.AllUnitsInTarget(Find(devices, args[3]), type); break;
                case "units-nomap": scope = SplDocumentScope.AllUnitsInTargetNoMapping(Find(devices, args[3]), type); break;
                case "unit": scope = SplDocumentScope.Unit(Find(units, args[3]), type); break;
                default: throw new ArgumentException($"unknown scope '{args[2]}'");
            }
            List<string> passed = factory.Create(scope).GetDocuments().Select(d => string.Join("/", d.Path.Concat(new[] { d.Name }))).OrderBy(s => s).ToList();
            return passed.Count == 0 ? "none" : string.Join(", ", passed);
        }

        static ICoreObject Create(ICoreContext context, ICoreObject parent, string name, string subtype)
        {
            ICoreObject created = context.CreateObject(TypeId.InvalidId, parent, new CreateParams { ChildRelationId = FolderParentData.Folders });
            var expando = (IGenericAttributeSet)created.GetAttributeSet(typeof(ICoreExpandoAttributes));
            expando.SetAttribute("Name", name);
            expando.SetAttribute("Subtype", subtype);
            return created;
        }

        static ICoreObject Find(Dictionary<string, ICoreObject> objects, string name)
        {
            return objects.TryGetValue(name, out ICoreObject found) ? found : throw new ArgumentException($"no software device or unit '{name}'");
        }
    }
}
