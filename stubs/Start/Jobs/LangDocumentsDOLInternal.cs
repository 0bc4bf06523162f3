// Jobs of the PLC languages' document service layer (part 017): the filtering document service,
// the features of a service, the name validation and the log forwarder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering;
using Siemens.Welrator.Lang.Documents.DOLInternal.Logging;

namespace Start.Jobs
{
    static class LangDocumentsDOLInternal
    {
        [Job("doc-filter", "BASE DOC,DOC,... [create:DOC|delete:DOC|rename:DOC=DOC|write:DOC ...] - the documents and notifications a service filtered to the path BASE passes on (paths like Unit/TYPES/Name)")]
        static string Filter(string[] args)
        {
            var factory = new SplDocumentServiceFactory();
            ISplDocumentService global = factory.CreateGlobalService();
            foreach (string doc in args[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                global.CreateDocument(Name(doc), Folder(doc));
            }
            ISplDocumentService filtered = factory.Create(new RelativePathPredicate(Segments(args[0])));
            var lines = new List<string> { "before: " + string.Join(", ", filtered.GetDocuments().Select(Show).OrderBy(s => s)) };
            filtered.Notifications.Register((changes, scope) => lines.AddRange(changes.Select(c => $"{c.Changes} {Show(c.Document)}")));
            foreach (string op in args.Skip(2))
            {
                string[] kind = op.Split(new[] { ':' }, 2);
                string[] docs = kind[1].Split('=');
                Func<SplDocumentId> id = () => global.GetDocuments().First(d => Show(d) == docs[0]).Id;
                switch (kind[0])
                {
                    case "create": global.CreateDocument(Name(docs[0]), Folder(docs[0])); break;
                    case "delete": global.DeleteDocument(id()); break;
                    case "rename": global.RenameDocument(id(), Name(docs[1]), Folder(docs[1])); break;
                    case "write": global.WriteContent(id(), new MemoryStream(Encoding.UTF8.GetBytes(op))); break;
                    default: throw new ArgumentException($"unknown change '{kind[0]}'");
                }
            }
            lines.Add("after: " + string.Join(", ", filtered.GetDocuments().Select(Show).OrderBy(s => s)));
            return string.Join(Environment.NewLine, lines);
        }

        [Job("doc-features", "FEATURE,... [BASE] - the features a document service gets (None, NameValidation, ThreadSynchronization; BASE adds a filter), in the order they are applied")]
        static string Features(string[] args)
        {
            var factory = new SplDocumentServiceFactory();
            var flags = (DocumentServiceFeatures)Enum.Parse(typeof(DocumentServiceFeatures), args[0], true);
            var features = factory.CreateFeatures(flags).ToList();
            if (args.Length > 1)
            {
                features.Add(factory.CreatePredicateFeature(new RelativePathPredicate(Segments(args[1]))));
            }
            IList<IFeature> picked = SplDocumentServiceFactory.PickFeatures(features);
            return picked.Count == 0 ? "none" : string.Join(" > ", picked.Select(f => $"{f.GetType().Name} {f.Priority}"));
        }

        [Job("name-match", "DOC ... - creates each document (Unit/TYPES/Name) in a service with name validation; prints whether it was accepted")]
        static string NameMatch(string[] args)
        {
            ISplDocumentService service = new SplDocumentServiceFactory().CreateGlobalService(DocumentServiceFeatures.NameValidation);
            return string.Join(Environment.NewLine, args.Select(doc =>
            {
                try
                {
                    service.CreateDocument(Name(doc), Folder(doc));
                    return $"{doc}: accepted";
                }
                catch (ArgumentException e)
                {
                    return $"{doc}: refused, {e.Message.Split('\r', '\n')[0]}";
                }
            }));
        }

        [Job("doc-log", "CODE DOC LINE:COLUMN LINE:COLUMN - logs a document service record (ReadContent, ExternalChangesWithoutSync, ...) about a range of DOC through the factory's log forwarder")]
        static string Log(string[] args)
        {
            var factory = new SplDocumentServiceFactory();
            SplDocument document = factory.CreateGlobalService().CreateDocument(Name(args[1]), Folder(args[1]));
            var log = new LinesLog();
            factory.LoggerForwarder.Register(log);
            var code = (DocumentServiceError)Enum.Parse(typeof(DocumentServiceError), args[0], true);
            factory.LoggerForwarder.Log(new DocumentServiceLogContent(code, new DocumentMessageLocation(document, Point(args[2]), Point(args[3]))));
            return string.Join(Environment.NewLine, log.Lines);
        }

        sealed class LinesLog : IDocumentLogIntegration
        {
            public List<string> Lines { get; } = new List<string>();

            public void Log(ILogContent content)
            {
                var record = (IDocumentServiceLogContent)content;
                IDocumentMessageLocation at = record.Location;
                Lines.Add($"{record.Code} {Show(at.Document)} {at.StartPoint.Line}:{at.StartPoint.Column}-{at.EndPoint.Line}:{at.EndPoint.Column}");
            }
        }

        static DocumentMessageLocationPoint Point(string text)
        {
            string[] f = text.Split(':');
            return new DocumentMessageLocationPoint(int.Parse(f[0]), int.Parse(f[1]));
        }

        static string[] Segments(string path) => path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        static string Name(string path) => Segments(path).Last();

        static string[] Folder(string path) => Segments(path).Take(Segments(path).Length - 1).ToArray();

        static string Show(SplDocument document) => string.Join("/", document.Path.Concat(new[] { document.Name }));
    }
}
